/*
 * Exercises MainForm's reminder cycle through the Phone test helper. Each test resets the
 * configuration, sets state values, starts the form, fires its handlers by name, and then checks
 * the captured output and private fields. Sound writes a short WAVE file for the speaker path, and
 * Remind wraps one timer_Tick in output capture. Each test ends with Phone.Quiet on the form it
 * started.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using SelvaTec.Mobile.DontForget;
using SelvaTec.Mobile.DontForget.Core;
using Xunit;

public class ReminderTests
{
	/// <summary>
	/// Key that holds the missed and active call counts and the Status value the tests set.
	/// </summary>
	const string PhoneKey = @"System\State\Phone";

	/// <summary>A second of silence as a WAVE file: 8 kHz, 8 bit, mono.</summary>
	static string Sound()
	{
		string path = Path.Combine(Phone.Home, "alert.wav");
		using (BinaryWriter w = new BinaryWriter(File.Create(path)))
		{
			w.Write(Encoding.ASCII.GetBytes("RIFF"));
			// RIFF size counts everything after this field: 4 bytes of "WAVE", 8 + 16 for the fmt
			// chunk and 8 for the data header, plus 8000 data bytes, giving 36 + 8000.
			w.Write(36 + 8000);
			w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
			// The fmt chunk is 16 bytes long, then comes format tag 1 (PCM) and one channel.
			w.Write(16);
			w.Write((short)1);
			w.Write((short)1);
			// Sample rate 8000 and byte rate 8000, because 8000 samples × 1 channel × 1 byte;
			// block align 1 and 8 bits per sample follow.
			w.Write(8000);
			w.Write(8000);
			w.Write((short)1);
			w.Write((short)8);
			w.Write(Encoding.ASCII.GetBytes("data"));
			// The data chunk holds 8000 bytes, one second at the byte rate above.
			w.Write(8000);
			w.Write(new byte[8000]);
		}
		return path;
	}

	static string Remind(MainForm main)
	{
		// Fires timer_Tick once and returns only the output captured during it, so successive
		// calls show one reminder cycle each.
		return Phone.Output(() => Phone.Fire(main, "timer_Tick"));
	}

	[Fact]
	public void AlertListsEachWaitingKindAndStopsOnceAllIsRead()
	{
		string sound = Sound();
		Phone.Reset(c => { c.ShowWindow = true; c.PathToSound = sound; c.ManualVolume = true; });
		Phone.Set(@"ControlPanel\Profiles", "ActiveProfile", "Normal");
		Phone.Set(@"ControlPanel\Profiles\Normal", "Vibrate", 1);
		Phone.Set(PhoneKey, "Missed Call Count", 2);
		Phone.Set(@"System\State\Messages\sms\Unread", "Count", 1);
		MainForm main = Phone.Start();
		// menuTest_Click raises one alert from the seeded counts, and the assertions read its
		// captured output.
		string output = Phone.Output(() => Phone.Fire(main, "menuTest_Click"));
		Assert.Contains("speaker plays " + sound, output);
		Assert.Contains("at volume 99999999", output);
		Assert.Contains("LED 0 blink", output);
		Assert.Contains("LED 1 on", output);
		NotifyDialog dlg = (NotifyDialog)Phone.Get(main, "notifyDlg");
		// The label has one line per waiting kind with its count, each ending in "\n"; the two
		// seeded counts give exactly two lines.
		Assert.Equal("Missed calls:  2\nUnread SMS:  1\n", dlg.LabelText);

		// Once both counts drop to 0, a timerCore_Tick must close the window and hide the same
		// dialog instance.
		Phone.Set(PhoneKey, "Missed Call Count", 0);
		Phone.Set(@"System\State\Messages\sms\Unread", "Count", 0);
		Phone.Fire(main, "timerCore_Tick");
		Assert.False((bool)Phone.Get(main, "notifyWindowOpened"));
		Assert.False(dlg.Visible);
		Phone.Quiet(main);
	}

	[Fact]
	public void ClosingTheWindowStopsLedAndVibration()
	{
		Phone.Reset(c => { c.ShowWindow = true; c.ForceVibration = true; });
		Phone.Set(PhoneKey, "Missed Call Count", 1);
		MainForm main = Phone.Start();
		Phone.Fire(main, "timer_Tick");
		NotifyDialog dlg = (NotifyDialog)Phone.Get(main, "notifyDlg");
		// The Close menu item is taken from the dialog's private field and clicked while output is
		// captured.
		string output = Phone.Output(() => ((MenuItem)Phone.Get(dlg, "menuItemClose")).PerformClick());
		Assert.Contains("LED 0 off", output);
		Assert.Contains("LED 1 off", output);
		Assert.False((bool)Phone.Get(main, "notifyWindowOpened"));
		Phone.Quiet(main);
	}

	[Fact]
	public void RepetitionLimitHoldsTheAlertUntilANewItemArrives()
	{
		string sound = Sound();
		// With RepetitionRate 2 the expected pattern is: play, play, silent on the third tick,
		// then play again after the missed count rises from 1 to 2.
		Phone.Reset(c => { c.PathToSound = sound; c.ManualVolume = true; c.LimitRepetitionRate = true; c.RepetitionRate = 2; });
		Phone.Set(PhoneKey, "Missed Call Count", 1);
		MainForm main = Phone.Start();
		Assert.Contains("speaker plays", Remind(main));
		Assert.Contains("speaker plays", Remind(main));
		Assert.DoesNotContain("speaker plays", Remind(main));
		Phone.Set(PhoneKey, "Missed Call Count", 2);
		Assert.Contains("speaker plays", Remind(main));
		Phone.Quiet(main);
	}

	[Fact]
	public void NoAlertDuringAnActiveCall()
	{
		Phone.Reset(c => { c.ForceVibration = true; });
		Phone.Set(PhoneKey, "Missed Call Count", 1);
		Phone.Set(PhoneKey, "Active Call Count", 1);
		MainForm main = Phone.Start();
		// While Active Call Count is 1 no "LED 1 on" line may appear; clearing it lets the next
		// tick produce one.
		Assert.DoesNotContain("LED 1 on", Remind(main));
		Phone.Set(PhoneKey, "Active Call Count", 0);
		Assert.Contains("LED 1 on", Remind(main));
		Phone.Quiet(main);
	}

	[Fact]
	public void OutlookEmailIsLeftOutWhenIgnored()
	{
		Phone.Reset(c => { c.ForceVibration = true; c.IgnoreOutlookEmails = true; });
		// Only the Sync unread count is set, which IgnoreOutlookEmails must leave out; an
		// OtherEmail count then triggers the alert.
		Phone.Set(@"System\State\Messages\Sync\Unread", "Count", 2);
		MainForm main = Phone.Start();
		Assert.DoesNotContain("LED 1 on", Remind(main));
		Phone.Set(@"System\State\Messages\OtherEmail\Unread", "Count", 1);
		Assert.Contains("LED 1 on", Remind(main));
		Phone.Quiet(main);
	}

	[Fact]
	public void MissingSoundFileVibratesOnly()
	{
		// none.wav is never written by Sound, so no speaker line is expected, while "LED 1 on"
		// still is.
		Phone.Reset(c => { c.PathToSound = Path.Combine(Phone.Home, "none.wav"); c.ManualVolume = true; c.ForceVibration = true; });
		Phone.Set(PhoneKey, "Missed Call Count", 1);
		MainForm main = Phone.Start();
		string output = Remind(main);
		Assert.DoesNotContain("speaker", output);
		Assert.Contains("LED 1 on", output);
		Phone.Quiet(main);
	}

	[Fact]
	public void ARepeatedAlertKeepsTheLedBlinking()
	{
		Phone.Reset(c => { c.ShowWindow = true; });
		Phone.Set(PhoneKey, "Missed Call Count", 1);
		MainForm main = Phone.Start();
		Phone.Fire(main, "timer_Tick");
		// After the first tick opens the window, the second tick's last line must still be "LED 0
		// blink".
		Assert.EndsWith("LED 0 blink", Remind(main).TrimEnd());
		Assert.True((bool)Phone.Get(main, "notifyWindowOpened"));
		Phone.Quiet(main);
	}

	[Fact]
	public void OwnLedBlinkingRunsItsThreadUntilTheFormCloses()
	{
		Phone.Reset(c => { c.DisableStdLedBlinking = true; c.LedBlinkingRate = 2; });
		MainForm main = null;
		string output = Phone.Output(() => { main = Phone.Start(); System.Threading.Thread.Sleep(2500); });
		// Split returns one piece more than there are separators, so Length > 3 needs at least
		// three "LED 0 off" lines within 2.5 seconds.
		Assert.True(output.Split(new[] { "LED 0 off" }, StringSplitOptions.None).Length > 3, output);
		Assert.True((bool)Phone.Get(main, "ledThreadRunning"));
		// MainForm_Closing is called directly, and the test waits 4.5 seconds before expecting
		// ledThreadRunning to be false.
		Phone.Call(main, "MainForm_Closing", main, new System.ComponentModel.CancelEventArgs());
		System.Threading.Thread.Sleep(4500);
		Assert.False((bool)Phone.Get(main, "ledThreadRunning"));
		Phone.Quiet(main);
	}

	[Fact]
	public void RepeatOffGivesNoAlertThoughAutoRebootKeepsTheProgramRunning()
	{
		// With RepeatTime -1 the reminder timer must end disabled while timerCore stays enabled
		// under AutoReboot.
		Phone.Reset(c => { c.RepeatTime = -1; c.AutoReboot = true; });
		Phone.Set(PhoneKey, "Missed Call Count", 1);
		MainForm main = Phone.Start();
		Phone.Fire(main, "timerCore_Tick");
		Assert.False(((Timer)Phone.Get(main, "timer")).Enabled);
		Assert.True(((Timer)Phone.Get(main, "timerCore")).Enabled);
		Phone.Quiet(main);
	}
}
