using System;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using SelvaTec.Mobile.DontForget.Admin;
using SelvaTec.Mobile.DontForget.Core;
using Xunit;

public class AdminTests
{
	static SettingsForm Open()
	{
		SettingsForm form = new SettingsForm();
		Phone.Fire(form, "SettingsForm_Load");
		return form;
	}

	static T Control<T>(object form, string name)
	{
		return (T)Phone.Get(form, name);
	}

	static void Click(object form, string menuItem)
	{
		Control<MenuItem>(form, menuItem).PerformClick();
	}

	static Configuration Saved()
	{
		Configuration config = new Configuration();
		config.Read();
		return config;
	}

	[Fact]
	public void SaveWritesWhatTheFormHolds()
	{
		Phone.Reset();
		Phone.Set(@"ControlPanel\Profiles\silent", "Name", "Silent");
		SettingsForm form = Open();
		Control<CheckBox>(form, "checkBoxSMS").Checked = false;
		Control<NumericUpDown>(form, "numericRepeat").Value = 9;
		Control<ComboBox>(form, "comboBoxProfile").SelectedItem = "Silent";
		Control<TextBox>(form, "textBoxPin").Text = "1234";
		Click(form, "menuItemSave");
		Configuration config = Saved();
		Assert.True(config.Configured);
		Assert.False(config.RemindSMS);
		Assert.Equal(9, config.RepeatTime);
		Assert.Equal("Silent", config.SuspendProfile);
		Assert.Equal("1234", config.Pin);
		form.Dispose();
	}

	[Fact]
	public void DaysDialogKeepsTheDaysOnYesOnly()
	{
		Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
		Phone.Reset();
		SettingsForm form = Open();
		Phone.Answer<SelectDaysDialog>("menuItemOK", d => { Control<CheckBox>(d, "checkBox1").Checked = true; Control<CheckBox>(d, "checkBox7").Checked = true; });
		Click(form, "menuItemDays");
		Assert.Equal("Mon ,Sun", Control<Label>(form, "labelDays").Text);
		Phone.Answer<SelectDaysDialog>("menuItemCancel", d => Control<CheckBox>(d, "checkBox2").Checked = true);
		Click(form, "menuItemDays");
		Assert.Equal("Mon ,Sun", Control<Label>(form, "labelDays").Text);
		Click(form, "menuItemSave");
		Assert.Equal("1000001", Saved().RebootDays);
		form.Dispose();
	}

	[Fact]
	public void TestDialogStoresTheIndexesAndTellsOfAMissingSound()
	{
		Phone.Reset();
		SettingsForm form = Open();
		Control<TextBox>(form, "textBoxSound").Text = Path.Combine(Phone.Home, "none.wav");
		string message = null;
		Phone.Answer<TestDialog>("menuItemClose", d =>
		{
			Control<TextBox>(d, "textBoxLedIndex").Text = "3";
			Control<TextBox>(d, "textBoxVibrIndex").Text = "4";
			Click(d, "menuItemTest");
			message = Control<Label>(d, "labelMsg").Text;
		});
		Click(form, "menuItemTest");
		Assert.Equal("The sound file does not exist.", message);
		Configuration config = Saved();
		Assert.Equal(3, config.LedIndex);
		Assert.Equal(4, config.VibrateIndex);
		form.Dispose();
	}

	[Fact]
	public void LanguageMenuSwitchesTheTextsAndIsSaved()
	{
		Phone.Reset();
		string file = Path.Combine(Locale.LangFolder, "XX.txt");
		File.WriteAllText(file, "LANGNAME=Other\nMNU_SAVE=Keep\n");
		try
		{
			SettingsForm form = Open();
			MenuItem other = null;
			foreach (DFMenuItem item in Control<MenuItem>(form, "menuItemLanguage").MenuItems)
				if (item.Text == "Other" && item.LangFile == "XX")
					other = item;
			other.PerformClick();
			Assert.Equal("Keep", Control<MenuItem>(form, "menuItemSave").Text);
			Click(form, "menuItemSave");
			Assert.Equal("XX", Saved().Language);
			form.Dispose();
		}
		finally
		{
			File.Delete(file);
		}
	}
}
