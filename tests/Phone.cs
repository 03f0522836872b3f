using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using SelvaTec.Mobile.DontForget;
using SelvaTec.Mobile.DontForget.Core;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The stand-in phone of the tests: its registry state in a folder of their own, what it prints, and reflection on the forms.</summary>
static class Phone
{
	static Phone()
	{
		string home = Path.Combine(Path.GetTempPath(), "dontforget-tests-" + System.Diagnostics.Process.GetCurrentProcess().Id);
		Directory.CreateDirectory(home);
		Environment.SetEnvironmentVariable("HOME", home);
		Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", home);
		Home = home;
	}

	public static readonly string Home;

	/// <summary>A new phone: no state, no settings but those given, saved as the Admin does.</summary>
	public static Configuration Reset(Action<Configuration> settings = null)
	{
		foreach (string key in new string[] { "System", "ControlPanel", "Software" })
			Registry.CurrentUser.DeleteSubKeyTree(key, false);
		File.Delete(LogPath);
		Configuration config = new Configuration();
		config.ShowWindow = false;
		if (settings != null)
		{
			settings(config);
			config.Save();
		}
		return config;
	}

	/// <summary>The main program as its start makes it, loaded but not shown.</summary>
	public static MainForm Start()
	{
		MainForm main = new MainForm();
		Fire(main, "MainForm_Load");
		return main;
	}

	public static void Set(string key, string name, object value)
	{
		using (RegistryKey k = Registry.CurrentUser.CreateSubKey(key))
			k.SetValue(name, value);
	}

	static readonly string LogPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DontForget.log");

	public static string Log()
	{
		return File.Exists(LogPath) ? File.ReadAllText(LogPath) : "";
	}

	public static string Now(int minutes)
	{
		while (DateTime.Now.Second >= 50)
			System.Threading.Thread.Sleep(1000);
		return DateTime.Now.AddMinutes(minutes).ToString("HH:mm");
	}

	[DllImport("libc")] static extern int dup(int fd);
	[DllImport("libc")] static extern int dup2(int fd, int fd2);
	[DllImport("libc")] static extern int open(string path, int flags, int mode);
	[DllImport("libc")] static extern int close(int fd);

	/// <summary>What the stand-ins print, managed and native, while the action runs.</summary>
	public static string Output(Action action)
	{
		string path = Path.Combine(Home, "stdout.txt");
		TextWriter console = Console.Out;
		StringWriter managed = new StringWriter();
		int saved = dup(1);
		int fd = open(path, 0x241, 420);
		dup2(fd, 1);
		close(fd);
		Console.SetOut(managed);
		try
		{
			action();
		}
		finally
		{
			dup2(saved, 1);
			close(saved);
			Console.SetOut(console);
		}
		return managed.ToString() + File.ReadAllText(path);
	}

	public static object Get(object target, string field)
	{
		return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
	}

	public static void Put(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}

	public static object Call(object target, string method, params object[] args)
	{
		try
		{
			return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
		}
		catch (TargetInvocationException e)
		{
			throw e.InnerException;
		}
	}

	/// <summary>Calls an event handler of the form, as its timer or menu would.</summary>
	public static void Fire(object target, string handler)
	{
		Call(target, handler, target, EventArgs.Empty);
	}

	/// <summary>Answers the next dialog of type T that opens: the answer gets the dialog, then its menu item is clicked.</summary>
	public static void Answer<T>(string menuItem, Action<T> answer = null) where T : Form
	{
		Timer timer = new Timer();
		timer.Interval = 100;
		timer.Tick += delegate
		{
			foreach (Form f in Application.OpenForms)
			{
				if (f is T && f.Visible)
				{
					timer.Dispose();
					if (answer != null)
						answer((T)f);
					((MenuItem)Get(f, menuItem)).PerformClick();
					return;
				}
			}
		};
		timer.Enabled = true;
	}

	/// <summary>Stops the form's timers, so that it does nothing once its test is over.</summary>
	public static void Quiet(Form form)
	{
		foreach (FieldInfo f in form.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
			if (f.FieldType == typeof(Timer))
				((Timer)f.GetValue(form)).Enabled = false;
		form.Dispose();
	}
}
