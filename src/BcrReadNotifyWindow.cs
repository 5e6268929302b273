using Microsoft.WindowsCE.Forms;

namespace Mivanix.H22.Bcrctl
{
  ///<summary>
  /// The message window which will receieve the Scan event message from the driver.
  ///</summary>
  sealed internal class BcrReadNotifyWindow : MessageWindow
  {
    internal const int WM_BCR_SCAN_NOTIFY = 0x87E0;	// bcrctl.h value

    private BarcodeDecoder.BcrReadNotifyCallback _notifyCallback;

    ///<summary>
    /// Constructor
    ///</summary>
    /// <param name="notifyCallback">A BcrReadNotifyCallback delegate to process a receieved Scan event</param>
    internal BcrReadNotifyWindow(BarcodeDecoder.BcrReadNotifyCallback notifyCallback)
    {
      _notifyCallback = notifyCallback;
    }


    /// <summary>
    /// Every message, including scan notifications, still goes to the base handler after the
    /// callback returns.
    /// </summary>
    protected override void WndProc(ref Message m)
    {
      if (m.Msg == WM_BCR_SCAN_NOTIFY)
      {
        // The callback runs on this window's thread and must not be null, or the first scan
        // message throws.
        _notifyCallback();
      }
      base.WndProc (ref m);
    }
  }
}
