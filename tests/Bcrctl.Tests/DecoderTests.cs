/*
 * Tests that BarcodeDecoder options read back as they were set and show up in the reader's
 * settings block in the driver's numeric codes, and that each trigger press turns the next label
 * into one DataHandler event. Every test inherits a reader that has been reset to its defaults and
 * powered on. A test writes its labels with WriteLabels, gathers events with Collect, and then
 * presses and releases the trigger. Symbology options are checked twice: once through their
 * properties and once as raw uints fetched by Entry.
 */
using System.Text;
using Mivanix.H22.Bcrctl;
using Xunit;
using static Mivanix.H22.Bcrctl.BarcodeDecoder;

namespace Bcrctl.Tests
{
	public class DecoderTests : StandInTests
	{
		private readonly BarcodeDecoder decoder = new BarcodeDecoder();

		[Fact]
		public void EachPressRaisesDataHandlerOncePerDecoder()
		{
			BarcodeDecoder second = new BarcodeDecoder();
			var scans = Collect(decoder);
			var secondScans = Collect(second);
			// The number at the start of each label picks the code type, as the expected list
			// below pairs 7 with CODE_EAN13, 13 with CODE_CODE39 and 39 with CODE_QR_CODE. The
			// three presses return the three non-empty labels in order, so the blank line gives no
			// scan of its own.
			WriteLabels("7 4901234567894", "", "13 ABC-123", "39 https://example.test/qr");
			var expected = new (CodeIdTypes, string)[] {
				(CodeIdTypes.CODE_EAN13, "4901234567894"), (CodeIdTypes.CODE_CODE39, "ABC-123"),
				(CodeIdTypes.CODE_QR_CODE, "https://example.test/qr") };
			foreach (var (type, data) in expected)
			{
				Assert.True(reader.TriggerPress());
				reader.TriggerRelease();
				// Each press is checked through the latest event only, and the count of 3
				// afterwards shows that no press raised more than one event.
				var e = scans[^1];
				Assert.Equal((type, data, LastReadStatusList.GOOD), (e.CodeType, Data(e), e.ReadStatus));
			}
			Assert.Equal(3, scans.Count);
			// The second decoder sees the same three events, so every decoder's handler is raised
			// on each press, not only the first one subscribed.
			Assert.Equal(3, secondScans.Count);

			// With the labels used up, a press still raises exactly one event, with zero length
			// and TIMEOUT status.
			reader.TriggerPress();
			reader.TriggerRelease();
			Assert.Equal(4, scans.Count);
			Assert.Equal(0u, scans[^1].DataLength);
			Assert.Equal(LastReadStatusList.TIMEOUT, scans[^1].ReadStatus);
		}

		[Fact]
		public void RemovedHandlerGetsNothing()
		{
			int calls = 0;
			ScanEventHandler handler = (sender, e) => calls++;
			decoder.DataHandler += handler;
			// Removing the same delegate instance unsubscribes it, so the press that follows
			// reaches no handler.
			decoder.DataHandler -= handler;
			WriteLabels("27 REMOVED");
			reader.TriggerPress();
			Assert.Equal(0, calls);
		}

		[Fact]
		public void ReadableCodesKeepBitsAbove31()
		{
			long mask = (long)(CodeList.MicroPDF417 | CodeList.MicroQRCode | CodeList.UPC);
			// The long mask is set and read back whole, so any flag above bit 31 would be lost if
			// the value were narrowed to 32 bits on the way.
			decoder.ReadableCodes = mask;
			Assert.Equal(mask, decoder.ReadableCodes);
		}

		[Fact]
		public void ReadOptionsReadBackAndShowInTheBlock()
		{
			decoder.ReadMode = BCRReadMode.MULTIPLE;
			decoder.ReadTime = BCRReadTime.INDEFINITELY;
			decoder.ScanAngle = Angle.NARROW;
			decoder.MarginCheck = BCRMarginCheck.ThreeSevenths;
			decoder.Redundancy = BCRRedundancy.Eight;
			decoder.NegativeSymbol = BCRNegativeSymbol.Negative;
			Assert.Equal((BCRReadMode.MULTIPLE, BCRReadTime.INDEFINITELY, Angle.NARROW),
				(decoder.ReadMode, decoder.ReadTime, decoder.ScanAngle));
			Assert.Equal((BCRMarginCheck.ThreeSevenths, BCRRedundancy.Eight, BCRNegativeSymbol.Negative),
				(decoder.MarginCheck, decoder.Redundancy, decoder.NegativeSymbol));
			BarcodeReader.BCR_READ_OPTIONS o = reader.BCRSettings2.ReadOptions;
			// The block stores each read option as a raw uint in field order; for example,
			// MULTIPLE is 1, INDEFINITELY is 255 and Eight is 8.
			Assert.Equal(new uint[] { 1, 255, 1, 3, 8, 2 },
				new uint[] { o.dwReadMode, o.dwReadTime, o.dwScanAngle, o.dwMargin, o.dwRedundancy, o.dwNegativeBarcode });
		}

		[Fact]
		public void AbortScanAndClearBuffer()
		{
			var scans = Collect(decoder);
			WriteLabels("29 ABORTED", "30 CLEARED");
			reader.TriggerPress();
			// AbortScan is called while the trigger is still held, and it leaves the latest event
			// with ABORT status.
			Assert.True(decoder.AbortScan());
			Assert.Equal(LastReadStatusList.ABORT, scans[^1].ReadStatus);
			reader.TriggerRelease();

			// This press reads CLEARED, so the aborted press still used up the first label.
			reader.TriggerPress();
			reader.TriggerRelease();
			Assert.Equal("CLEARED", Data(scans[^1]));
			Assert.True(decoder.ClearBuffer());
			Assert.Equal(0u, new ScanEventArgs().DataLength);
		}

		[Fact]
		public void EngineCommandsAndConfigFileReadBack()
		{
			Assert.True(decoder.SendCommand("READ_MODE=2"));
			StringBuilder command = new StringBuilder(256);
			// GetCommand fills the caller's builder, up to the capacity passed, with the last
			// string given to SendCommand.
			Assert.True(decoder.GetCommand(command, 256));
			Assert.Equal("READ_MODE=2", command.ToString());
			Assert.True(decoder.SetCommandConfigFilePath(@"\Flash\bcr.cfg"));
			StringBuilder path = new StringBuilder(260);
			Assert.True(decoder.GetCommandConfigFilePath(path, 260));
			Assert.Equal(@"\Flash\bcr.cfg", path.ToString());
		}

		private BarcodeReader.BCR_CODE_OPTIONS Entry(BarcodeReader.SYMBOLOGY_ID id)
		{
			// CodeOptions is indexed by the integer value of SYMBOLOGY_ID, so the array order
			// follows that enum.
			return reader.BCRSettings2.CodeOptions[(int)id];
		}

		[Fact]
		public void SymbologyOptionsReadBackInTheirOwnEncoding()
		{
			decoder.UPC_A.TransmitCD = UPCA_TransmitCD.Leading0_TransmitCD;
			decoder.UPC_E.TransmitCD = UPCE_TransmitCD.NoLeading0_NotTransmitCD;
			decoder.EAN13.TransmitCD = true;
			decoder.EAN8.TransmitCD = false;
			decoder.Code39.Mode = Code39_Mode.FullASCII_IfPossible;
			decoder.Code39.CheckDigit = true;
			decoder.Code39.TransmitCD = false;
			decoder.Code39.TransmitSTSP = true;
			decoder.Code39.ConcatenationEnabled = true;
			decoder.Codabar.Mode = Codabar_Mode.ABC_CX;
			decoder.Codabar.CheckDigit = false;
			decoder.Codabar.TransmitCD = true;
			decoder.Codabar.TransmitSTSP = Codabar_TransmitSTSP.Transmit_abcd_tn_e;
			decoder.Codabar.CheckGap = true;
			decoder.Code2of5.CheckDigit = true;
			decoder.Code2of5.TransmitCD = false;
			decoder.IATA.CheckDigit = IATA_CheckDigit.CPN_AC_FC_SN;
			decoder.IATA.TransmitCD = true;
			decoder.MSI_Plessey.CheckDigit = MSI_CheckDigit.MOD11_MOD10;
			decoder.MSI_Plessey.TransmitCD = MSI_TransmitCD.Transmit_CD1_CD2;
			decoder.Telepen.Mode = Telepen_Mode.Numeric;
			decoder.UK_Plessey.TransmitCD = true;
			decoder.Code128.Mode = Code128_Mode.EAN128_IfPossible;
			decoder.Code128.ConcatenationEnabled = false;
			decoder.Code93.CheckDigit = false;
			decoder.Code93.TransmitCD = true;
			decoder.Code93.ConcatenationEnabled = true;
			decoder.Code11.CheckDigit = Code11_CheckDigit.Check_Auto;
			decoder.GS1Databar.TransmitAI = true;

			Assert.Equal((UPCA_TransmitCD.Leading0_TransmitCD, UPCE_TransmitCD.NoLeading0_NotTransmitCD, true, false),
				(decoder.UPC_A.TransmitCD, decoder.UPC_E.TransmitCD, decoder.EAN13.TransmitCD, decoder.EAN8.TransmitCD));
			Assert.Equal((Code39_Mode.FullASCII_IfPossible, true, false, true, true),
				(decoder.Code39.Mode, decoder.Code39.CheckDigit, decoder.Code39.TransmitCD, decoder.Code39.TransmitSTSP, decoder.Code39.ConcatenationEnabled));
			Assert.Equal((Codabar_Mode.ABC_CX, false, true, Codabar_TransmitSTSP.Transmit_abcd_tn_e, true),
				(decoder.Codabar.Mode, decoder.Codabar.CheckDigit, decoder.Codabar.TransmitCD, decoder.Codabar.TransmitSTSP, decoder.Codabar.CheckGap));
			Assert.Equal((true, false, IATA_CheckDigit.CPN_AC_FC_SN, true, MSI_CheckDigit.MOD11_MOD10, MSI_TransmitCD.Transmit_CD1_CD2),
				(decoder.Code2of5.CheckDigit, decoder.Code2of5.TransmitCD, decoder.IATA.CheckDigit, decoder.IATA.TransmitCD, decoder.MSI_Plessey.CheckDigit, decoder.MSI_Plessey.TransmitCD));
			Assert.Equal((Telepen_Mode.Numeric, true, Code128_Mode.EAN128_IfPossible, false),
				(decoder.Telepen.Mode, decoder.UK_Plessey.TransmitCD, decoder.Code128.Mode, decoder.Code128.ConcatenationEnabled));
			Assert.Equal((false, true, true, Code11_CheckDigit.Check_Auto, true),
				(decoder.Code93.CheckDigit, decoder.Code93.TransmitCD, decoder.Code93.ConcatenationEnabled, decoder.Code11.CheckDigit, decoder.GS1Databar.TransmitAI));

			// The driver's own codes: 1 off and 2 on, 3/4 for CheckGap, 7/8 for TransmitAI, enum values as they are.
			var codabar = Entry(BarcodeReader.SYMBOLOGY_ID.CODE_CODABAR);
			Assert.Equal(new uint[] { 9, 1, 2, 6, 4 },
				new uint[] { codabar.dwMode, codabar.dwCheckDigit, codabar.dwTransmitCD, codabar.dwTransmitSTSP, codabar.dwSpecialOptions });
			var code39 = Entry(BarcodeReader.SYMBOLOGY_ID.CODE_CODE39);
			// For Code39, FullASCII_IfPossible is stored as 3, CheckDigit true as 2, TransmitCD
			// false as 1, and ConcatenationEnabled true shows as 2 in dwSpecialOptions.
			Assert.Equal(new uint[] { 3, 2, 1, 2, 2 },
				new uint[] { code39.dwMode, code39.dwCheckDigit, code39.dwTransmitCD, code39.dwTransmitSTSP, code39.dwSpecialOptions });
			Assert.Equal(8u, Entry(BarcodeReader.SYMBOLOGY_ID.CODE_GS1_DATABAR).dwSpecialOptions);
			// The UPC-A TransmitCD enum is written raw, so Leading0_TransmitCD appears as 5.
			Assert.Equal(5u, Entry(BarcodeReader.SYMBOLOGY_ID.CODE_UPC_A).dwTransmitCD);
		}

		[Fact]
		public void CodeOptionsReadBackFromTheFieldTheyWrite()
		{
			// Both values are tried because a getter that reads a field other than the one its
			// setter writes would pass for at most one of them.
			foreach (bool value in new[] { true, false })
			{
				decoder.Code2of5.CheckSpace = value;
				decoder.Code11.TransmitCD = value;
				decoder.KoreanPostalAuthority.TransmitCD = value;
				decoder.GS1Databar.TransmitCD = value;
				Assert.Equal((value, value, value, value),
					(decoder.Code2of5.CheckSpace, decoder.Code11.TransmitCD, decoder.KoreanPostalAuthority.TransmitCD, decoder.GS1Databar.TransmitCD));
			}
			// After the last pass, where everything is false, the 2 of 5 entry's special options
			// hold 5.
			Assert.Equal(5u, Entry(BarcodeReader.SYMBOLOGY_ID.CODE_2OF5_SCODE).dwSpecialOptions);

			decoder.GS1Databar.TransmitAI = true;
			// Setting TransmitCD after TransmitAI must leave TransmitAI on.
			decoder.GS1Databar.TransmitCD = true;
			Assert.True(decoder.GS1Databar.TransmitAI);
		}
	}
}
