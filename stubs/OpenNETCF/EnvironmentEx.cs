// Stand-in for OpenNETCF.EnvironmentEx and OpenNETCF.Diagnostics.Process: the running machine's
// values and processes.
namespace OpenNETCF
{
	using System;

	public class EnvironmentEx
	{
		public static string PlatformName { get { return Environment.OSVersion.Platform.ToString(); } }
		public static string OemInfo { get { return Environment.OSVersion.VersionString; } }
		public static OperatingSystem OSVersion { get { return Environment.OSVersion; } }
		public static Version Version { get { return Environment.Version; } }
		public static string UserName { get { return Environment.UserName; } }
		public static string MachineName { get { return Environment.MachineName; } }
		public static long WorkingSet { get { return Environment.WorkingSet; } }
		public static int TickCount { get { return Environment.TickCount; } }
	}
}

namespace OpenNETCF.Diagnostics
{
	using System;
	using System.Diagnostics;

	public class Process
	{
		public ProcessStartInfo StartInfo = new ProcessStartInfo();

		public bool Start()
		{
			Console.WriteLine("run " + StartInfo.FileName + StartInfo.Arguments);
			return System.Diagnostics.Process.Start(StartInfo) != null;
		}
	}
}
