// Reads barcodes as a handheld program does: powers the reader on, picks the readable codes,
// presses the trigger until a read comes back with no data, then takes a snapshot.
using System;
using System.IO;
using System.Text;
using Mivanix.H22.Bcrctl;

string folder = args.Length > 0 ? args[0] : "snaps";
BarcodeReader reader = new BarcodeReader();
BarcodeDecoder decoder = new BarcodeDecoder();
reader.PowerOn = true;
decoder.ReadableCodes = (long)(BarcodeDecoder.CodeList.EAN | BarcodeDecoder.CodeList.Code39
	| BarcodeDecoder.CodeList.Code128 | BarcodeDecoder.CodeList.QRCode);

bool noData = false;
decoder.DataHandler += (sender, e) =>
{
	string data = Encoding.UTF8.GetString(e.BarcodeData, 0, (int)e.DataLength);
	Console.WriteLine($"{e.CodeType} {e.DataLength} \"{data}\" {e.ReadStatus}");
	noData = e.DataLength == 0;
};
while (!noData && reader.TriggerPress())
{
	reader.TriggerRelease();
}

Directory.CreateDirectory(folder);
bool written = new CaptureImage().TakeSnapShot(folder, "snapshot.pgm");
Console.WriteLine(written ? $"snapshot written to {Path.Combine(folder, "snapshot.pgm")}" : "snapshot failed");
