namespace SelvaTec.Mobile.DontForget.Core
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// The alert: a sound at a volume through the speaker, the vibrator and the LED (both are
	/// notification LEDs of the phone, at the indexes the configuration holds).
	/// </summary>
	public class Player
	{
		private const int SND_ASYNC = 0x0001;
		private const int SND_FILENAME = 0x00020000;
		private const int LED_OFF = 0;
		private const int LED_ON = 1;
		private const int LED_BLINK = 2;

		[DllImport("coredll.dll")]
		private static extern bool NLedSetDevice(short nID, ref MainForm.NLED_SETTINGS_INFO pOutput);

		[DllImport("coredll.dll")]
		private static extern int waveOutSetVolume(IntPtr hwo, uint dwVolume);

		[DllImport("coredll.dll", CharSet = CharSet.Unicode)]
		private static extern bool PlaySound(string pszSound, IntPtr hmod, int fdwSound);

		private static int ledIndex = 0;
		private static int vibrateIndex = 1;

		public string Sound = "";
		public long Volume = 0xFFFFFFFF;

		public Player(Configuration config)
		{
			ledIndex = config.LedIndex;
			vibrateIndex = config.VibrateIndex;
		}

		public Player(string sound, long volume, Configuration config) : this(config)
		{
			Sound = sound;
			Volume = volume;
		}

		public void PlaySoundAndVibrate(bool vibrate)
		{
			if (vibrate)
				VibrateStart();
			waveOutSetVolume(IntPtr.Zero, (uint)Volume);
			PlaySound(Sound, IntPtr.Zero, SND_FILENAME | SND_ASYNC);
		}

		private static void SetLed(int index, int state)
		{
			MainForm.NLED_SETTINGS_INFO lsi = new MainForm.NLED_SETTINGS_INFO();
			lsi.LedNum = index;
			lsi.OffOnBlink = state;
			NLedSetDevice(2, ref lsi);
		}

		public static void StartLED()
		{
			SetLed(ledIndex, LED_BLINK);
		}

		public static void StopLED()
		{
			SetLed(ledIndex, LED_OFF);
		}

		public static void VibrateStart()
		{
			SetLed(vibrateIndex, LED_ON);
		}

		public static void VibrateStop()
		{
			SetLed(vibrateIndex, LED_OFF);
		}
	}
}
