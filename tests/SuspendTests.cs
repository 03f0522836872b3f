/*
 * Checks MainForm's suspend behaviour: flight mode, a profile and a time window each hold the form
 * suspended. Window start and end, switch-off and reboot run through DoTimeSuspendActions after a
 * ConfirmDialog answer queued with Phone.Answer. Program writes a shell script that leaves a
 * marker file when it runs, and Ran polls for that marker. Results come from captured output, the
 * log, private fields, PhoneState and a re-read Configuration.
 */
using System;
using System.IO;
using System.Windows.Forms;
using SelvaTec.Mobile.DontForget;
using SelvaTec.Mobile.DontForget.Core;
using Xunit;

public class SuspendTests
{
	const string PhoneKey = @"System\State\Phone";

	static string Program(string name)
	{
		string path = Path.Combine(Phone.Home, name);
		// The script touches its own path plus ".ran"; deleting an old marker first keeps a
		// previous run from satisfying Ran.
		File.WriteAllText(path, "#!/bin/sh\ntouch \"$0.ran\"\n");
		File.Delete(path + ".ran");
		// chmod is awaited so the script is executable before the form tries to start it.
		System.Diagnostics.Process.Start("chmod", "+x " + path).WaitForExit();
		return path;
	}

	static bool Ran(string program)
	{
		// Polls up to 50 times at 100 ms, about five seconds, because the program runs in its own
		// process.
		for (int i = 0; i < 50 && !File.Exists(program + ".ran"); i++)
			System.Threading.Thread.Sleep(100);
		return File.Exists(program + ".ran");
	}

	[Fact]
	public void SuspendedInFlightModeInTheProfileAndInTheWindow()
	{
		// Each entry enables one suspend reason and sets the matching state; the third gives a
		// window around Phone.Now.
		Action<Configuration>[] suspends = {
			c => { c.SuspendInFlightMode = true; Phone.Set(PhoneKey, "Status", 0x10); },
			c => { c.SuspendInProfile = true; c.SuspendProfile = "Silent"; Phone.Set(@"ControlPanel\Profiles", "ActiveProfile", "Silent"); },
			c => { c.TimeSuspend = true; c.TSFrom = Phone.Now(-1); c.TSTo = Phone.Now(60); } };
		foreach (Action<Configuration> suspend in suspends)
		{
			// Reset runs on every pass, so each case starts from a fresh configuration with only
			// its own reason enabled.
			Phone.Reset(c => { c.ShowWindow = true; suspend(c); });
			Phone.Set(PhoneKey, "Missed Call Count", 2);
			MainForm main = Phone.Start();
			Assert.Contains("DontForget is initially in suspended state.", Phone.Log());
			Phone.Fire(main, "timerCore_Tick");
			// Despite the missed count of 2, icon 1 and a disabled reminder timer are what mark
			// the form as suspended here.
			Assert.Equal(1, Phone.Get(main, "currentIconId"));
			Assert.False(((Timer)Phone.Get(main, "timer")).Enabled);
			Phone.Quiet(main);
		}
	}

	[Fact]
	public void WindowStartRunsTheProgramAndSwitchesToFlightModeOnceConfirmed()
	{
		string program = Program("start.sh");
		Phone.Reset(c => { c.TimeSuspend = true; c.TSFrom = Phone.Now(0); c.TSTo = Phone.Now(60); c.TSExecuteFrom = true; c.TSExecutePathFrom = program; c.TSSwitch2FlightMode = true; });
		MainForm main = Phone.Start();
		Assert.True(Ran(program));
		// An enabled suspActionsTimer means the window actions wait; the queued OK answer lets
		// DoTimeSuspendActions carry them out.
		Assert.True(((Timer)Phone.Get(main, "suspActionsTimer")).Enabled);
		Phone.Answer<ConfirmDialog>("menuItemOK");
		string output = Phone.Output(() => Phone.Fire(main, "DoTimeSuspendActions"));
		Assert.Contains("radio off", output);
		Assert.Contains("display off", output);
		Assert.True(new PhoneState().IsFlightMode());
		Phone.Quiet(main);
	}

	[Fact]
	public void SwitchingOffWaitsForTheConfirmDialog()
	{
		Phone.Reset(c => { c.TimeSuspend = true; c.TSFrom = Phone.Now(0); c.TSTo = Phone.Now(60); c.TSSwitchOff = true; });
		MainForm main = Phone.Start();
		// Cancel comes first: no power off and a log line; then OK yields the power off.
		Phone.Answer<ConfirmDialog>("menuItemCancel");
		string output = Phone.Output(() => Phone.Fire(main, "DoTimeSuspendActions"));
		Assert.DoesNotContain("power off", output);
		Assert.Contains("DoTimeSuspendActions canceled by the user.", Phone.Log());
		Phone.Answer<ConfirmDialog>("menuItemOK");
		Assert.Contains("power off", Phone.Output(() => Phone.Fire(main, "DoTimeSuspendActions")));
		Phone.Quiet(main);
	}

	[Fact]
	public void WindowEndRunsTheProgramAndBringsTheRadioBack()
	{
		string program = Program("end.sh");
		Phone.Reset(c => { c.TimeSuspend = true; c.TSFrom = Phone.Now(-60); c.TSTo = Phone.Now(0); c.TSExecuteTo = true; c.TSExecutePathTo = program; c.TSSwitchFlightModeOff = true; });
		MainForm main = Phone.Start();
		// The form is marked time-suspended directly and Status is set, so the tick at TSTo meets
		// a suspended phone.
		Phone.Put(main, "isTimeSuspend", true);
		Phone.Set(PhoneKey, "Status", 0x10);
		Phone.Fire(main, "timerCore_Tick");
		Assert.True(Ran(program));
		Assert.Contains("radio on", Phone.Output(() => Phone.Fire(main, "DoTimeSuspendActions")));
		Assert.False(new PhoneState().IsFlightMode());
		Phone.Quiet(main);
	}

	[Fact]
	public void RebootWithPinGoesThroughFlightModeAndComesBack()
	{
		Phone.Reset(c => { c.AutoReboot = true; c.RebootTime = Phone.Now(0); c.RebootDays = "1111111"; c.UsePin = true; c.Pin = "1234"; });
		MainForm main = Phone.Start();
		Phone.Answer<ConfirmDialog>("menuItemOK");
		string output = Phone.Output(() => Phone.Fire(main, "DoTimeSuspendActions"));
		Assert.Contains("radio off", output);
		Assert.Contains("reboot", output);
		Assert.True(new PhoneState().IsFlightMode());
		Configuration config = new Configuration();
		config.Read();
		// RebootState 1, read back from the stored configuration, carries the pending reboot
		// across the restart.
		Assert.Equal(1, config.RebootState);
		Phone.Quiet(main);

		// A second Start plays the restarted program: its first tick restores the radio, unlocks
		// the SIM and resets RebootState to 0.
		main = Phone.Start();
		output = Phone.Output(() => Phone.Fire(main, "timerCore_Tick"));
		Assert.Contains("radio on", output);
		Assert.Contains("SIM unlocked with PIN", output);
		Assert.False(new PhoneState().IsFlightMode());
		config.Read();
		Assert.Equal(0, config.RebootState);
		Phone.Quiet(main);
	}
}
