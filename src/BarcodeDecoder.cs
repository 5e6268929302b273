/*
 * Wraps the native bcrctl.dll barcode decoder for managed callers. Enums and an explicitly
 * laid-out struct mirror the native values, and BarcodeDecoder's properties turn each get or set
 * into one P/Invoke call plus a cast. A scan notification enters through the notify window built
 * in the constructor, which calls BarcodeScannedWndMsg. That method builds a ScanEventArgs, whose
 * constructor pulls the decoded bytes, length and code type from the library and hands them to
 * DataHandler subscribers. The nested per-symbology classes each hold a BCR_CODE_OPTIONS tagged
 * with one symbology and change one field by reading all options, editing that field and writing
 * them back. No handle is passed to any native call, so an instance's properties hold no settings
 * of their own.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Text;

namespace Mivanix.H22.Bcrctl
{
	//////////////////////////////////////////////////////////////////////////////////////
	//コントロールクラス
	public class BarcodeDecoder
	{
		/// <summary>
		/// Bit flags of symbologies that are combined with bitwise OR. The underlying type is long
		/// because MicroPDF417 and MicroQRCode sit above bit 31. For example, UPC | EAN | QRCode is
		/// 0x1 | 0x8 | 0x20000000 = 0x20000009.
		/// </summary>
		[Serializable]
		[Flags]
		public enum CodeList : long
		{
			UPC				= 0x00000001,
			UPC2			= 0x00000002,
			UPC5			= 0x00000004,
			EAN				= 0x00000008,
			EAN2			= 0x00000010,
			EAN5			= 0x00000020,
			Code39			= 0x00000040,
			TriOptic		= 0x00000080,
			Codabar			= 0x00000100,
			Industrial2of5	= 0x00000200,
			Interleaved2of5	= 0x00000400,
			SCode			= 0x00000800,
			Matrix2of5		= 0x00001000,
			ChinesePostMatrix2of5	= 0x00002000,
			KoreanPostalAuthority	= 0x00004000,
			IATA			= 0x00008000,
			MSIPlessey		= 0x00010000,
			Telepen			= 0x00020000,
			UKPlessey		= 0x00040000,
			Code128			= 0x00080000,
			Code93			= 0x00100000,
			Code11			= 0x00200000,
			GS1Databar		= 0x00400000,
			GS1DatabarLimited	= 0x00800000,
			GS1DatabarExpanded	= 0x01000000,
			DataMatrixECC000	= 0x02000000,
			DataMatrixECC200	= 0x04000000,
			Aztec			= 0x08000000,
			AztecRunes		= 0x10000000,
			QRCode			= 0x20000000,
			Maxicode		= 0x40000000,
			/// <summary>
			/// As a long this literal is the positive value 2147483648, so it combines with the
			/// flags above it without turning into a negative 32-bit value.
			/// </summary>
			PDF417			= 0x80000000,
			MicroPDF417		= 0x100000000,
			MicroQRCode		= 0x200000000,
		}

		/// <summary>
		/// Mirrors the native record byte for byte: two 4-byte fields, then the 8-byte flag set at
		/// offset 8, for 16 bytes in total. Marshal.SizeOf reports that same 16, and ReadableCodes
		/// writes it into dwSize.
		/// </summary>
		[StructLayout(LayoutKind.Explicit,Size=16)]
		public struct BCR_READABLE_CODES
		{
			[FieldOffset(0)] public uint dwSize;
			/// <summary>
			/// Neither ReadableCodes accessor assigns this field, so it goes to the library as 0.
			/// </summary>
			[FieldOffset(4)] public uint dwValidFields;
			[FieldOffset(8)] public CodeList ReadableCodes;
		}

		/// <summary>
		/// Symbology of a decoded result. ScanEventArgs.CodeType casts the raw 32-bit code type
		/// into this enum, so a number with no name here still comes through as an unnamed member
		/// rather than failing.
		/// </summary>
		public enum CodeIdTypes : ulong
		{
			CODE_UNKNOWN					= 0x00,		// 認識不可
			CODE_UPC_A						= 0x01,		// Version A (Preamble + NUMBER SYSTEM + MANUFACTURER'S NO + PRODUCT NO + CHECK DIGIT + Postamble)
			CODE_UPC_A_2					= 0x02,		// Version A - add2 (Preamble + NUMBER SYSTEM + MANUFACTURER'S NO + PRODUCT NO + CHECK DIGIT + Postamble + ADD2)
			CODE_UPC_A_5					= 0x03,		// Version A - add5 (Preamble + NUMBER SYSTEM + MANUFACTURER'S NO + PRODUCT NO + CHECK DIGIT + Postamble + ADD5)
	
			CODE_UPC_E						= 0x04,		// Version E (Preamble + NUMBER SYSTEM + MANUFACTURER'S NO + PRODUCT NO + CHECK DIGIT + Postamble)
			CODE_UPC_E_2					= 0x05,		// Version E add2 (Preamble + NUMBER SYSTEM + MANUFACTURER'S NO + PRODUCT NO + CHECK DIGIT + Postamble + ADD2)
			CODE_UPC_E_5					= 0x06,		// Version E add5 (Preamble + NUMBER SYSTEM + MANUFACTURER'S NO + PRODUCT NO + CHECK DIGIT + Postamble + ADD5)

			CODE_EAN13						= 0x07,		// EAN-13  (COUNTRY CODE + MANUFACTURER'S NO + PRODUCT CODE + CHECK CODE +  FREE SPACE)
			CODE_EAN13_2					= 0x08,		// EAN-13 + ADD2 (COUNTRY CODE + MANUFACTURER'S NO + PRODUCT CODE + CHECK CODE + FREE SPACE + ADC2)
			CODE_EAN13_5					= 0x09,		// EAN-13 + ADD5 (COUNTRY CODE + MANUFACTURER'S NO + PRODUCT CODE + CHECK CODE + FREE SPACE + ADC5)

			CODE_EAN8						= 0x0a,		// EAN-8 (COUNTRY CODE + PRODUCT CODE +CHECK CODE + FREE SPACE)
			CODE_EAN8_2						= 0x0b,		// EAN-8 + ADD2 (COUNTRY CODE + PRODUCT CODE + CHECK CODE + FREE SPACE + ADD2)
			CODE_EAN8_5						= 0x0c,		// EAN-8 + ADD5 (COUNTRY CODE + PRODUCT CODE + CHECK CODE + FREE SPACE + ADD5)

			CODE_CODE39						= 0x0d,		// CODE39(NORMAL) Mode
			CODE_CODE39_FULLASCII			= 0x0e,		// CODE39(FULLASCII) Mode
			CODE_CODE39_ITALIAN_PHARMACEUTICAL	= 0x0f,	// CODE39 (ITALIAN PHARMACEUTICAL) Mode

			CODE_CODABAR					= 0x10 ,	// CODABAR(NORMAL)
			CODE_CODABAR_ABC				= 0x11 ,	// CODABAR(ABC, X)
			CODE_CODABAR_CX					= 0x12 ,	// CODABAR(CX, N)

			CODE_INDUSTRIAL_2OF5			= 0x13,		//INDUSTRIAL 2 OF5
			CODE_INTERLEAVED_2OF5			= 0x14,		//INTERLEAVED 2 OF5

			CODE_SCODE						= 0x15,		//SCODE
			CODE_MATRIX_2OF5				= 0x16,		//MATRIX-2 OF 5
			CODE_IATA						= 0x17,		//IATA
			CODE_MSI_PLESSEY				= 0x18,		//MSI/PLESSEY

			CODE_TELEPEN					= 0x19,		//TELEPEN

			CODE_UK_PLESSEY					= 0x1a,		//UK/PLESSEY
	
			CODE_CODE128					= 0x1b,		//CODE128
			CODE_GS1_128						= 0x1c,		//GS1-128
			CODE_CODE93						= 0x1d,		//CODE93
			CODE_CODE11						= 0x1e,		//CODE11
			CODE_CHINESE_POST_MATRIX_2OF5	= 0x1f,		//CHINESE POST MATRIX 2 OF5 
			CODE_KOREAN_POSTAL_AUTHORITY	= 0x20,		//KOREAN POSTAL AUTHORITY

			CODE_GS1_DATABAR					= 0x21,

			CODE_CC_A						= 0x22,
			CODE_CC_B						= 0x23,
			CODE_CC_C						= 0x24,

			CODE_DATAMATRIX					= 0x25,
			CODE_AZTEC						= 0x26,
			CODE_QR_CODE						= 0x27,
			CODE_MAXI_CODE					= 0x28,
			CODE_MICRO_PDF417						= 0x29,
			CODE_PDF417						= 0x2a,
			CODE_MICRO_QR_CODE						= 0x2b,
		}


		/// <summary>
		/// Read back by ScanEventArgs.ReadStatus. A raw value outside 0 to 6 casts to an unnamed
		/// member without an error.
		/// </summary>
		public enum LastReadStatusList : int
		{
			 UNKNOWN		= 0x0,
			 NOT_READY		= 0x1,
			 GOOD			= 0x2,
			 NO_DATA		= 0x3,
			 TIMEOUT		= 0x4,
			 OUTOFBUFFER	= 0x5,
			 ABORT			= 0x6
		}

		public enum BCRReadMode : int
		{
			SINGLE		= 0x00,
			MULTIPLE	= 0x01,
		}

		public enum Angle : int
		{
			NORMAL	= 0x00,
			NARROW	= 0x01
		}

		/// <summary>
		/// The number of seconds is sent as the raw value, so FIVE_SEC reaches the library as 5,
		/// while INDEFINITELY uses 255 rather than a count.
		/// </summary>
		public enum BCRReadTime : int		//読取り時間[秒]
		{
			ZERO_SEC	= 0,
			ONE_SEC		= 1,
			TWO_SEC     = 2,
			THREE_SEC   = 3,
			FOUR_SEC    = 4,
			FIVE_SEC    = 5,
			SIX_SEC     = 6,
			SEVEN_SEC   = 7,
			EIGHT_SEC   = 8,
			NINE_SEC    = 9,
			INDEFINITELY= 255,
		}

		/// <summary>
		/// Each member's value is its count of sevenths as the name gives it, so ThreeSevenths is 3
		/// and Normal is 7. MarginCheck passes the value through unchanged.
		/// </summary>
		public enum BCRMarginCheck : int		//デコード結果が規格通りの幅かどうかをチェック
		{
			None        = 0,
			OneSeventh  = 1,
			TwoSevenths = 2,
			ThreeSevenths=3,
			FourSevenths= 4,
			FiveSevenths= 5,
			SixSevenths = 6,
			Normal      = 7,
		}

		/// <summary>
		/// The members name the counts 0 through 8, and the Redundancy property sends them as raw
		/// integers.
		/// </summary>
		public enum BCRRedundancy : int
		{
			None	= 0,
			One		= 1,
			Two		= 2,
			Three	= 3,
			Four	= 4,
			Five	= 5,
			Six		= 6,
			Seven	= 7,
			Eight	= 8,
		}

		public enum BCRNegativeSymbol : int
		{
			Unknown		= 0,
			Positive	= 1,
			Negative	= 2,
		}

		/// <summary>
		/// The option enums from here on do not start at zero. Their values are the raw codes
		/// stored in a BCR_CODE_OPTIONS field, so Leading0_TransmitCD is stored as 5. The setters
		/// cast without checking, so any integer cast to one of these enums reaches the library as
		/// is.
		/// </summary>
		public enum UPCA_TransmitCD :int
		{
			NoLeading0_TransmitCD		= 3,
			NoLeading0_NotTransmitCD	= 4,
			Leading0_TransmitCD			= 5,
			Leading0_NotTransmitCD		= 6,
		}

		/// <summary>
		/// Uses the same codes 3 to 6 as UPCA_TransmitCD. The two are separate types, so each
		/// option class accepts only its own enum.
		/// </summary>
		public enum UPCE_TransmitCD :int
		{
			NoLeading0_TransmitCD		= 3,
			NoLeading0_NotTransmitCD	= 4,
			Leading0_TransmitCD			= 5,
			Leading0_NotTransmitCD		= 6,
		}

		public enum Code39_Mode :int
		{
			Normal							= 1,
			FullASCII						= 2,
			FullASCII_IfPossible			= 3,
			ItalianPharmaceutical_Only		= 4,
			ItalianPharmaceutical_IfPossible= 5,
		}

		/// <summary>
		/// Codabar modes take 6 to 9 in the same dwMode field that CCode39 fills with 1 to 5. A
		/// Codabar value therefore never coincides with a Code39 one.
		/// </summary>
		public enum Codabar_Mode:int
		{
			Normal   = 6,
			ABC_Only = 7,
			CX_Only  = 8,
			ABC_CX   = 9,
		}

		/// <summary>
		/// CCode39.TransmitSTSP is a bool, but CCodabar.TransmitSTSP stores one of these codes
		/// directly in dwTransmitSTSP.
		/// </summary>
		public enum Codabar_TransmitSTSP : int
		{
			NotTransmit			= 1,
			Transmit_ABCD		= 3,
			Transmit_abcd		= 4,
			Transmit_ABCD_TN_E	= 5,
			Transmit_abcd_tn_e	= 6,
			Transmit_DC1DC2DC3DC4=7,
		}

		/// <summary>
		/// Written unchanged into dwCheckDigit by CMSI_Plessey.CheckDigit. NotCheck is 1 here, as
		/// it is in IATA_CheckDigit and Code11_CheckDigit.
		/// </summary>
		public enum MSI_CheckDigit : int
		{
			NotCheck		= 1,
			MOD10			= 6,
			MOD10_MOD10		= 7,
			MOD10_MOD11		= 8,
			MOD11_MOD10		= 9,
		}

		/// <summary>
		/// CMSI_Plessey.TransmitCD stores these codes in dwTransmitCD, in place of the true/false
		/// mapping used by most other option classes.
		/// </summary>
		public enum MSI_TransmitCD : int
		{
			NotTransmit		= 1,
			Transmit_CD1	= 7,
			Transmit_CD1_CD2= 8,
		}

		public enum IATA_CheckDigit : int
		{
			NotCheck		= 1,
			FC_SN_Only		= 3,
			CPN_FC_SN		= 4,
			CPN_AC_FC_SN	= 5,
		}

		public enum Code11_CheckDigit : int
		{
			NotCheck		= 1,
			Check_1CD		= 10,
			Check_2CD		= 11,
			Check_Auto		= 12,
		}

		/// <summary>
		/// Stored in dwMode by CCode128.Mode, with values 12 to 14. Telepen_Mode below uses 10 and
		/// 11 in the same field.
		/// </summary>
		public enum Code128_Mode :int
		{
			Code128_Only		= 12,
			EAN128_Only			= 13,
			EAN128_IfPossible	= 14,
		}

		public enum Telepen_Mode : int
		{
			Numeric		= 10,
			ASCII		= 11,
		}



		/// <summary>
		/// Matches the parameterless signature of BarcodeScannedWndMsg, the method the constructor
		/// hands to BcrReadNotifyWindow.
		/// </summary>
		internal delegate void BcrReadNotifyCallback();
		/// <summary>
		/// Assigned once in the constructor. Holding it in a field keeps the window object
		/// reachable for as long as this decoder is.
		/// </summary>
		private BcrReadNotifyWindow barcodeNotificationMsgWnd;

		/// <summary>
		/// Carries one decoded result. Every field is fetched once, in the constructor, so the args
		/// hold the library's barcode as it was when the event was raised; only ReadStatus is
		/// queried later.
		/// </summary>
		public class ScanEventArgs : EventArgs
		{
			/// <summary>
			/// Always a 4096-byte array, whatever was decoded. Only the first DataLength bytes are
			/// result data, so consumers must slice by DataLength rather than BarcodeData.Length.
			/// </summary>
			private byte[] _barcodeData;
			/// <summary>
			/// Raw code type. It stays 0, which CodeType reports as CODE_UNKNOWN, unless the native
			/// call writes it.
			/// </summary>
			private uint _codeType;		
			private uint _dataLength;

			public byte[] BarcodeData
			{
				get{return _barcodeData;}
			}

			public CodeIdTypes CodeType
			{
				get{return (CodeIdTypes)_codeType;}
			}

			public uint DataLength
			{
				get{return _dataLength;}
			}

			/// <summary>
			/// Calls the library on every read instead of using a value captured with the barcode.
			/// A read made later reports the library's status at that time, not necessarily the
			/// status of this result.
			/// </summary>
			public LastReadStatusList ReadStatus 
			{
				get
				{
					// Starts at 0, so a call that leaves it unwritten reads as UNKNOWN.
					uint status =new uint();
					BarcodeDecoder.BCRGetLastReadEventStatus(ref status);
					return (LastReadStatusList)status;
				}
			}

			public ScanEventArgs()
			{
				// 4096 goes into the native call through the ref length parameter. After a
				// successful call the field holds whatever length the library wrote back.
				_barcodeData = new byte[4096];
				_dataLength  =(uint)_barcodeData.Length;
				_codeType    =0;
				// GetBarcode's bool result is dropped here, so a failed fetch shows only as a
				// DataLength of 0.
				GetBarcode();

			}

			/// <summary>
			/// Fills all three fields in place through one native call. On failure it forces the
			/// length to 0, which makes a zero DataLength the failure signal whatever the library
			/// left in the buffer.
			/// </summary>
			private bool GetBarcode()
			{
				//バーコード情報の取得
				if(BarcodeDecoder.BCRGetBarcode(_barcodeData,ref _dataLength,ref _codeType))return true;
		    	else
				{
					_dataLength =0x00; //データ取得失敗
					return false;
				}
			}
		}

        /// <summary>
        /// The length passed alongside each StringBuilder in these imports is the only buffer size
        /// the library receives, so it should not exceed the builder's Capacity.
        /// </summary>
        [DllImport("bcrctl.dll", EntryPoint = "BCRGetCommandConfigFilePath")]
		private static extern bool BCRGetCommandConfigFilePath(System.Text.StringBuilder lpszCommandConfigFile, uint dwFilePathLength);

		[DllImport("bcrctl.dll", EntryPoint = "BCRSetCommandConfigFilePath")]
		private static extern bool BCRSetCommandConfigFilePath(string lpszCommandConfigFile);

        [DllImport("bcrctl.dll", EntryPoint = "BCRAbortScan")]
        private static extern bool BCRAbortScan();
        
        [DllImport("bcrctl.dll", EntryPoint = "BCRClearBuffer")]
        private static extern bool BCRClearBuffer();

        /// <summary>
        /// byte[] is blittable, so the array is pinned during the call and the library writes
        /// straight into the managed buffer owned by ScanEventArgs.
        /// </summary>
        [DllImport("bcrctl.dll", EntryPoint = "BCRGetBarcode")]
        private static extern bool BCRGetBarcode(byte[] DecodeData, ref uint Length, ref uint CodeType);

        /// <summary>
        /// The imports from here on have no access modifier, which makes them private to
        /// BarcodeDecoder. The nested classes can still call them because nested types can reach
        /// their enclosing type's private members.
        /// </summary>
        [DllImport("bcrctl.dll", EntryPoint = "BCRGetLastReadEventStatus")]
		extern static bool BCRGetLastReadEventStatus(ref uint Status);

		[DllImport("bcrctl.dll", EntryPoint = "BCRGetReadableCode")]
		extern static bool BCRGetReadableCode(ref BCR_READABLE_CODES pReadableCodes);

		[DllImport("bcrctl.dll", EntryPoint = "BCRSetReadableCode")]
		extern static bool BCRSetReadableCode(ref BCR_READABLE_CODES pReadableCodes);

		[DllImport("bcrctl.dll", EntryPoint = "BCRGetReadMode")]
		extern static bool BCRGetReadMode(ref uint lpdwReadMode);

		[DllImport("bcrctl.dll", EntryPoint = "BCRSetReadMode")]
		extern static bool BCRSetReadMode(uint dwReadMode);

		[DllImport("bcrctl.dll", EntryPoint = "BCRGetReadTimeOption")]
		extern static bool BCRGetReadTimeOption(ref uint lpdwReadTime);
	
		[DllImport("bcrctl.dll", EntryPoint = "BCRSetReadTimeOption")]
		extern static bool BCRSetReadTimeOption(uint dwReadTime);

		[DllImport("bcrctl.dll", EntryPoint = "BCRGetScanAngle")]
		extern static bool BCRGetScanAngle(ref uint lpScanAngle);

		[DllImport("bcrctl.dll", EntryPoint = "BCRSetScanAngle")]
		extern static bool BCRSetScanAngle(uint dwScanAngle);

		[DllImport("bcrctl.dll", EntryPoint = "BCRGetSuffixChar")]
		extern static bool BCRGetSuffixChar(ref uint lpSuffix);

		[DllImport("bcrctl.dll", EntryPoint = "BCRSetSuffixChar")]
		extern static bool BCRSetSuffixChar(uint dwSuffix);

		[DllImport("bcrctl.dll", EntryPoint = "BCRGetMarginCheck")]
		extern static bool BCRGetMarginCheck(ref uint lpMargin);

		[DllImport("bcrctl.dll", EntryPoint = "BCRSetMarginCheck")]
		extern static bool BCRSetMarginCheck(uint dwMargin);

		[DllImport("bcrctl.dll", EntryPoint = "BCRGetRedundancy")]
		extern static bool BCRGetRedundancy(ref uint lpRedundancyCount);

		[DllImport("bcrctl.dll", EntryPoint = "BCRSetRedundancy")]
		extern static bool BCRSetRedundancy(uint dwRedundancyCount);

		[DllImport("bcrctl.dll", EntryPoint = "BCRGetNegativeBarcode")]
		extern static bool BCRGetNegativeBarcode(ref uint lpNegativeFlag);

		[DllImport("bcrctl.dll", EntryPoint = "BCRSetNegativeBarcode")]
		extern static bool BCRSetNegativeBarcode(uint dwNegativeFlag);

		/// <summary>
		/// Both imports take the struct by ref. That lets each option class pass the same stored
		/// copy first to BCRGetCodeOptions and then to BCRSetCodeOptions.
		/// </summary>
		[DllImport("bcrctl.dll", EntryPoint = "BCRSetCodeOptions")]
		extern static bool BCRSetCodeOptions(ref BarcodeReader.BCR_CODE_OPTIONS CodeOptions);

		[DllImport("bcrctl.dll", EntryPoint = "BCRGetCodeOptions")]
		extern static bool BCRGetCodeOptions(ref BarcodeReader.BCR_CODE_OPTIONS CodeOptions);

		[DllImport("bcrctl.dll", EntryPoint = "BCRSendCommand")]
		extern static bool BCRSendCommand(string lpOptionsString);

		[DllImport("bcrctl.dll", EntryPoint = "BCRReceiveCommand")]
		extern static bool BCRReceiveCommand(StringBuilder lpOptionsString ,uint dwOptionsStringLength);

		/// <summary>
		/// Synchronized add and remove each lock this instance, so subscriptions made from several
		/// threads do not overwrite each other's change to _dataHandler.
		/// </summary>
		public event ScanEventHandler DataHandler
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add{_dataHandler	+=value;}			//スカンドデータ通知用のイベント
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove{_dataHandler	-=value;}			//スカンドデータ通知用のイベント
		}

		
		~BarcodeDecoder()
		{
		}

		/// <summary>
		/// Creates the notify window first, with BarcodeScannedWndMsg as its callback. It then
		/// builds one option object per supported symbology, and each object's constructor sets
		/// only its symbology tag.
		/// </summary>
		public BarcodeDecoder()
		{
			barcodeNotificationMsgWnd	=new BcrReadNotifyWindow(this.BarcodeScannedWndMsg);

			UPC_A						=new CUPC_A();
			UPC_E						=new CUPC_E();
			EAN13						=new CEAN13();
			EAN8						=new CEAN8();
			Code39						=new CCode39();
			Codabar						=new CCodabar();
			Code2of5					=new CCode2of5();
			IATA						=new CIATA();
			MSI_Plessey					=new CMSI_Plessey();
			Telepen						=new CTelepen();
			UK_Plessey					=new CUK_Plessey();
			Code128						=new CCode128();
			Code93						=new CCode93();
			Code11						=new CCode11();
			KoreanPostalAuthority		=new CKoreanPostalAuthority();
			GS1Databar					=new CGS1Databar();
		}


		//読み取りデータ種別・フォーマットを全て可読にして使用したい場合
		public long ReadableCodes
		{
			// dwSize is set to 16 before the call. The bool result is not checked, so if the call
			// writes nothing, the fresh struct's 0 comes back as an empty flag set.
			get
			{
				BCR_READABLE_CODES rc=new BCR_READABLE_CODES();
				rc.dwSize=(uint)Marshal.SizeOf(typeof(BCR_READABLE_CODES));
				BCRGetReadableCode(ref rc);
				return((long)rc.ReadableCodes);
			}
			set
			{
				BCR_READABLE_CODES rc=new BCR_READABLE_CODES();
				rc.dwSize=(uint)Marshal.SizeOf(typeof(BCR_READABLE_CODES));
				// The long is cast straight to CodeList, so bits with no named flag pass through
				// unchanged. The current set is never read first, so this replaces the whole set
				// rather than adding to it.
				rc.ReadableCodes=(CodeList)value;
				BCRSetReadableCode(ref rc);
			}
		}

		public BCRReadMode ReadMode
		{
			get
			{
				// Each getter from here to NegativeSymbol starts from 0, lets the native call
				// write the value and casts it. The bool result is ignored, so an unwritten value
				// reads as the enum's 0 member, for example SINGLE here or ZERO_SEC for ReadTime.
				uint r=new uint();
				BCRGetReadMode(ref r);
				return((BCRReadMode)r);
			}
			set
			{
				// Each setter casts the enum to uint and discards the library's bool result, so a
				// rejected value is not reported to the caller.
				BCRSetReadMode((uint)value);
			}
		}

		public BCRReadTime ReadTime
		{
			get
			{
				uint r=new uint();
				BCRGetReadTimeOption(ref r);
				return((BCRReadTime)r);
			}
			set
			{
				BCRSetReadTimeOption((uint)value);
			}
		}

		public Angle ScanAngle
		{
			get
			{
				uint r=new uint();
				BCRGetScanAngle(ref r);
				return((Angle)r);
			}
			set
			{
				BCRSetScanAngle((uint)value);
			}
		}
	
		/// <summary>
		/// Raw uint with no enum, passed through unchanged in both directions.
		/// </summary>
		public uint SuffixChar
		{
			get
			{
				uint r=new uint();
				BCRGetSuffixChar(ref r);
				return( r );
			}
			set
			{
				BCRSetSuffixChar(value);
			}
		}

		public BCRMarginCheck MarginCheck
		{
			get
			{
				uint r=new uint();
				BCRGetMarginCheck(ref r);
				return((BCRMarginCheck)r);
			}
			set
			{
				BCRSetMarginCheck((uint)value);
			}
		}

		public BCRRedundancy Redundancy
		{
			get
			{
				uint r=new uint();
				BCRGetRedundancy(ref r);
				return((BCRRedundancy)r);
			}
			set
			{
				BCRSetRedundancy((uint)value);
			}
		}

		public BCRNegativeSymbol NegativeSymbol
		{
			get
			{
				uint r=new uint();
				BCRGetNegativeBarcode(ref r);
				return((BCRNegativeSymbol)r);
			}
			set
			{
				BCRSetNegativeBarcode((uint)value);
			}
		}

		/// <summary>
		/// Unlike the property setters, the methods from here on return the library's bool result
		/// to the caller.
		/// </summary>
		public bool AbortScan()
		{
			return BCRAbortScan();
		}

		public bool ClearBuffer()
		{
			return BCRClearBuffer();
		}

		public bool SendCommand(string Commands)
		{
			return BCRSendCommand(Commands );
		}

		/// <summary>
		/// Commands must already have room for CommandsLength characters, because the library
		/// writes into the builder's own buffer.
		/// </summary>
		public bool GetCommand(StringBuilder Commands,uint CommandsLength)
		{
			return BCRReceiveCommand(Commands, CommandsLength );
		}

		public bool SetCommandConfigFilePath(string CommandConfigFile)
		{
			return BCRSetCommandConfigFilePath(CommandConfigFile);
		}

		public bool GetCommandConfigFilePath(StringBuilder CommandConfigFile,uint CommandConfigFileLength)
		{
			return BCRGetCommandConfigFilePath(CommandConfigFile,CommandConfigFileLength);
		}

		/// <summary>
		/// Delegate type for DataHandler. Handlers receive this decoder as sender and a
		/// ScanEventArgs already filled from the library.
		/// </summary>
		public delegate void ScanEventHandler(object sender, ScanEventArgs e);
		//バーコードデータ取得用のイベント
		ScanEventHandler _dataHandler;
		
		//バーコードリードイベント通知
		private void BarcodeScannedWndMsg()
		{
			// Copying the delegate to a local first means a concurrent remove cannot null it
			// between the check and the call.
			ScanEventHandler handler=_dataHandler;
			if(handler!=null)
			{
				// One ScanEventArgs is built per notification and shared by every subscriber. Its
				// constructor does the native fetch, so when there are no subscribers nothing is
				// read from the library.
				ScanEventArgs e=new ScanEventArgs();
				handler(this, e);
			}
		}

		/// <summary>
		/// Public, assignable fields set by the constructor. Each object holds only its symbology
		/// tag and a scratch copy of the options, which every accessor refills before use.
		/// </summary>
		public CUPC_A					UPC_A;
		public CUPC_E					UPC_E;
		public CEAN13					EAN13;
		public CEAN8					EAN8;
		public CCode39					Code39;
		public CCodabar					Codabar;
		public CCode2of5				Code2of5;
		public CIATA					IATA;
		public CMSI_Plessey				MSI_Plessey;
		public CTelepen					Telepen;
		public CUK_Plessey				UK_Plessey;
		
		public CCode128					Code128;
		public CCode93					Code93;
		public CCode11					Code11;
		public CKoreanPostalAuthority	KoreanPostalAuthority;
		public CGS1Databar				GS1Databar;

		/// <summary>
		/// Every property does a read-modify-write on the UPC-A options: it reads the full set,
		/// changes one field and writes the set back. The other fields in the write are therefore
		/// the library's current values.
		/// </summary>
		public class CUPC_A
		{
			/// <summary>
			/// Scratch copy only. Every accessor refills it through BCRGetCodeOptions before use,
			/// so what it holds between calls says nothing about the current settings.
			/// </summary>
			private BarcodeReader.BCR_CODE_OPTIONS _codeOption;

			public CUPC_A()
			{
				// Only Symbology is set before the first native call. The other fields start at
				// zero and are refilled by each BCRGetCodeOptions call.
				_codeOption.Symbology =BarcodeReader.SYMBOLOGY_ID.CODE_UPC_A;
			}

			public UPCA_TransmitCD TransmitCD
			{
				get
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					return((UPCA_TransmitCD)_codeOption.dwTransmitCD);
				}
				set
				{
					// The read before the write matters. Without it, the write would send whatever
					// an earlier call left in the other fields, along with the new value.
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					_codeOption.dwTransmitCD=(uint)value;
					BarcodeDecoder.BCRSetCodeOptions(ref _codeOption);
				}
            }
        }
        
		/// <summary>
		/// Same read-modify-write pattern as CUPC_A, tagged for UPC-E, with its own UPCE_TransmitCD
		/// codes.
		/// </summary>
		public class CUPC_E
		{
			private BarcodeReader.BCR_CODE_OPTIONS _codeOption;

			public CUPC_E()
			{
				_codeOption.Symbology =BarcodeReader.SYMBOLOGY_ID.CODE_UPC_E;
			}

			public UPCE_TransmitCD TransmitCD
			{
				get
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					return((UPCE_TransmitCD)_codeOption.dwTransmitCD);
				}
				set
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					_codeOption.dwTransmitCD=(uint)value;
					BarcodeDecoder.BCRSetCodeOptions(ref _codeOption);
				}
			}
		}

		/// <summary>
		/// Same pattern, but TransmitCD is a bool that maps onto two fixed transmit-CD codes.
		/// </summary>
		public class CEAN13
		{
			private BarcodeReader.BCR_CODE_OPTIONS _codeOption;

			public CEAN13()
			{
				_codeOption.Symbology =BarcodeReader.SYMBOLOGY_ID.CODE_EAN13;
			}

			public bool TransmitCD
			{
				get
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					// For boolean options, only the driver's on code (here BCR_TRANSMIT_CD) reads as
					// true. Any other code reads as false.
					return (_codeOption.dwTransmitCD==(uint)BarcodeReader.BCR_CODE_OPTIONS_TRANSMITCD.BCR_TRANSMIT_CD);
				}
				set
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					// Either branch overwrites the whole dwTransmitCD field with one fixed code.
					// Any other value already there is replaced.
					if(value)
						_codeOption.dwTransmitCD=(uint)BarcodeReader.BCR_CODE_OPTIONS_TRANSMITCD.BCR_TRANSMIT_CD;
					else
						_codeOption.dwTransmitCD=(uint)BarcodeReader.BCR_CODE_OPTIONS_TRANSMITCD.BCR_NOT_TRANSMIT_CD;
					BarcodeDecoder.BCRSetCodeOptions(ref _codeOption);
				}
			}
		}

		/// <summary>
		/// Identical to CEAN13 except for the EAN-8 symbology tag.
		/// </summary>
		public class CEAN8
		{
			private BarcodeReader.BCR_CODE_OPTIONS _codeOption;

			public CEAN8()
			{
				_codeOption.Symbology =BarcodeReader.SYMBOLOGY_ID.CODE_EAN8;
			}

			public bool TransmitCD
			{
				get
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					return (_codeOption.dwTransmitCD==(uint)BarcodeReader.BCR_CODE_OPTIONS_TRANSMITCD.BCR_TRANSMIT_CD);
				}
				set
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					if(value)
						_codeOption.dwTransmitCD=(uint)BarcodeReader.BCR_CODE_OPTIONS_TRANSMITCD.BCR_TRANSMIT_CD;
					else
						_codeOption.dwTransmitCD=(uint)BarcodeReader.BCR_CODE_OPTIONS_TRANSMITCD.BCR_NOT_TRANSMIT_CD;
					BarcodeDecoder.BCRSetCodeOptions(ref _codeOption);
				}
			}
		}
		/// <summary>
		/// Five options on the Code39 tag, each its own round trip. Setting several of them costs
		/// one get and one set apiece, and the set of changes is not applied as a unit.
		/// </summary>
		public class CCode39
		{
			private BarcodeReader.BCR_CODE_OPTIONS _codeOption;

			public CCode39()
			{
				_codeOption.Symbology =BarcodeReader.SYMBOLOGY_ID.CODE_CODE39;
			}

			public Code39_Mode Mode
			{
				get
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					return((Code39_Mode)_codeOption.dwMode);
				}
				set
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					_codeOption.dwMode=(uint)value;
					BarcodeDecoder.BCRSetCodeOptions(ref _codeOption);
				}
			}

			public bool CheckDigit
			{
				get
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					return (_codeOption.dwCheckDigit==(uint)BarcodeReader.BCR_CODE_OPTIONS_CHECKDIGIT.BCR_CHECK_DIGIT);
				}
				set
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					if(value)
						_codeOption.dwCheckDigit=(uint)BarcodeReader.BCR_CODE_OPTIONS_CHECKDIGIT.BCR_CHECK_DIGIT;
					else
						_codeOption.dwCheckDigit=(uint)BarcodeReader.BCR_CODE_OPTIONS_CHECKDIGIT.BCR_NOT_CHECK_DIGIT;
					BarcodeDecoder.BCRSetCodeOptions(ref _codeOption);
				}
			}

			public bool TransmitCD
			{
				get
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					return (_codeOption.dwTransmitCD==(uint)BarcodeReader.BCR_CODE_OPTIONS_TRANSMITCD.BCR_TRANSMIT_CD);
				}
				set
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					if(value)
						_codeOption.dwTransmitCD=(uint)BarcodeReader.BCR_CODE_OPTIONS_TRANSMITCD.BCR_TRANSMIT_CD;
					else
						_codeOption.dwTransmitCD=(uint)BarcodeReader.BCR_CODE_OPTIONS_TRANSMITCD.BCR_NOT_TRANSMIT_CD;
					BarcodeDecoder.BCRSetCodeOptions(ref _codeOption);
				}
			}

			/// <summary>
			/// A bool over dwTransmitSTSP. Only BCR_TRANSMIT_STSP reads as true; any other code
			/// reads as false.
			/// </summary>
			public bool TransmitSTSP
			{
				get
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					return (_codeOption.dwTransmitSTSP ==(uint)BarcodeReader.BCR_CODE_OPTIONS_TRANSMITSTSP.BCR_TRANSMIT_STSP);
				}
				set
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					if(value)
						_codeOption.dwTransmitSTSP =(uint)BarcodeReader.BCR_CODE_OPTIONS_TRANSMITSTSP.BCR_TRANSMIT_STSP;
					else
						_codeOption.dwTransmitSTSP =(uint)BarcodeReader.BCR_CODE_OPTIONS_TRANSMITSTSP.BCR_NOT_TRANSMIT_STSP;
					BarcodeDecoder.BCRSetCodeOptions(ref _codeOption);
				}
			}

			/// <summary>
			/// dwSpecialOptions holds a single code compared for equality. Any value other than
			/// BCR_ENABLE_CONCATENATION reads as false, and either setter branch replaces the whole
			/// field.
			/// </summary>
			public bool ConcatenationEnabled
			{
				get
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					return (_codeOption.dwSpecialOptions ==(uint)BarcodeReader.BCR_CODE_OPTIONS_SPECIALOPTIONS.BCR_ENABLE_CONCATENATION );
				}
				set
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					if(value)
						_codeOption.dwSpecialOptions =(uint)BarcodeReader.BCR_CODE_OPTIONS_SPECIALOPTIONS.BCR_ENABLE_CONCATENATION;
					else
						_codeOption.dwSpecialOptions =(uint)BarcodeReader.BCR_CODE_OPTIONS_SPECIALOPTIONS.BCR_DISABLE_CONCATENATION;
					BarcodeDecoder.BCRSetCodeOptions(ref _codeOption);
				}
			}
		}

		/// <summary>
		/// Mixes bool options with the Codabar_Mode and Codabar_TransmitSTSP codes, all on the
		/// Codabar tag.
		/// </summary>
		public class CCodabar
		{
			private BarcodeReader.BCR_CODE_OPTIONS _codeOption;

			public CCodabar()
			{
				_codeOption.Symbology =BarcodeReader.SYMBOLOGY_ID.CODE_CODABAR;
			}

			public Codabar_Mode Mode
			{
				get
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					return((Codabar_Mode)_codeOption.dwMode);
				}
				set
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					_codeOption.dwMode=(uint)value;
					BarcodeDecoder.BCRSetCodeOptions(ref _codeOption);
				}
			}

			public bool CheckDigit
			{
				get
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					return (_codeOption.dwCheckDigit==(uint)BarcodeReader.BCR_CODE_OPTIONS_CHECKDIGIT.BCR_CHECK_DIGIT);
				}
				set
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					if(value)
						_codeOption.dwCheckDigit=(uint)BarcodeReader.BCR_CODE_OPTIONS_CHECKDIGIT.BCR_CHECK_DIGIT;
					else
						_codeOption.dwCheckDigit=(uint)BarcodeReader.BCR_CODE_OPTIONS_CHECKDIGIT.BCR_NOT_CHECK_DIGIT;
					BarcodeDecoder.BCRSetCodeOptions(ref _codeOption);
				}
			}

			public bool TransmitCD
			{
				get
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					return (_codeOption.dwTransmitCD==(uint)BarcodeReader.BCR_CODE_OPTIONS_TRANSMITCD.BCR_TRANSMIT_CD);
				}
				set
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					if(value)
						_codeOption.dwTransmitCD=(uint)BarcodeReader.BCR_CODE_OPTIONS_TRANSMITCD.BCR_TRANSMIT_CD;
					else
						_codeOption.dwTransmitCD=(uint)BarcodeReader.BCR_CODE_OPTIONS_TRANSMITCD.BCR_NOT_TRANSMIT_CD;
					BarcodeDecoder.BCRSetCodeOptions(ref _codeOption);
				}
			}

			/// <summary>
			/// Stores the chosen Codabar_TransmitSTSP code directly, with no true/false mapping.
			/// </summary>
			public Codabar_TransmitSTSP TransmitSTSP
			{
				get
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					return((Codabar_TransmitSTSP)_codeOption.dwTransmitSTSP);
				}
				set
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					_codeOption.dwTransmitSTSP=(uint)value;
					BarcodeDecoder.BCRSetCodeOptions(ref _codeOption);
				}
			}

			/// <summary>
			/// CheckGap uses dwSpecialOptions, the field CCode39 and CCode128 use for
			/// concatenation. Setting it overwrites whatever code that field held for Codabar.
			/// </summary>
			public bool CheckGap
			{
				get
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					return (_codeOption.dwSpecialOptions==(uint)BarcodeReader.BCR_CODE_OPTIONS_SPECIALOPTIONS.BCR_ENABLE_CHECK_GAP);
				}
				set
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					if(value)
						_codeOption.dwSpecialOptions= (uint)BarcodeReader.BCR_CODE_OPTIONS_SPECIALOPTIONS.BCR_ENABLE_CHECK_GAP;
					else
						_codeOption.dwSpecialOptions= (uint)BarcodeReader.BCR_CODE_OPTIONS_SPECIALOPTIONS.BCR_DISABLE_CHECK_GAP;
					BarcodeDecoder.BCRSetCodeOptions(ref _codeOption);
				}
			}
		}

		/// <summary>
		/// One object serves the 2 of 5 options under the CODE_2OF5_SCODE tag. There is no separate
		/// object for each 2 of 5 flag in CodeList.
		/// </summary>
		public class CCode2of5
		{
			private BarcodeReader.BCR_CODE_OPTIONS _codeOption;

			public CCode2of5()
			{
				_codeOption.Symbology =BarcodeReader.SYMBOLOGY_ID.CODE_2OF5_SCODE;
			}

			public bool CheckDigit
			{
				get
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					return (_codeOption.dwCheckDigit==(uint)BarcodeReader.BCR_CODE_OPTIONS_CHECKDIGIT.BCR_CHECK_DIGIT);
				}
				set
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					if(value)
						_codeOption.dwCheckDigit=(uint)BarcodeReader.BCR_CODE_OPTIONS_CHECKDIGIT.BCR_CHECK_DIGIT;
					else
						_codeOption.dwCheckDigit=(uint)BarcodeReader.BCR_CODE_OPTIONS_CHECKDIGIT.BCR_NOT_CHECK_DIGIT;
					BarcodeDecoder.BCRSetCodeOptions(ref _codeOption);
				}
			}

			public bool TransmitCD
			{
				get
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					return (_codeOption.dwTransmitCD==(uint)BarcodeReader.BCR_CODE_OPTIONS_TRANSMITCD.BCR_TRANSMIT_CD);
				}
				set
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					if(value)
						_codeOption.dwTransmitCD=(uint)BarcodeReader.BCR_CODE_OPTIONS_TRANSMITCD.BCR_TRANSMIT_CD;
					else
						_codeOption.dwTransmitCD=(uint)BarcodeReader.BCR_CODE_OPTIONS_TRANSMITCD.BCR_NOT_TRANSMIT_CD;
					BarcodeDecoder.BCRSetCodeOptions(ref _codeOption);
				}
			}

			/// <summary>
			/// A bool over dwSpecialOptions. Only BCR_D2OF5_CHECK_SPACE reads as true.
			/// </summary>
			public bool CheckSpace
			{
				get
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					return (_codeOption.dwSpecialOptions==(uint)BarcodeReader.BCR_CODE_OPTIONS_SPECIALOPTIONS.BCR_D2OF5_CHECK_SPACE);
				}
                set
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					if(value)
						_codeOption.dwSpecialOptions =(uint)BarcodeReader.BCR_CODE_OPTIONS_SPECIALOPTIONS.BCR_D2OF5_CHECK_SPACE;
					else
						_codeOption.dwSpecialOptions =(uint)BarcodeReader.BCR_CODE_OPTIONS_SPECIALOPTIONS.BCR_D2OF5_NOT_CHECK_SPACE;
					BarcodeDecoder.BCRSetCodeOptions(ref _codeOption);
				}
            
            }
		}

		/// <summary>
		/// CheckDigit is the multi-valued IATA_CheckDigit code, while TransmitCD stays a bool.
		/// </summary>
		public class CIATA
		{
			private BarcodeReader.BCR_CODE_OPTIONS _codeOption;

			public CIATA()
			{
				_codeOption.Symbology =BarcodeReader.SYMBOLOGY_ID.CODE_IATA;
			}

			public IATA_CheckDigit CheckDigit
			{
				get
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					return((IATA_CheckDigit)_codeOption.dwCheckDigit);
				}
				set
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					_codeOption.dwCheckDigit=(uint)value;
					BarcodeDecoder.BCRSetCodeOptions(ref _codeOption);
				}
			}

			public bool TransmitCD
			{
				get
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					return (_codeOption.dwTransmitCD==(uint)BarcodeReader.BCR_CODE_OPTIONS_TRANSMITCD.BCR_TRANSMIT_CD);
				}
				set
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					if(value)
						_codeOption.dwTransmitCD=(uint)BarcodeReader.BCR_CODE_OPTIONS_TRANSMITCD.BCR_TRANSMIT_CD;
					else
						_codeOption.dwTransmitCD=(uint)BarcodeReader.BCR_CODE_OPTIONS_TRANSMITCD.BCR_NOT_TRANSMIT_CD;
					BarcodeDecoder.BCRSetCodeOptions(ref _codeOption);
				}
			}
		}

		/// <summary>
		/// Both MSI options store raw enum codes, with no true/false mapping.
		/// </summary>
		public class CMSI_Plessey
		{
			private BarcodeReader.BCR_CODE_OPTIONS _codeOption;

			public CMSI_Plessey()
			{
				_codeOption.Symbology =BarcodeReader.SYMBOLOGY_ID.CODE_MSI_PLESSEY;
			}

			public MSI_CheckDigit CheckDigit
			{
				get
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					return((MSI_CheckDigit)_codeOption.dwCheckDigit);
				}
				set
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					_codeOption.dwCheckDigit=(uint)value;
					BarcodeDecoder.BCRSetCodeOptions(ref _codeOption);
				}
			}

			public MSI_TransmitCD TransmitCD
			{
				get
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					return((MSI_TransmitCD)_codeOption.dwTransmitCD);
				}
				set
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					_codeOption.dwTransmitCD=(uint)value;
					BarcodeDecoder.BCRSetCodeOptions(ref _codeOption);
				}
			}
		}

		/// <summary>
		/// Telepen exposes only Mode, stored in dwMode as 10 or 11.
		/// </summary>
		public class CTelepen
		{
			private BarcodeReader.BCR_CODE_OPTIONS _codeOption;

			public CTelepen()
			{
				_codeOption.Symbology =BarcodeReader.SYMBOLOGY_ID.CODE_TELEPEN;
			}

			public Telepen_Mode Mode
			{
				get
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					return((Telepen_Mode)_codeOption.dwMode);
				}
				set
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					_codeOption.dwMode=(uint)value;
					BarcodeDecoder.BCRSetCodeOptions(ref _codeOption);
				}
			}
		}

		/// <summary>
		/// Only TransmitCD, mapped from a bool as in CEAN13.
		/// </summary>
		public class CUK_Plessey
		{
			private BarcodeReader.BCR_CODE_OPTIONS _codeOption;

			public CUK_Plessey()
			{
				_codeOption.Symbology =BarcodeReader.SYMBOLOGY_ID.CODE_UK_PLESSEY;
			}

			public bool TransmitCD
			{
				get
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					return (_codeOption.dwTransmitCD==(uint)BarcodeReader.BCR_CODE_OPTIONS_TRANSMITCD.BCR_TRANSMIT_CD);
				}
				set
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					if(value)
						_codeOption.dwTransmitCD=(uint)BarcodeReader.BCR_CODE_OPTIONS_TRANSMITCD.BCR_TRANSMIT_CD;
					else
						_codeOption.dwTransmitCD=(uint)BarcodeReader.BCR_CODE_OPTIONS_TRANSMITCD.BCR_NOT_TRANSMIT_CD;
					BarcodeDecoder.BCRSetCodeOptions(ref _codeOption);
				}
			}
		}
		
		/// <summary>
		/// A single tag, CODE_CODE128_EAN128, covers both Code128 and EAN128. Mode chooses between
		/// them using the Code128_Mode codes.
		/// </summary>
		public class CCode128
		{
			private BarcodeReader.BCR_CODE_OPTIONS _codeOption;

			public CCode128()
			{
				_codeOption.Symbology =BarcodeReader.SYMBOLOGY_ID.CODE_CODE128_EAN128;
			}

			public Code128_Mode Mode
			{
				get
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					return((Code128_Mode)_codeOption.dwMode);
				}
				set
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					_codeOption.dwMode=(uint)value;
					BarcodeDecoder.BCRSetCodeOptions(ref _codeOption);
				}
			}

			public bool ConcatenationEnabled
			{
				get
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					return (_codeOption.dwSpecialOptions ==(uint)BarcodeReader.BCR_CODE_OPTIONS_SPECIALOPTIONS.BCR_ENABLE_CONCATENATION );
				}
				set
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					if(value)
						_codeOption.dwSpecialOptions =(uint)BarcodeReader.BCR_CODE_OPTIONS_SPECIALOPTIONS.BCR_ENABLE_CONCATENATION;
					else
						_codeOption.dwSpecialOptions =(uint)BarcodeReader.BCR_CODE_OPTIONS_SPECIALOPTIONS.BCR_DISABLE_CONCATENATION;
					BarcodeDecoder.BCRSetCodeOptions(ref _codeOption);
				}
			}
		}

		/// <summary>
		/// Same three bool options as CCode39 apart from Mode and TransmitSTSP, on the Code93 tag.
		/// </summary>
		public class CCode93
		{
			private BarcodeReader.BCR_CODE_OPTIONS _codeOption;

			public CCode93()
			{
				_codeOption.Symbology =BarcodeReader.SYMBOLOGY_ID.CODE_CODE93;
			}

			public bool CheckDigit
			{
				get
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					return (_codeOption.dwCheckDigit==(uint)BarcodeReader.BCR_CODE_OPTIONS_CHECKDIGIT.BCR_CHECK_DIGIT);
				}
				set
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					if(value)
						_codeOption.dwCheckDigit=(uint)BarcodeReader.BCR_CODE_OPTIONS_CHECKDIGIT.BCR_CHECK_DIGIT;
					else
						_codeOption.dwCheckDigit=(uint)BarcodeReader.BCR_CODE_OPTIONS_CHECKDIGIT.BCR_NOT_CHECK_DIGIT;
					BarcodeDecoder.BCRSetCodeOptions(ref _codeOption);
				}
			}

			public bool TransmitCD
			{
				get
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					return (_codeOption.dwTransmitCD==(uint)BarcodeReader.BCR_CODE_OPTIONS_TRANSMITCD.BCR_TRANSMIT_CD);
				}
				set
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					if(value)
						_codeOption.dwTransmitCD=(uint)BarcodeReader.BCR_CODE_OPTIONS_TRANSMITCD.BCR_TRANSMIT_CD;
					else
						_codeOption.dwTransmitCD=(uint)BarcodeReader.BCR_CODE_OPTIONS_TRANSMITCD.BCR_NOT_TRANSMIT_CD;
					BarcodeDecoder.BCRSetCodeOptions(ref _codeOption);
				}
			}

			public bool ConcatenationEnabled
			{
				get
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					return (_codeOption.dwSpecialOptions ==(uint)BarcodeReader.BCR_CODE_OPTIONS_SPECIALOPTIONS.BCR_ENABLE_CONCATENATION );
				}
				set
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					if(value)
						_codeOption.dwSpecialOptions =(uint)BarcodeReader.BCR_CODE_OPTIONS_SPECIALOPTIONS.BCR_ENABLE_CONCATENATION;
					else
						_codeOption.dwSpecialOptions =(uint)BarcodeReader.BCR_CODE_OPTIONS_SPECIALOPTIONS.BCR_DISABLE_CONCATENATION;
					BarcodeDecoder.BCRSetCodeOptions(ref _codeOption);
				}
			}
		}

		/// <summary>
		/// CheckDigit stores a raw Code11_CheckDigit code, while TransmitCD is a bool.
		/// </summary>
		public class CCode11
		{
			private BarcodeReader.BCR_CODE_OPTIONS _codeOption;

			public CCode11()
			{
				_codeOption.Symbology =BarcodeReader.SYMBOLOGY_ID.CODE_CODE11;
			}

			public Code11_CheckDigit CheckDigit
			{
				get
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					return((Code11_CheckDigit)_codeOption.dwCheckDigit);
				}
				set
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					_codeOption.dwCheckDigit=(uint)value;
					BarcodeDecoder.BCRSetCodeOptions(ref _codeOption);
				}
			}

			public bool TransmitCD
			{
				get
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					return (_codeOption.dwTransmitCD==(uint)BarcodeReader.BCR_CODE_OPTIONS_TRANSMITCD.BCR_TRANSMIT_CD);
				}
				set
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					if(value)
						_codeOption.dwTransmitCD=(uint)BarcodeReader.BCR_CODE_OPTIONS_TRANSMITCD.BCR_TRANSMIT_CD;
					else
						_codeOption.dwTransmitCD=(uint)BarcodeReader.BCR_CODE_OPTIONS_TRANSMITCD.BCR_NOT_TRANSMIT_CD;
					BarcodeDecoder.BCRSetCodeOptions(ref _codeOption);
				}
			}
		}

		/// <summary>
		/// Only TransmitCD, mapped from a bool.
		/// </summary>
		public class CKoreanPostalAuthority
		{
			private BarcodeReader.BCR_CODE_OPTIONS _codeOption;

			public CKoreanPostalAuthority()
			{
				_codeOption.Symbology =BarcodeReader.SYMBOLOGY_ID.CODE_KOREAN_POSTAL_AUTHORITY;
			}

			public bool TransmitCD
			{
				get
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					return (_codeOption.dwTransmitCD==(uint)BarcodeReader.BCR_CODE_OPTIONS_TRANSMITCD.BCR_TRANSMIT_CD);
				}
				set
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					if(value)
						_codeOption.dwTransmitCD=(uint)BarcodeReader.BCR_CODE_OPTIONS_TRANSMITCD.BCR_TRANSMIT_CD;
					else
						_codeOption.dwTransmitCD=(uint)BarcodeReader.BCR_CODE_OPTIONS_TRANSMITCD.BCR_NOT_TRANSMIT_CD;
					BarcodeDecoder.BCRSetCodeOptions(ref _codeOption);
				}
			}
		}
        
		/// <summary>
		/// TransmitCD maps onto the transmit-CD field as elsewhere. TransmitAI uses
		/// dwSpecialOptions.
		/// </summary>
		public class CGS1Databar
		{
			private BarcodeReader.BCR_CODE_OPTIONS _codeOption;

			public CGS1Databar()
			{
				_codeOption.Symbology =BarcodeReader.SYMBOLOGY_ID.CODE_GS1_DATABAR;
			}

			public bool TransmitCD
			{
				get
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					return (_codeOption.dwTransmitCD==(uint)BarcodeReader.BCR_CODE_OPTIONS_TRANSMITCD.BCR_TRANSMIT_CD);
				}
				set
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					if(value)
						_codeOption.dwTransmitCD=(uint)BarcodeReader.BCR_CODE_OPTIONS_TRANSMITCD.BCR_TRANSMIT_CD;
					else
						_codeOption.dwTransmitCD=(uint)BarcodeReader.BCR_CODE_OPTIONS_TRANSMITCD.BCR_NOT_TRANSMIT_CD;
					BarcodeDecoder.BCRSetCodeOptions(ref _codeOption);
				}
			}

			public bool TransmitAI
			{
				get
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					// TransmitAI alone uses the special-options field in this class, with 7 for off
					// and 8 for on.
					return (_codeOption.dwSpecialOptions==(uint)BarcodeReader.BCR_CODE_OPTIONS_SPECIALOPTIONS.BCR_TRANSMIT_AI);
				}
				// Writes one of two fixed codes over the whole dwSpecialOptions field after
				// refreshing the other fields from the library.
				set
				{
					BarcodeDecoder.BCRGetCodeOptions(ref _codeOption);
					if(value)
						_codeOption.dwSpecialOptions=(uint)BarcodeReader.BCR_CODE_OPTIONS_SPECIALOPTIONS.BCR_TRANSMIT_AI;
					else
						_codeOption.dwSpecialOptions=(uint)BarcodeReader.BCR_CODE_OPTIONS_SPECIALOPTIONS.BCR_NOT_TRANSMIT_AI;
					BarcodeDecoder.BCRSetCodeOptions(ref _codeOption);
				}
			}
		}
	}
}
