using System;
using System.Windows.Forms;
using SelvaTec.Mobile.DontForget;
using Xunit;
using CEMessage = Microsoft.WindowsCE.Forms.Message;

public class MessageWinTests
{
	const int WM_HOTKEY = 0x0312;

	static string Key(object messageWin, int id, int lParam)
	{
		CEMessage m = CEMessage.Create(IntPtr.Zero, WM_HOTKEY, (IntPtr)id, (IntPtr)lParam);
		return Phone.Output(() => Phone.Call(messageWin, "WndProc", m));
	}

	/// <summary>Holding the key: five press messages, then the release.</summary>
	static string Hold(object messageWin)
	{
		string output = "";
		for (int i = 0; i < 5; i++)
			output += Key(messageWin, 48, 0);
		return output + Key(messageWin, 48, 0x1000);
	}

	[Fact]
	public void HoldingZeroTogglesTheArrowKeysAndTheTrayIcon()
	{
		Phone.Reset(c => { });
		MainForm main = Phone.Start();
		object messageWin = Phone.Get(main, "messageWin");
		OpenNETCF.Windows.Forms.NotifyIcon nicon = (OpenNETCF.Windows.Forms.NotifyIcon)Phone.Get(main, "nicon");
		Assert.Contains("hotkey 37 registered", Hold(messageWin));
		Assert.True(nicon.Visible);
		Assert.Contains("hotkey 39 unregistered", Hold(messageWin));
		Assert.False(nicon.Visible);
		Assert.Contains("hotkey 37 registered", Hold(messageWin));
		Assert.True(nicon.Visible);
		Phone.Quiet(main);
	}

	[Fact]
	public void TapIsSentOnAsZero()
	{
		Phone.Reset(c => { });
		MainForm main = Phone.Start();
		object messageWin = Phone.Get(main, "messageWin");
		Key(messageWin, 48, 0);
		Assert.Contains("hotkey 48 unregistered", Key(messageWin, 48, 0x1000));
		string output = Phone.Output(() =>
		{
			for (int i = 0; i < 10; i++)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(50);
			}
		});
		Assert.Contains("hotkey 48 registered", output);
		Assert.Contains("keypad sends 0", output);
		Phone.Quiet(main);
	}
}
