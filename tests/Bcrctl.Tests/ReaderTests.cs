/*
 * Tests that BarcodeReader keeps the driver's settings-block layout, that single settings read
 * back and show up in the block both as a struct and as raw bytes, and that writing the block back
 * changes what the getters return. It also covers SetDefault, power gating of the trigger and of
 * snapshots, and the version strings. The StandInTests base gives every test a freshly reset,
 * powered reader, plus helpers that write the labels the reader consumes and collect decoder
 * events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Mivanix.H22.Bcrctl;
using Xunit;

// The stand-in reader is one per process, so no two tests may use it at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Bcrctl.Tests
{
	// Each test starts from the stand-in's start-up settings, with the power on.
	public abstract class StandInTests
	{
		/// <summary>
		/// xUnit builds a new class instance for each test, so this field and the constructor below
		/// run before every test.
		/// </summary>
		protected readonly BarcodeReader reader = new BarcodeReader();

		protected StandInTests()
		{
			reader.SetDefault();
			// Power is switched on after SetDefault, so every test begins powered on whatever
			// power state the defaults carry.
			reader.PowerOn = true;
		}

		// The stand-in reads its labels from bcrctl-labels.txt in the current folder.
		protected static void WriteLabels(params string[] labels)
		{
			// WriteAllLines replaces the whole file, so labels left over from an earlier test are
			// never read.
			File.WriteAllLines("bcrctl-labels.txt", labels);
		}

		protected static List<BarcodeDecoder.ScanEventArgs> Collect(BarcodeDecoder decoder)
		{
			List<BarcodeDecoder.ScanEventArgs> scans = new List<BarcodeDecoder.ScanEventArgs>();
			// Events are appended in the order they are raised, which is why tests read the latest
			// one as [^1].
			decoder.DataHandler += (sender, e) => scans.Add(e);
			return scans;
		}

		protected static string Data(BarcodeDecoder.ScanEventArgs e)
		{
			// Only the first DataLength bytes are decoded, so a zero-length scan gives an empty
			// string.
			return Encoding.UTF8.GetString(e.BarcodeData, 0, (int)e.DataLength);
		}
	}

	public class ReaderTests : StandInTests
	{

		[Fact]
		public void SettingsBlockKeepsTheDriversOffsetsAndLoads()
		{
			Type t = typeof(BarcodeReader.BCR_SETTINGS);
			// The offsets give the widths: the beep file takes 520 bytes from 20 to 540, the read
			// options 24 bytes (six uints), the readable codes 16, the code options 560, and the
			// commands the last 512 bytes up to 1660.
			Assert.Equal(1660, Marshal.SizeOf(t));
			var offsets = new (string, int)[] {
				("dwPowerStatus", 0), ("dwTriggerKeyState", 4), ("dwTriggerKey", 8), ("dwOutputMode", 12),
				("dwBuzzerVolume", 16), ("szBeepFile", 20), ("dwVibratorState", 540), ("dwSuffixChar", 544),
				("ReadOptions", 548), ("ReadableCode", 572), ("CodeOptions", 588), ("szAdditonalCommands", 1148) };
			foreach (var (field, offset) in offsets)
				Assert.Equal(offset, (int)Marshal.OffsetOf(t, field));
			Assert.NotNull(new BarcodeDecoder().GS1Databar);
		}

		[Fact]
		public void PowerOffStopsTheTrigger()
		{
			BarcodeDecoder decoder = new BarcodeDecoder();
			var scans = Collect(decoder);
			WriteLabels("13 POWER");
			reader.PowerOn = false;
			Assert.False(reader.PowerOn);
			// A refused press uses up nothing: the label written before power-off is the one read
			// after power-on.
			Assert.False(reader.TriggerPress());
			Assert.Empty(scans);
			reader.PowerOn = true;
			Assert.True(reader.PowerOn);
			Assert.True(reader.TriggerPress());
			Assert.Equal("POWER", Data(Assert.Single(scans)));
		}

		[Fact]
		public void TriggerKeysReadBack()
		{
			reader.TriggerKeyEnabled = false;
			Assert.False(reader.TriggerKeyEnabled);
			reader.TriggerKeyEnabled = true;
			Assert.True(reader.TriggerKeyEnabled);
			BarcodeReader.TriggerKey keys = BarcodeReader.TriggerKey.TRIGGER_SIDE_LEFT | BarcodeReader.TriggerKey.TRIGGER_TOP_RIGHT;
			reader.TriggerKeySetting = keys;
			Assert.Equal(keys, reader.TriggerKeySetting);
		}

		[Fact]
		public void BuzzerVolumeAndBeepFileKeepEachOther()
		{
			reader.BuzzerVolume = BarcodeReader.Volume.HIGH;
			Assert.Equal(BarcodeReader.Volume.HIGH, reader.BuzzerVolume);
			// The beep file and the volume are kept separately, so setting one must not overwrite
			// the other.
			Assert.True(reader.SetBeepFile(@"\Windows\ok.wav"));
			Assert.Equal(BarcodeReader.Volume.HIGH, reader.BuzzerVolume);
			reader.BuzzerVolume = BarcodeReader.Volume.LOW;
			StringBuilder file = new StringBuilder(260);
			Assert.True(reader.GetBeepFile(file, 260));
			Assert.Equal(@"\Windows\ok.wav", file.ToString());
		}

		[Fact]
		public void SingleSettingsReadBack()
		{
			reader.VibratorState = 300;
			reader.OutputMode = BarcodeReader.DataOutput.KEYCODE;
			Assert.Equal(300, reader.VibratorState);
			Assert.Equal(BarcodeReader.DataOutput.KEYCODE, reader.OutputMode);
			Assert.Equal(BarcodeReader.BCRModuleType.CMOS, reader.ModuleType);
		}

		[Fact]
		public void SuffixIsOneSettingForReaderAndDecoder()
		{
			BarcodeDecoder decoder = new BarcodeDecoder();
			// Reader.Suffix (int) and decoder.SuffixChar (uint) are one setting: a write through
			// either side is seen by the other.
			reader.Suffix = 0x09;
			Assert.Equal(0x09u, decoder.SuffixChar);
			decoder.SuffixChar = 0x0A;
			Assert.Equal(0x0A, reader.Suffix);
		}

		[Fact]
		public void SettingsBlockShowsTheSingleSettings()
		{
			BarcodeDecoder decoder = new BarcodeDecoder();
			reader.BuzzerVolume = BarcodeReader.Volume.HIGH;
			reader.SetBeepFile(@"\Windows\block.wav");
			decoder.ReadableCodes = (long)BarcodeDecoder.CodeList.QRCode;
			decoder.Code39.CheckDigit = true;
			BarcodeReader.BCR_SETTINGS block = reader.BCRSettings2;
			Assert.Equal((uint)BarcodeReader.Volume.HIGH, block.dwBuzzerVolume);
			Assert.Equal(@"\Windows\block.wav", block.szBeepFile);
			Assert.Equal(BarcodeDecoder.CodeList.QRCode, block.ReadableCode.ReadableCodes);
			Assert.Equal(2u, block.CodeOptions[(int)BarcodeReader.SYMBOLOGY_ID.CODE_CODE39].dwCheckDigit);
			byte[] bytes = reader.BCRSettings;
			Assert.Equal(1660, bytes.Length);
			// Byte 16 is the start of dwBuzzerVolume and byte 20 the start of szBeepFile, so their
			// first bytes carry HIGH and the leading backslash.
			Assert.Equal((byte)BarcodeReader.Volume.HIGH, bytes[16]);
			Assert.Equal((byte)'\\', bytes[20]);
		}

		[Fact]
		public void SettingsBlockSetAsBytesOrStructIsWhatTheGettersReturn()
		{
			BarcodeDecoder decoder = new BarcodeDecoder();
			byte[] bytes = reader.BCRSettings;
			bytes[16] = (byte)BarcodeReader.Volume.LOW;
			bytes[540] = 77;
			// The edits take effect only once the whole array is assigned back; byte 540 is
			// dwVibratorState, so it then reads back as 77.
			reader.BCRSettings = bytes;
			Assert.Equal(BarcodeReader.Volume.LOW, reader.BuzzerVolume);
			Assert.Equal(77, reader.VibratorState);

			BarcodeReader.BCR_SETTINGS block = reader.BCRSettings2;
			block.dwOutputMode = (uint)BarcodeReader.DataOutput.CLIPBOARD;
			block.szAdditonalCommands = "CMD1";
			block.CodeOptions[(int)BarcodeReader.SYMBOLOGY_ID.CODE_TELEPEN].dwMode = (uint)BarcodeDecoder.Telepen_Mode.ASCII;
			// The block is written back as a whole: the command string then comes out through
			// GetCommand, and the Telepen entry through decoder.Telepen.Mode.
			reader.BCRSettings2 = block;
			Assert.Equal(BarcodeReader.DataOutput.CLIPBOARD, reader.OutputMode);
			StringBuilder command = new StringBuilder(256);
			Assert.True(decoder.GetCommand(command, 256));
			Assert.Equal("CMD1", command.ToString());
			Assert.Equal(BarcodeDecoder.Telepen_Mode.ASCII, decoder.Telepen.Mode);
		}

		[Fact]
		public void SetDefaultPutsTheStartUpSettingsBack()
		{
			byte[] startUp = reader.BCRSettings;
			reader.BuzzerVolume = BarcodeReader.Volume.MUTE;
			// A throwaway decoder changes the same block that the reader snapshot covers, so
			// decoder settings are part of what SetDefault must restore.
			new BarcodeDecoder().ReadMode = BarcodeDecoder.BCRReadMode.MULTIPLE;
			Assert.NotEqual(startUp, reader.BCRSettings);
			Assert.True(reader.SetDefault());
			// The startUp snapshot was taken with the power on, so power is switched on again
			// before the blocks are compared.
			reader.PowerOn = true;
			Assert.Equal(startUp, reader.BCRSettings);
		}

		[Fact]
		public void ShortSettingsBytesThrowBeforeReachingTheDriver()
		{
			reader.BuzzerVolume = BarcodeReader.Volume.LOW;
			byte[] bytes = reader.BCRSettings;
			bytes[16] = (byte)BarcodeReader.Volume.HIGH;
			// A 1000-byte array is shorter than the 1660-byte block, so the setter throws and the
			// HIGH byte never lands, leaving the volume at LOW.
			Assert.ThrowsAny<ArgumentException>(() => reader.BCRSettings = bytes[..1000]);
			Assert.Equal(BarcodeReader.Volume.LOW, reader.BuzzerVolume);
		}

		[Fact]
		public void VersionsFillTheCallersBuffer()
		{
			StringBuilder driver = new StringBuilder(64), firmware = new StringBuilder(64), library = new StringBuilder(64);
			Assert.True(reader.GetDriverVersion(driver, 64));
			Assert.True(reader.GetFwVersion(firmware, 64));
			Assert.True(reader.GetLibraryVersion(library, 64));
			Assert.NotEmpty(driver.ToString());
			Assert.NotEmpty(firmware.ToString());
			Assert.NotEmpty(library.ToString());
		}

		[Fact]
		public void SnapShotWritesTheFileWithOrWithoutTrailingBackslash()
		{
			string folder = Directory.CreateTempSubdirectory().FullName;
			CaptureImage capture = new CaptureImage();
			Assert.True(capture.TakeSnapShot(folder, "a.pgm"));
			// Both forms of the folder, with and without the trailing backslash, put the file
			// directly in the same folder.
			Assert.True(capture.TakeSnapShot(folder + @"\", "b.pgm"));
			Assert.True(File.Exists(Path.Combine(folder, "a.pgm")));
			Assert.True(File.Exists(Path.Combine(folder, "b.pgm")));
			reader.PowerOn = false;
			// With the power off, TakeSnapShot returns false and writes no file.
			Assert.False(capture.TakeSnapShot(folder, "c.pgm"));
			Assert.False(File.Exists(Path.Combine(folder, "c.pgm")));
		}
	}
}
