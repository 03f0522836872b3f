using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using SelvaTec.Mobile.DontForget;
using SelvaTec.Mobile.DontForget.Admin;
using SelvaTec.Mobile.DontForget.Core;
using Xunit;

public class ConfigurationTests
{
	[Fact]
	public void SavedSettingsAreReadBack()
	{
		Phone.Reset(c => { c.RepeatTime = 7; c.RebootDays = "1000001"; });
		Configuration main = new Configuration();
		main.Read();
		Assert.True(main.Configured);
		Assert.Equal(7, main.RepeatTime);
		Assert.Equal("1000001", main.RebootDays);
	}

	[Fact]
	public void TrialRunsThenEndsAndAWrongNumberIsRefused()
	{
		Configuration config = Phone.Reset(c => { });
		Assert.Equal("t", config.LSTest());
		Phone.Set(@"Software\SelvaTec\DontForget", "TrialStart", DateTime.Now.AddDays(-31).ToString("yyyy-MM-dd"));
		Assert.Equal("~", config.LSTest());
		Assert.Equal("~", config.e1hx086Uq9LI());

		RegisterDialog dlg = new RegisterDialog(new Locale(), config);
		Phone.Answer<RegisterDialog>("menuItemRegister", d => ((TextBox)Phone.Get(d, "textBoxLicense")).Text = "0");
		Assert.Equal(DialogResult.No, dlg.ShowDialog());
		Assert.Equal("~", config.LSTest());

		config.MarkSetup();
		config.Read();
		Assert.False(config.Configured);
		Assert.Equal("~", config.LSTest());
	}

	[Fact]
	public void TrialOverEndsTheMainProgramWithTheNotice()
	{
		Phone.Reset(c => { });
		Phone.Set(@"Software\SelvaTec\DontForget", "TrialStart", "2000-01-01");
		MainForm main = Phone.Start();
		Timer aTimer = (Timer)Phone.Get(main, "aTimer");
		Assert.True(aTimer.Enabled);
		Assert.Equal(7458, aTimer.Interval);
		Phone.Answer<ConfirmDialog>("menuItemOK");
		ArgumentException e = Assert.Throws<ArgumentException>(() => Phone.Fire(main, "ATimerTick"));
		Assert.StartsWith("~DF~", e.Message);
		Configuration config = new Configuration();
		config.Read();
		Assert.False(config.Configured);
		Phone.Quiet(main);
	}

	[Fact]
	public void MissingLanguageFallsBackToEnglish()
	{
		Locale lang = new Locale();
		Assert.False(lang.InitUserLocale("XX"));
		lang.Language = "EN";
		Assert.Equal("Close", lang.GetString("MNU_CLOSE"));
	}

	[Fact]
	public void AStartThatCannotReadTheSettingsShowsWhy()
	{
		Phone.Reset(c => { });
		Phone.Set(@"Software\SelvaTec\DontForget", "RepeatTime", "five");
		Form shown = null;
		Form[] before = new Form[Application.OpenForms.Count];
		((System.Collections.ICollection)Application.OpenForms).CopyTo(before, 0);
		Timer timer = new Timer();
		timer.Interval = 100;
		timer.Tick += delegate
		{
			foreach (Form f in Application.OpenForms)
			{
				if (Array.IndexOf(before, f) >= 0)
					continue;
				timer.Dispose();
				shown = f;
				f.Close();
				return;
			}
		};
		timer.Enabled = true;
		typeof(MainForm).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
		Assert.NotNull(shown);
	}
}
