/*
 * Turns the '0' key into a switch for arrow-key hotkeys on a Windows CE message window. A short
 * press is passed on by re-sending '0' after a 100 ms timer. Holding the key for five key-down
 * repeats registers or unregisters the left and right arrow hotkeys and tells the owning form to
 * change its tray icon. Arrow hotkeys are reported through the LeftKeyPress and RightKeyPress
 * delegates. DFMenuItem is a menu item that carries a language file name parsed from its text.
 */
namespace SelvaTec.Mobile.DontForget.Admin
{
	using System;
	using System.Runtime.InteropServices;
	using Microsoft.WindowsCE.Forms;
	using System.Windows.Forms;
	using SelvaTec.Mobile.DontForget.Core;

	public class MessageWin : MessageWindow
	{
		public EventHandler LeftKeyPress;
		public EventHandler RightKeyPress;
		private Timer timer;
		private int count;
		private const int keyDownLimit = 5;
		private const int switchKeyID = 48;
		private const int leftKeyID = 37;
		private const int rightKeyID = 39;
		private const int VK_LWIN = 91;
		private const int WM_HOTKEY = 786;//0x0312
		private string charToSend;
		private bool registered;
		private MainForm parent;

		[DllImport("coredll.dll")]
		public static extern bool RegisterHotKey(IntPtr hWnd, int id, int Modifiers, int key);
		[DllImport("coredll.dll")]
		public static extern bool UnregisterHotKey(IntPtr hWnd, int id);

		public MessageWin(MainForm parent)
			: base()
		{
			// Key code 48 is the '0' virtual key; modifier 0x1000 also reports the key-up, which
			// WndProc reads from lParam.
			RegisterHotKey(this.Hwnd, switchKeyID, 0x1000, switchKeyID);
			this.registered = false;
			this.parent = parent;
			this.timer = new Timer();
			this.timer.Interval = 100;
			this.timer.Enabled = false;
			this.timer.Tick += new EventHandler(this.timer_Tick);
			this.count = 0;
		}

		~MessageWin()
		{
			if (this.registered)
			{
				UnregisterHotKey(this.Hwnd, leftKeyID);
				UnregisterHotKey(this.Hwnd, rightKeyID);
			}
			UnregisterHotKey(this.Hwnd, switchKeyID);
		}

		private void timer_Tick(object sender, System.EventArgs e)
		{
			this.timer.Enabled = false;
			OpenNETCF.Windows.Forms.SendKeys.Send(charToSend);
			Application.DoEvents();
			// The '0' hotkey was released before the timer started so the re-sent key reaches the
			// focused window rather than this one; it is taken back only after DoEvents has let
			// that key through.
			RegisterHotKey(this.Hwnd, switchKeyID, 0x1000, switchKeyID);
			count = 0;
		}

		protected override void WndProc(ref Microsoft.WindowsCE.Forms.Message m)
		{
			if (m.Msg == WM_HOTKEY && (int)m.WParam == leftKeyID)
			{
				if (this.LeftKeyPress != null)
				{
					this.LeftKeyPress(this, null);
					return;
				}
			}
			else if (m.Msg == WM_HOTKEY && (int)m.WParam == rightKeyID)
			{
				if (this.RightKeyPress != null)
				{
					this.RightKeyPress(this, null);
					return;
				}
			}
			else if (m.Msg == WM_HOTKEY && (int)m.WParam == switchKeyID)
			{
				// A tap gives count 1, then a key-up below the limit, so '0' is re-sent. Holding
				// the key repeats key-downs until count reaches 5 and the arrow hotkeys toggle;
				// the final key-up then only resets count.
				int keyUp = (int)m.LParam & 0x1000;
				if (keyUp == 0)
					count++;
				if (keyUp == 0 && count == keyDownLimit)
				{
					if (registered)
					{
						UnregisterHotKey(this.Hwnd, leftKeyID);
						UnregisterHotKey(this.Hwnd, rightKeyID);
						this.registered = false;
						this.parent.SetTrayIcon(0);
					}
					else
					{
						RegisterHotKey(this.Hwnd, leftKeyID, 0x0, leftKeyID);
						RegisterHotKey(this.Hwnd, rightKeyID, 0x0, rightKeyID);
						this.registered = true;
						this.parent.SetTrayIcon(1);
					}
				}
				if (keyUp > 0 && count < keyDownLimit)
				{
					UnregisterHotKey(this.Hwnd, switchKeyID);
					charToSend = "0";
					this.timer.Enabled = true;
				}
				if (keyUp > 0 && count >= keyDownLimit)
				{
					count = 0;
					return;
				}
			}
			else
				base.WndProc(ref m);
		}
	}

	public class DFMenuItem : MenuItem
	{
		private string langFile;

		public string LangFile
		{
			get {return langFile;}
			set {langFile = value;}
		}

		public DFMenuItem(): base()
		{
			this.langFile = "";
		}

		public DFMenuItem(string textAndFile)
		{
			langFile = "";
			int i = textAndFile.IndexOf('@', 0);
			if (i > -1)
			{
				string s = textAndFile.Substring(0, i);
				if (s != null && s.Length > 0)
				{
					this.Text = s.Trim();
					s = textAndFile.Substring(i + 1);
					if (s != null && s.Length > 0)
						this.langFile = s;
				}
			}
		}
	}
}
