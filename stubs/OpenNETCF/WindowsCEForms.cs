// Stand-in for Microsoft.WindowsCE.Forms (a window for messages, the keypad's input mode) and
// OpenNETCF.WindowsCE.Forms.Led (the phone's notification LEDs: the LED, then the vibrator).
namespace Microsoft.WindowsCE.Forms
{
	using System;
	using System.Windows.Forms;

	public struct Message
	{
		public IntPtr HWnd;
		public int Msg;
		public IntPtr WParam;
		public IntPtr LParam;
		public IntPtr Result;

		public static Message Create(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
		{
			Message m = new Message();
			m.HWnd = hWnd;
			m.Msg = msg;
			m.WParam = wParam;
			m.LParam = lParam;
			return m;
		}
	}

	/// <summary>A hidden window whose messages reach WndProc.</summary>
	public class MessageWindow : IDisposable
	{
		private Receiver receiver;

		public MessageWindow()
		{
			receiver = new Receiver(this);
			CreateParams cp = new CreateParams();
			cp.Caption = "";
			receiver.CreateHandle(cp);
		}

		public IntPtr Hwnd { get { return receiver.Handle; } }

		protected virtual void WndProc(ref Message m) { }

		public void Dispose()
		{
			receiver.DestroyHandle();
		}

		private class Receiver : NativeWindow
		{
			private MessageWindow owner;

			public Receiver(MessageWindow owner) { this.owner = owner; }

			protected override void WndProc(ref System.Windows.Forms.Message m)
			{
				Message ce = Message.Create(m.HWnd, m.Msg, m.WParam, m.LParam);
				owner.WndProc(ref ce);
				m.Result = ce.Result;
				base.WndProc(ref m);
			}
		}
	}

	public enum InputMode { Numeric = 2 }

	public class InputModeEditor
	{
		public static void SetInputMode(Control control, InputMode mode)
		{
			Console.WriteLine("keypad " + mode.ToString().ToLower());
		}
	}
}

namespace OpenNETCF.WindowsCE.Forms
{
	public class Led
	{
		public int Count { get { return 2; } }
	}
}
