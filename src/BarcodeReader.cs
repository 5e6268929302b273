/*
 * Wraps the native bcrctl.dll barcode reader driver in a managed class, mostly as properties whose
 * getter and setter each make one P/Invoke call. Simple getters start a local at zero, pass it by
 * reference and cast the result to an enum or int. The native bool results are ignored there and
 * returned only by the method wrappers. The whole settings block goes through the private
 * _BCRSetting field. Both settings properties set ReadableCode.dwSize on that field before every
 * native get or set call, and copy the block either as raw bytes or as a struct.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Mivanix.H22.Bcrctl
{
    /// <summary>
    /// No static state is kept, so every instance drives the same native driver and shares only its
    /// own cached settings copy.
    /// </summary>
    public class BarcodeReader{

        /// <summary>
        /// Sequential layout with Pack = 4 mirrors the native settings block byte for byte, so every
        /// offset and the 1660-byte total must stay in step with the driver. Strings are UTF-16 on
        /// Windows CE, so the 260-char beep path fills offsets 20 to 540 (20 + 260*2).
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4, CharSet = CharSet.Unicode, Size = 1660)]
        public struct BCR_SETTINGS //ref bcrctl.h
        {
            public uint dwPowerStatus;
            public uint dwTriggerKeyState;
            public uint dwTriggerKey;
            public uint dwOutputMode;
            public uint dwBuzzerVolume;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public String szBeepFile;
            public uint dwVibratorState;
            public uint dwSuffixChar;
            public BCR_READ_OPTIONS ReadOptions;
            public BarcodeDecoder.BCR_READABLE_CODES ReadableCode;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)] public BarcodeReader.BCR_CODE_OPTIONS[] CodeOptions;
            /// <summary>
            /// 256 UTF-16 chars take 512 bytes (1148 to 1660), right after the 20 code option
            /// entries (588 + 20*28), and end the 1660-byte block.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public String szAdditonalCommands;
        }

        [StructLayout(LayoutKind.Explicit, Size = 24)] 
        public struct BCR_READ_OPTIONS 
        { 
            /// <summary>
            /// Six consecutive 4-byte fields fill the declared 24 bytes exactly; adding a field
            /// means raising Size and matching the driver.
            /// </summary>
            [FieldOffset(0)]  public uint dwReadMode; 
            [FieldOffset(4)]  public uint dwReadTime; 
            [FieldOffset(8)]  public uint dwMargin; 
            [FieldOffset(12)] public uint dwRedundancy; 
            [FieldOffset(16)] public uint dwNegativeBarcode; 
            [FieldOffset(20)] public uint dwScanAngle; 
        }

        public enum SYMBOLOGY_ID
        {
            CODE_UNKNOWN = 0,
            CODE_UPC_A,
            CODE_UPC_E,
            CODE_EAN8,
            CODE_EAN13,
            CODE_CODE39,
            CODE_CODABAR,
            CODE_2OF5_SCODE,
            CODE_KOREAN_POSTAL_AUTHORITY,
            CODE_IATA,
            CODE_MSI_PLESSEY,
            CODE_TELEPEN,
            CODE_UK_PLESSEY,
            CODE_CODE128_EAN128,
            CODE_CODE93,
            CODE_CODE11,
            CODE_GS1_DATABAR,
            CODE_COMPOSITE,
            CODE_PDF417,
            CODE_MICRO_PDF417,
            /// <summary>
            /// Counting from CODE_UNKNOWN = 0, MAX_CODES comes out as 20, the same count as the
            /// CodeOptions array in BCR_SETTINGS.
            /// </summary>
            MAX_CODES
        }

        public enum BCR_CODE_OPTIONS_MODE
        {
            BCR_OPTION_UNKNOWN = 0,
            BCR_CODE39_NORMAL,
            BCR_CODE39_FULLASCII,
            BCR_CODE39_FULLASCII_IF_POSSIBLE,
            BCR_ITALIAN_PHARM_ONLY,
            BCR_ITALIAN_PHARM_IF_POSSIBLE,
            BCR_CODABAR_NORMAL,
            BCR_ABC_CODE_ONLY,
            BCR_CX_CODE_ONLY,
            BCR_CODABAR_ABC_CX,
            BCR_TELEPEN_MODE_NUMERIC,
            BCR_TELEPEN_MODE_ASCII,
            BCR_EAN128_DISABLE,
            BCR_EAN128_ENABLE_ONLY,
            BCR_EAN128_ENABLE_IFPOSSIBLE
        }

        public enum BCR_CODE_OPTIONS_CHECKDIGIT
        {
            BCR_CHECK_DIGIT_UNKNOWN = 0,
            BCR_NOT_CHECK_DIGIT,
            BCR_CHECK_DIGIT,
            BCR_IATA_CHECK_FC_SN_ONLY,
            BCR_IATA_CHECK_CPN_FC_SN,
            BCR_IATA_CHECK_CPN_AC_FC_SN,
            BCR_MSI_PLESSEY_1CD_MOD10,
            BCR_MSI_PLESSEY_MOD10_MOD10,
            BCR_MSI_PLESSEY_MOD10_MOD11,
            BCR_MSI_PLESSEY_MOD11_MOD10,
            BCR_CODE11_CHECK_1CD,
            BCR_CODE11_CHECK_2CD,
            BCR_CHECK_DIGIT_AUTO
        }

        public enum BCR_CODE_OPTIONS_TRANSMITCD
        {
            BCR_TRANSMIT_CD_UNKNOWN = 0,
            BCR_NOT_TRANSMIT_CD,
            BCR_TRANSMIT_CD,
            BCR_UPC_NOLEADING0_TRANSMITCD,
            BCR_UPC_NOLEADING0_NOT_TRANSMITCD,
            BCR_UPC_LEADING0_TRANSMITCD,
            BCR_UPC_LEADING0_NOT_TRANSMITCD,
            BCR_TRANSMIT_CD1,
            BCR_TRANSMIT_CD1_CD2
        }

        public enum BCR_CODE_OPTIONS_TRANSMITSTSP
        {
            BCR_TRANSMIT_STSP_UNKNOWN = 0,
            BCR_NOT_TRANSMIT_STSP,
            BCR_TRANSMIT_STSP,
            BCR_STSP_ABCD,
            BCR_STSP_abcd,
            BCR_STSP_ABCD_TN_E,
            BCR_STSP_abcd_tn_e,
            BCR_STSP_DC1DC2DC3DC4
        }

        public enum BCR_CODE_OPTIONS_SPECIALOPTIONS
        {
            BCR_SPECIAL_OPTIONS_UNKNOWN = 0,
            BCR_DISABLE_CONCATENATION,
            BCR_ENABLE_CONCATENATION,
            BCR_DISABLE_CHECK_GAP,
            BCR_ENABLE_CHECK_GAP,
            BCR_D2OF5_NOT_CHECK_SPACE,
            BCR_D2OF5_CHECK_SPACE,
            BCR_NOT_TRANSMIT_AI,
            BCR_TRANSMIT_AI
        }

        [StructLayout(LayoutKind.Explicit, Size = 28)] 
        public struct BCR_CODE_OPTIONS 
        { 
            /// <summary>
            /// Symbology is an int-backed enum, so it takes 4 bytes like the uint fields that
            /// follow.
            /// </summary>
            [FieldOffset(0)]  public SYMBOLOGY_ID Symbology; 
            /// <summary>
            /// These fields are plain uint, so a value from one of the BCR_CODE_OPTIONS_* enums
            /// needs an explicit cast before it can be stored here.
            /// </summary>
            [FieldOffset(4)]  public uint dwMode;
            [FieldOffset(8)]  public uint dwCheckDigit;
            [FieldOffset(12)] public uint dwTransmitCD;
            [FieldOffset(16)] public uint dwTransmitSTSP; 
            [FieldOffset(20)] public uint dwSpecialOptions; 
            /// <summary>
            /// Offsets step by 4 up to 24, so this last field ends at the declared 28-byte size.
            /// </summary>
            [FieldOffset(24)] public uint dwReserved;
        }

        private enum BCR_TRIGGER_STATUS //ref bcrctl.h
        {
            BCR_TRIGGER_DISABLE = 0,
            BCR_TRIGGER_ENABLE = 1,
        }

        public enum DataOutput //ref bcrctl.h
        {
            UNKNOWN = 0,    //!< UNKNOWN
            BUFFER = 1,     //!< BUFFER
            KEYCODE = 2,    //!< KEYCODE
            CLIPBOARD = 3,  //!< CLIPBOARD
        }

        [Serializable, Flags]
        public enum TriggerKey : int //ref bcrctl.h
        {
            NONE = 0,  //!< NONE
            TRIGGER_SIDE_LEFT = 0x0001,//!< TRIGGER_SIDE_LEFT
            TRIGGER_SIDE_RIGHT = 0x0002, //!< TRIGGER_SIDE_RIGHT
            TRIGGER_TOP_LEFT = 0x0004, //!< TRIGGER_TOP_LEFT
            TRIGGER_TOP_RIGHT = 0x0008 //!< TRIGGER_TOP_RIGHT
        }

        public enum Volume //ref bcrctl.h
        {
            MUTE = 0,  //!< MUTE
            LOW = 1,  //!< LOW
            MIDDLE = 2, //!< MIDDLE
            HIGH = 3  //!< HIGH
        }

        
        public enum BCRModuleType
        {
            UNKNOWN = 0,
            LASER,
            CMOS
        }
        
        /// <summary>
        /// Cached copy of the settings block, shared by BCRSettings and BCRSettings2. Every get
        /// overwrites it from the driver, and every set replaces it before sending it on.
        /// </summary>
        private BCR_SETTINGS _BCRSetting; 

        #region "CE Functions"
        [DllImport("bcrctl.dll")]
        private static extern bool BCRDisableTriggerKey();

        [DllImport("bcrctl.dll")]
        private static extern bool BCREnableTriggerKey();

        [DllImport("bcrctl.dll")]
        private static extern bool BCRGetBuzzerStatus(ref UInt32 lpdwBuzzerVolume, StringBuilder lpBeepFile, UInt32 dwFilePathLength);

        [DllImport("bcrctl.dll")]
        private static extern bool BCRGetDriverVersion(StringBuilder lpDriverVersion, UInt32 dwDriverVersionLength);

        [DllImport("bcrctl.dll")]
        private static extern bool BCRGetFirmwareVersion(StringBuilder lpFirmwareVersion, UInt32 dwFirmwareVersionLength);

        [DllImport("bcrctl.dll")]
        private static extern bool BCRGetLibraryVersion(StringBuilder lpVersionString, UInt32 dwVersionStringLength);

        [DllImport("bcrctl.dll")]
        private static extern bool BCRGetModuleType(ref UInt32 lpdwModuleType);

        [DllImport("bcrctl.dll")]
        private static extern bool BCRGetOutputMode(ref UInt32 lpOutputMode);

        [DllImport("bcrctl.dll")]
        private static extern bool BCRGetPowerStatus(ref bool powerStatus);

        [DllImport("bcrctl.dll")]
        private static extern bool BCRGetSettings(ref BCR_SETTINGS lpSettingsData);

        [DllImport("bcrctl.dll")]
        private static extern bool BCRGetTriggerKey(ref UInt32 triggers);

        [DllImport("bcrctl.dll")]
        private static extern bool BCRGetTriggerKeyStatus(ref UInt32 triggerKeyState);

        [DllImport("bcrctl.dll")]
        private static extern bool BCRGetVibrationTime(ref UInt32 lpVibrationTime);

        [DllImport("bcrctl.dll")]
        private static extern bool BCRPowerOff();

        [DllImport("bcrctl.dll")]
        private static extern bool BCRPowerOn();

        [DllImport("bcrctl.dll")]
        private static extern bool BCRSetBuzzerStatus(uint dwBuzzerVolume, string lpBeepFile);

        [DllImport("bcrctl.dll")]
        private static extern bool BCRSetDefault();

        [DllImport("bcrctl.dll")]
        private static extern bool BCRSetOutputMode(uint dwOutputMode);

        [DllImport("bcrctl.dll")]
        private static extern bool BCRSetSettings(ref BCR_SETTINGS lpSettingsData);

        [DllImport("bcrctl.dll")]
        private static extern bool BCRSetTriggerKey(UInt32 triggers);

        [DllImport("bcrctl.dll")]
        private static extern bool BCRSetVibrationTime(uint dwVibrationTime);

        [DllImport("bcrctl.dll")]
        private static extern bool BCRTriggerPress();

        [DllImport("bcrctl.dll")]
        private static extern bool BCRTriggerRelease();
        #endregion

        [DllImport("bcrctl.dll")]
        private static extern bool BCRGetSuffix(ref byte pVk);

        [DllImport("bcrctl.dll")]
        private static extern bool BCRSetSuffix(byte vk);



        public BarcodeReader()
        {
            // A default struct is all zeros, with null strings and a null CodeOptions array, until
            // a settings call fills it.
            _BCRSetting = new BCR_SETTINGS();
        }

        ~BarcodeReader() {}

        public bool PowerOn 
        { 
            get 
            {
                bool powerStatus = false;
                // The native result is ignored, so if the call leaves the flag untouched the
                // property reads false.
                BCRGetPowerStatus(ref powerStatus);
                return powerStatus;
            } 
            set { if (value) BCRPowerOn(); else BCRPowerOff(); }
        }

        public bool TriggerKeyEnabled
        {
            get
            {
                UInt32 triggerKeyState = 0;
                BCRGetTriggerKeyStatus(ref triggerKeyState);
                // Only a reported value of exactly 1 counts as enabled; 0 or any other number
                // reads as false.
                return triggerKeyState == (uint)BCR_TRIGGER_STATUS.BCR_TRIGGER_ENABLE;
            }
            set { if (value) BCREnableTriggerKey(); else BCRDisableTriggerKey(); }
        }

        public TriggerKey TriggerKeySetting
        {
            get
            {
                UInt32 triggers = 0;
                BCRGetTriggerKey(ref triggers);
                // The raw bit mask is cast as is, so bits with no named member still come through
                // in the returned value.
                return (TriggerKey)triggers;
            }
            set { BCRSetTriggerKey((uint)value); }
        }

        public Volume BuzzerVolume
        {
            get
            {
                uint buzzerVolume = 0;
                // A null buffer with length 0 asks only for the volume, not the beep file path.
                BCRGetBuzzerStatus(ref buzzerVolume, null, 0);
                return (Volume)buzzerVolume;
            }
            set { BCRSetBuzzerStatus((uint)value, null); }
        }

        public int VibratorState
        {
            get
            {
                uint vibrationTimeout = 0;
                BCRGetVibrationTime(ref vibrationTimeout);
                // The cast is unchecked, so a native value above int.MaxValue comes back negative.
                return (int)vibrationTimeout;
            }
            // A negative int turns into a large uint here; for example, -1 is sent as 4294967295.
            set { BCRSetVibrationTime((uint)value); }
        }

        public DataOutput OutputMode
        {
            get
            {
                uint outputMode = 0;
                BCRGetOutputMode(ref outputMode);
                // If the native call fails to write the value, it stays 0 and the property reads
                // DataOutput.UNKNOWN.
                return (DataOutput)outputMode;
            }
            set { BCRSetOutputMode((uint)value); }
        }

        public BCRModuleType ModuleType
        {
            get
            {
                uint moduleType = 0;
                BCRGetModuleType(ref moduleType);
                return (BCRModuleType)moduleType;
            }
        }

        public byte Suffix
        {
            get
            {
                byte suffix = 0;
                BCRGetSuffix(ref suffix);
                return suffix;
            }
            set { BCRSetSuffix(value); }
        }

        public byte[] BCRSettings
        {
            get
            {
                // dwSize must be set before every native call because the driver gets this field
                // in place. Setting it here also covers a first call on the zeroed struct.
                this._BCRSetting.ReadableCode.dwSize = (uint)Marshal.SizeOf(typeof(BarcodeDecoder.BCR_READABLE_CODES));
                BCRGetSettings(ref this._BCRSetting);

                // This is the unmanaged size of the struct, declared as 1660 bytes, so the
                // returned array has that length.
                int size = Marshal.SizeOf(this._BCRSetting);
                IntPtr ptr = Marshal.AllocHGlobal(size);
                try
                {
                    // StructureToPtr writes the fields at their marshalled offsets, so the byte
                    // array matches the native layout rather than the managed one. A setting can
                    // therefore be found at its offset in the returned bytes.
                    Marshal.StructureToPtr(this._BCRSetting, ptr, false);
                    byte[] bytes = new byte[size];
                    Marshal.Copy(ptr, bytes, 0, size);
                    return bytes;
                }
                finally
                {
                    // The finally frees the buffer even if the copy throws, so no HGlobal memory
                    // stays allocated.
                    Marshal.FreeHGlobal(ptr);
                }
            }

            set
            {
                int size = Marshal.SizeOf(this._BCRSetting);
                IntPtr ptr = Marshal.AllocHGlobal(size);
                try
                {
                    // The caller's array must hold at least size bytes, or Marshal.Copy throws
                    // before anything is sent. Bytes past size are ignored.
                    Marshal.Copy(value, 0, ptr, size);
                    // Replaces the whole cached struct, including its dwSize, which is why dwSize
                    // is written again below.
                    this._BCRSetting = (BCR_SETTINGS)Marshal.PtrToStructure(ptr, typeof(BCR_SETTINGS));
                }
                finally
                {
                    Marshal.FreeHGlobal(ptr);
                }
                // Whatever dwSize the incoming bytes carried is overwritten, so callers cannot
                // pass a wrong size to the driver.
                this._BCRSetting.ReadableCode.dwSize = (uint)Marshal.SizeOf(typeof(BarcodeDecoder.BCR_READABLE_CODES));
                BCRSetSettings(ref this._BCRSetting);
            }
        }

        public BCR_SETTINGS BCRSettings2
        {
            get
            {
                this._BCRSetting.ReadableCode.dwSize = (uint)Marshal.SizeOf(typeof(BarcodeDecoder.BCR_READABLE_CODES));
                BCRGetSettings(ref this._BCRSetting);
                // A struct is returned by value, so changing a field of the result has no effect
                // on the driver until the struct is assigned back through the setter.
                return this._BCRSetting;
            }
            set
            {
                // The caller's struct replaces the cache wholesale; for the new settings to reach
                // the driver, its strings and CodeOptions must marshal to the fixed sizes.
                this._BCRSetting = value;
                this._BCRSetting.ReadableCode.dwSize = (uint)Marshal.SizeOf(typeof(BarcodeDecoder.BCR_READABLE_CODES));
                BCRSetSettings(ref this._BCRSetting);
            }
        }

        public bool TriggerPress()
        {
            // Together with TriggerRelease, this presses and releases the trigger from software,
            // and each returns the driver's success flag directly.
            return BCRTriggerPress();
        }

        public bool TriggerRelease()
        {
            return BCRTriggerRelease();
        }

        public bool SetDefault()
        {
            return BCRSetDefault();
        }

        public bool GetBeepFile(StringBuilder beepFile, uint beepFileLength)
        {
            UInt32 tmpBuzzerVolume = 0;
            // The caller supplies the buffer and its capacity; the volume is read into a temporary
            // and discarded.
            return BCRGetBuzzerStatus(ref tmpBuzzerVolume, beepFile, beepFileLength);
        }

        public bool SetBeepFile(String beepFile)
        {
            UInt32 tmpBuzzerVolume = 0;
            // The current volume is read first and passed back unchanged, so only the beep file
            // changes.
            BCRGetBuzzerStatus(ref tmpBuzzerVolume, null, 0);
            return BCRSetBuzzerStatus(tmpBuzzerVolume, beepFile);
        }

        public bool GetDriverVersion(StringBuilder driverVersion, UInt32 driverVersionLength)
        {
            // The caller owns the buffer; driverVersionLength should match its capacity, for
            // example new StringBuilder(64) with 64.
            return BCRGetDriverVersion(driverVersion, driverVersionLength);
        }

        public bool GetFwVersion(StringBuilder FwVersion, UInt32 FwVersionLength)
        {
            return BCRGetFirmwareVersion(FwVersion, FwVersionLength);
        }

        public bool GetLibraryVersion(StringBuilder libraryVersion, UInt32 libraryVersionLength)
        {
            // Same buffer and length contract as the driver and firmware version calls above.
            return BCRGetLibraryVersion(libraryVersion, libraryVersionLength);
        }
    }
}
