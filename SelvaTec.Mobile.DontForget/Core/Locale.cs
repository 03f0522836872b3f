namespace SelvaTec.Mobile.DontForget.Core
{
	using System;
	using System.Collections;
	using System.IO;

	/// <summary>
	/// The texts of the chosen language, from Lang\&lt;language&gt;.txt beside the program
	/// (one key=text a line).
	/// </summary>
	public class Locale
	{
		private Hashtable strings = new Hashtable();
		private string language = "";

		public static string LangFolder
		{
			get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lang"); }
		}

		public string Language
		{
			get { return language; }
			set { InitUserLocale(value); }
		}

		/// <summary>Loads the language's file; false when it is not there.</summary>
		public bool InitUserLocale(string lang)
		{
			string path = Path.Combine(LangFolder, lang + ".txt");
			if (!File.Exists(path))
				return false;
			strings.Clear();
			foreach (string line in File.ReadAllLines(path))
			{
				int i = line.IndexOf('=');
				if (i > 0)
					strings[line.Substring(0, i).Trim()] = line.Substring(i + 1).Replace("\\n", "\n");
			}
			language = lang;
			return true;
		}

		public string GetString(string key)
		{
			return strings.Contains(key) ? (string)strings[key] : key;
		}
	}
}
