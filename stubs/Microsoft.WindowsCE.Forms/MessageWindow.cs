// Stand-in for the .NET Compact Framework's Microsoft.WindowsCE.Forms assembly (Windows CE only):
// just Message and MessageWindow as the library uses them. Each MessageWindow registers itself with
// the coredll.dll stand-in (stubs/coredll), which hands it every message sent to its handle or
// broadcast, and this class passes each one on to WndProc.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Microsoft.WindowsCE.Forms
{
	public struct Message
	{
		public int Msg;
	}

	public class MessageWindow
	{
		private delegate IntPtr WndProcCallback(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

		// The windows are never destroyed, so their callbacks stay alive for the whole process.
		private static readonly List<WndProcCallback> callbacks = new List<WndProcCallback>();

		[DllImport("coredll.dll")]
		private static extern IntPtr CreateMessageWindow(WndProcCallback wndProc);

		public MessageWindow()
		{
			WndProcCallback callback = (hWnd, msg, wParam, lParam) =>
			{
				Message m = new Message();
				m.Msg = (int)msg;
				WndProc(ref m);
				return IntPtr.Zero;
			};
			lock (callbacks)
			{
				callbacks.Add(callback);
			}
			CreateMessageWindow(callback);
		}

		protected virtual void WndProc(ref Message m)
		{
		}
	}
}
