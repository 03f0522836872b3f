/*
 * Holds every setting as a public property with a default, and maps each one to a registry value
 * of the same name under KeyName. Read and Save walk the writable public properties by reflection,
 * so a new property with a setter is stored and loaded without further code. Bools are stored as 1
 * or 0. A few members write a single value at once instead: RebootState, WriteIndexes, MarkSetup
 * and LSUpdate. LSTest compares the stored License with a number derived from the machine and user
 * names, and checks the trial window from TrialStart.
 */
namespace SelvaTec.Mobile.DontForget.Core
{
	using System;
	using System.Globalization;
	using System.Reflection;
	using System.Windows.Forms;
	using Microsoft.Win32;
	using Microsoft.WindowsCE.Forms;

	/// <summary>
	/// The settings of DontForget, kept in the registry under HKEY_CURRENT_USER\Software\SelvaTec\DontForget.
	/// The Admin writes them all with Save; the main program reads them with Read.
	/// </summary>
	public class Configuration
	{
		public const string KeyName = @"Software\SelvaTec\DontForget";
		public const int TrialDays = 30;

		/// <summary>
		/// Save sets this to true and MarkSetup sets it to false.
		/// </summary>
		public bool Configured { get; set; }
		public string Language { get; set; }
		// What to remind of
		public bool RemindCall { get; set; }
		public bool RemindSMS { get; set; }
		public bool RemindMMS { get; set; }
		public bool RemindEmail { get; set; }
		public bool IgnoreOutlookEmails { get; set; }
		public bool RemindVoicemail { get; set; }
		public bool RemindReminder { get; set; }
		// How
		public int RepeatTime { get; set; }
		public bool LimitRepetitionRate { get; set; }
		public int RepetitionRate { get; set; }
		public string PathToSound { get; set; }
		public bool ManualVolume { get; set; }
		public int ManualVolumeValue { get; set; }
		public bool Vibration { get; set; }
		public bool ForceVibration { get; set; }
		public bool LEDAlert { get; set; }
		public bool DisableStdLedBlinking { get; set; }
		public int LedBlinkingRate { get; set; }
		public bool ShowWindow { get; set; }
		public bool UseTrayIcon { get; set; }
		/// <summary>
		/// LedIndex and VibrateIndex are not on the settings form; WriteIndexes sets them, and Save
		/// also rewrites whatever values they hold in memory.
		/// </summary>
		public int LedIndex { get; set; }
		public int VibrateIndex { get; set; }
		// Suspend
		public bool SuspendInFlightMode { get; set; }
		public bool SuspendInProfile { get; set; }
		public string SuspendProfile { get; set; }
		public bool TimeSuspend { get; set; }
		public string TSFrom { get; set; }
		public string TSTo { get; set; }
		public bool TSExecuteFrom { get; set; }
		public string TSExecutePathFrom { get; set; }
		public bool TSSwitch2Profile { get; set; }
		public string TSSwitchProfile { get; set; }
		public bool TSSwitchOff { get; set; }
		public bool TSSwitch2FlightMode { get; set; }
		public bool TSExecuteTo { get; set; }
		public string TSExecutePathTo { get; set; }
		public bool TSSwitch2ProfileBack { get; set; }
		public string TSSwitchProfileBack { get; set; }
		public bool TSSwitchFlightModeOff { get; set; }
		// Auto reboot
		public bool AutoReboot { get; set; }
		public string RebootTime { get; set; }
		public string RebootDays { get; set; }
		public bool UsePin { get; set; }
		public string Pin { get; set; }

		private int rebootState;

		/// <summary>
		/// Read overwrites only values found in the registry, so these defaults remain for any
		/// setting that was never stored.
		/// </summary>
		public Configuration()
		{
			Language = "EN";
			RemindCall = RemindSMS = RemindMMS = RemindEmail = RemindVoicemail = RemindReminder = true;
			RepeatTime = 5;
			RepetitionRate = 3;
			PathToSound = "";
			ManualVolumeValue = 3;
			Vibration = LEDAlert = ShowWindow = UseTrayIcon = true;
			LedBlinkingRate = 1;
			VibrateIndex = 1;
			SuspendProfile = TSSwitchProfile = TSSwitchProfileBack = "";
			TSExecutePathFrom = TSExecutePathTo = "";
			TSFrom = "22:00";
			TSTo = "07:00";
			RebootTime = "03:00";
			RebootDays = "0000000";
			Pin = "";
		}

		/// <summary>Set before the phone reboots, so it is stored at once.</summary>
		public int RebootState
		{
			get { return rebootState; }
			set
			{
				rebootState = value;
				// Read sets this property through reflection as well, so loading it also writes
				// the same value back.
				Store("RebootState", value);
			}
		}

		/// <summary>
		/// These read-only views have no setter, so Read and Save skip them.
		/// </summary>
		public DateTime RebootTimeAsDT { get { return AsDT(RebootTime); } }
		public DateTime TSFromAsDT { get { return AsDT(TSFrom); } }
		public DateTime TSToAsDT { get { return AsDT(TSTo); } }

		private static DateTime AsDT(string hhmm)
		{
			// "22:00" parses to hour 22 and minute 0, giving 2001-01-01 22:00; only the time part
			// matters to callers. A malformed string throws FormatException.
			DateTime t = DateTime.ParseExact(hhmm, "HH:mm", CultureInfo.InvariantCulture);
			return new DateTime(2001, 1, 1, t.Hour, t.Minute, 0);
		}

		private static RegistryKey OpenKey()
		{
			// CreateSubKey opens the key, or creates it when it is missing.
			return Registry.CurrentUser.CreateSubKey(KeyName);
		}

		private static void Store(string name, object value)
		{
			// A bool becomes 1 or 0; any other value is passed to SetValue unchanged.
			using (RegistryKey key = OpenKey())
				key.SetValue(name, value is bool ? ((bool)value ? 1 : 0) : value);
		}

		/// <summary>Loads every setting; one not stored yet keeps its default.</summary>
		public void Read()
		{
			using (RegistryKey key = OpenKey())
			{
				foreach (PropertyInfo p in GetType().GetProperties())
				{
					object v = key.GetValue(p.Name);
					if (v == null || !p.CanWrite)
						continue;
					// Values are converted by property type; a non-numeric string stored for an
					// int or bool makes Convert.ToInt32 throw.
					if (p.PropertyType == typeof(bool))
						p.SetValue(this, Convert.ToInt32(v) != 0, null);
					else if (p.PropertyType == typeof(int))
						p.SetValue(this, Convert.ToInt32(v), null);
					else
						p.SetValue(this, Convert.ToString(v), null);
				}
			}
		}

		/// <summary>Writes every setting and marks the program configured; the trial starts at the first save.</summary>
		public void Save()
		{
			// Set before the loop so that Configured is stored as 1.
			Configured = true;
			using (RegistryKey key = OpenKey())
			{
				// TrialStart is written only when absent, so later saves keep the first date.
				if (key.GetValue("TrialStart") == null)
					key.SetValue("TrialStart", DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
			}
			// Each Store call opens the key separately.
			foreach (PropertyInfo p in GetType().GetProperties())
				if (p.CanWrite)
					Store(p.Name, p.GetValue(this, null));
		}

		public void WriteIndexes(int led, int vibrate)
		{
			LedIndex = led;
			VibrateIndex = vibrate;
			Store("LedIndex", led);
			Store("VibrateIndex", vibrate);
		}

		/// <summary>The Admin must be run again before the next start.</summary>
		public void MarkSetup()
		{
			Configured = false;
			Store("Configured", false);
		}

		public void SetNumInputMode(TextBox textBox)
		{
			InputModeEditor.SetInputMode(textBox, InputMode.Numeric);
		}

		public void LSUpdate(string number)
		{
			// The number is trimmed before it is stored.
			Store("License", number.Trim());
		}

		/// <summary>"o": the licence number fits this phone; "~": it does not and the trial is over; "t": the trial runs.</summary>
		public string LSTest()
		{
			using (RegistryKey key = OpenKey())
			{
				// PhoneNumber always contains ".", so a missing License (read as "") never
				// matches.
				if (Convert.ToString(key.GetValue("License", "")) == PhoneNumber())
					return "o";
				object start = key.GetValue("TrialStart");
				// With TrialStart 31 days ago, start plus 30 days is one day in the past, so the
				// result is "~"; at 29 days it is still "t".
				if (start != null && DateTime.ParseExact((string)start, "yyyy-MM-dd", CultureInfo.InvariantCulture).AddDays(TrialDays) < DateTime.Now)
					return "~";
			}
			// A missing TrialStart also counts as a running trial.
			return "t";
		}

		public string e1hx086Uq9LI()
		{
			return LSTest();
		}

		/// <summary>The licence number that belongs to this phone, worked out from its identity.</summary>
		private static string PhoneNumber()
		{
			string id = OpenNETCF.EnvironmentEx.MachineName + OpenNETCF.EnvironmentEx.UserName;
			// Mixes each character of MachineName+UserName into h with XOR and a multiply,
			// wrapping in the default unchecked context.
			uint h = 2166136261;
			foreach (char c in id)
				h = (h ^ c) * 16777619;
			// For h = 1234567890 the result is 67890 and 12345 % 1000 = 345, so "67890.345"; parts
			// are not zero-padded.
			return (h % 100000).ToString() + "." + (h / 100000 % 1000).ToString();
		}
	}
}
