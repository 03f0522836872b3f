using System;
using System.IO;
using Microsoft.Win32;
using SelvaTec.Mobile.DontForget.Core;
using Xunit;

public class ConfigurationTests
{
	static ConfigurationTests()
	{
		string home = Path.Combine(Path.GetTempPath(), "dontforget-tests-" + System.Diagnostics.Process.GetCurrentProcess().Id);
		Directory.CreateDirectory(home);
		Environment.SetEnvironmentVariable("HOME", home);
		Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", home);
	}

	[Fact]
	public void SavedSettingsAreReadBack()
	{
		Configuration admin = new Configuration();
		admin.RepeatTime = 7;
		admin.RebootDays = "1000001";
		admin.Save();
		Configuration main = new Configuration();
		main.Read();
		Assert.True(main.Configured);
		Assert.Equal(7, main.RepeatTime);
		Assert.Equal("1000001", main.RebootDays);
	}
}
