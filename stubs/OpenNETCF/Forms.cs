// Stand-in for OpenNETCF.Windows.Forms: the phone's tray icon, speaker beep and keypad print what
// they do; the screen's working area and SendKeys are those of desktop Windows Forms.
namespace OpenNETCF.Windows.Forms
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	public class NotifyIcon
	{
		private bool visible;

		public IntPtr IconHandle;

		public bool Visible
		{
			get { return visible; }
			set
			{
				if (value != visible)
					Console.WriteLine(value ? "tray icon " + IconHandle + " shown" : "tray icon hidden");
				visible = value;
			}
		}
	}

	public class SystemInformationEx
	{
		// The phone's working area: its 240x320 screen below the 26-pixel title bar.
		public static Rectangle WorkingArea { get { return new Rectangle(0, 26, 240, 294); } }
	}

	public class SystemSound
	{
		private string name;

		internal SystemSound(string name) { this.name = name; }

		public void Play()
		{
			Console.WriteLine("speaker beeps " + name);
		}
	}

	public class SystemSounds
	{
		public static SystemSound Question { get { return new SystemSound("Question"); } }
	}

	public class SendKeys
	{
		public static void Send(string keys)
		{
			Console.WriteLine("keypad sends " + keys);
			System.Windows.Forms.SendKeys.Send(keys);
		}
	}
}
