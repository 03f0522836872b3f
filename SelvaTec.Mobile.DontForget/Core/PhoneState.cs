namespace SelvaTec.Mobile.DontForget.Core
{
	using System;
	using System.Collections;
	using System.IO;
	using System.Runtime.InteropServices;
	using Microsoft.Win32;

	/// <summary>
	/// What the phone publishes of its state in the registry (HKEY_CURRENT_USER): the counts of what
	/// is waiting, the calls, the radio and the profiles. Also the program's log.
	/// </summary>
	public class PhoneState
	{
		private const string PhoneKey = @"System\State\Phone";
		private const string MessagesKey = @"System\State\Messages\";
		private const string ProfilesKey = @"ControlPanel\Profiles";
		private const int RadioOff = 0x10;
		private const int POWER_NAME = 1;

		[DllImport("coredll.dll")]
		private static extern int SetDevicePower(string device, int flags, int state);

		private Hashtable rawNames = new Hashtable();

		public int MissedCall;
		public int UnreadSMS;
		public int UnreadMMS;
		public int UnreadEmail;
		public int UnreadOutlookEmail;
		public int UnreadVoicemail;
		public int MissedReminder;
		public bool Vibrate;
		public int VolumeLevel;

		public PhoneState() : this(null)
		{
		}

		public PhoneState(Configuration config)
		{
			Read();
		}

		private static int ReadInt(string keyName, string value)
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyName))
				return key == null ? 0 : Convert.ToInt32(key.GetValue(value, 0));
		}

		public void Read()
		{
			MissedCall = ReadInt(PhoneKey, "Missed Call Count");
			UnreadSMS = ReadInt(MessagesKey + @"sms\Unread", "Count");
			UnreadMMS = ReadInt(MessagesKey + @"mms\Unread", "Count");
			UnreadOutlookEmail = ReadInt(MessagesKey + @"Sync\Unread", "Count");
			UnreadEmail = ReadInt(MessagesKey + @"OtherEmail\Unread", "Count") + UnreadOutlookEmail;
			UnreadVoicemail = ReadInt(MessagesKey + @"vmail\Total\Unread", "Count");
			MissedReminder = ReadInt(@"System\State\Reminders", "Missed Count");
			string profile = ProfilesKey + "\\" + ActiveRawName();
			VolumeLevel = ReadInt(profile, "Volume");
			Vibrate = ReadInt(profile, "Vibrate") != 0;
		}

		public bool IsFlightMode()
		{
			return (ReadInt(PhoneKey, "Status") & RadioOff) != 0;
		}

		public bool IsActiveCall()
		{
			return ReadInt(PhoneKey, "Active Call Count") > 0;
		}

		private static string ActiveRawName()
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ProfilesKey))
				return key == null ? "" : Convert.ToString(key.GetValue("ActiveProfile", ""));
		}

		/// <summary>The display names of the profiles.</summary>
		public string[] GetProfiles(bool reload)
		{
			if (reload)
			{
				rawNames.Clear();
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ProfilesKey))
				{
					foreach (string raw in key.GetSubKeyNames())
					{
						using (RegistryKey p = key.OpenSubKey(raw))
							rawNames[Convert.ToString(p.GetValue("Name", raw))] = raw;
					}
				}
			}
			string[] names = new string[rawNames.Count];
			rawNames.Keys.CopyTo(names, 0);
			Array.Sort(names);
			return names;
		}

		/// <summary>The display name of the active profile.</summary>
		public string GetActiveProfile()
		{
			string raw = ActiveRawName();
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ProfilesKey + "\\" + raw))
				return key == null ? raw : Convert.ToString(key.GetValue("Name", raw));
		}

		public string GetProfileRawName(string name)
		{
			if (rawNames.Count == 0)
				GetProfiles(true);
			return rawNames.Contains(name) ? (string)rawNames[name] : name;
		}

		public void LogEntry(string s)
		{
			string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DontForget.log");
			using (StreamWriter w = File.AppendText(path))
				w.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + s);
		}

		public int NoOfLeds()
		{
			return new OpenNETCF.WindowsCE.Forms.Led().Count;
		}

		public void SwitchDisplayOn()
		{
			SetDevicePower("BKL1:", POWER_NAME, 0);
		}

		public void SwitchDisplayOff()
		{
			SetDevicePower("BKL1:", POWER_NAME, 4);
		}
	}
}
