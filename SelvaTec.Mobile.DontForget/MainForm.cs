namespace SelvaTec.Mobile.DontForget {
    using System ;
    using System.Drawing ;
    using System.ComponentModel ;
    using System.Reflection ;
    using System.Windows.Forms ;
    using System.IO ;
    using System.Text ;
    using System.Threading ;
	using System.Runtime.InteropServices ;
	using OpenNETCF.Tapi ;
	using OpenNETCF.Phone.Sim ;
	using OpenNETCF.Windows.Forms;
	using SelvaTec.Mobile.DontForget.Core ;

    public partial class MainForm : System.Windows.Forms.Form {
		[DllImport("cellcore.dll")]
		public static extern int lineGetGeneralInfo(IntPtr hLine, byte[] bytes);

		[DllImport("Aygshell.dll")]
		private static extern bool ExitWindowsEx(uint uFlags, int dwReserved);

		[DllImport("coredll.dll", SetLastError=true)]
		public static extern int WaitForSingleObject(IntPtr hHandle, int dwMilliseconds);
		public const int WAIT_TIMEOUT = 0x000000102; 

		private System.Windows.Forms.Timer timer;
		private System.Windows.Forms.MainMenu mainMenu1;
		private NotifyDialog notifyDlg = null;
		private bool notifyWindowOpened = false;
		private Configuration config;
		private PhoneState phoneState;

		private bool reminderActivated = false;
		private System.Windows.Forms.Timer timerCore;
		private System.Windows.Forms.MenuItem menuExit;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.TreeView treeView;
        private Player player;
        private OpenNETCF.Windows.Forms.NotifyIcon nicon ;
		private const int WM_KEYDOWN = 0x0100;
		private const int WM_KEYUP = 0x0101;
		private const int TVM_GETIMAGELIST = 0x1108;
		private int currentIconId ;
		private bool isTimeSuspend ;

        private DateTime suspendStart;
        private DateTime suspendEnd;

        // Language engine
        private Locale lang;
        // Override repetition
        private int actRepeatCount;
        // Custom menu
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuTest;
		// Override repetition
		private int lastEventCount;
		// StdLED blinking
		private int tickCount = 0;
		private int ledDelay = 0;
		private bool stopLedThread = false ;
		private bool ledThreadRunning = false ;

        private System.Windows.Forms.Timer suspActionsTimer;
        private int suspActionId;
        private int suspActionTimerCount;
        private const uint EWX_REBOOT = 2;
		private const uint EWX_POWEROFF = 8;

		private int rebooting;

		private bool doAfterRebootSteps;
		private System.Windows.Forms.Timer aTimer;
		private int repeatCount = 0;
		private bool limitRepetition = false;
		private System.Windows.Forms.Timer licenseTimer;
		private SelvaTec.Mobile.DontForget.Admin.MessageWin messageWin;

        public MainForm() {
			licenseTimer = new System.Windows.Forms.Timer();
            licenseTimer.Interval = 180000;
            licenseTimer.Enabled = true;
            licenseTimer.Tick += new EventHandler(LicenseTimer_Tick);
			InitializeComponent();

            config = new Configuration();
            config.Read();
            phoneState = new PhoneState(config);
            phoneState.GetProfiles(true);
			// Get version
			Module[] AppMods;
			AppMods = Assembly.GetExecutingAssembly().GetModules();
			string ver = "version  " + AppMods[0].Assembly.GetName().Version.Major.ToString() + "." +
				AppMods[0].Assembly.GetName().Version.Minor.ToString() + "." +
				AppMods[0].Assembly.GetName().Version.Build.ToString() + 
				"." + AppMods[0].Assembly.GetName().Version.Revision.ToString();
			// Start the log
			phoneState.LogEntry("000");
			phoneState.LogEntry("Initializing DontForget " + ver);
			phoneState.LogEntry("Info/Platform: " + OpenNETCF.EnvironmentEx.PlatformName);
			phoneState.LogEntry("Info/OEM: " + OpenNETCF.EnvironmentEx.OemInfo);
			phoneState.LogEntry("Info/OS: " + OpenNETCF.EnvironmentEx.OSVersion.ToString());
			phoneState.LogEntry("Info/CLVER: " + OpenNETCF.EnvironmentEx.Version.ToString());
			phoneState.LogEntry("Info/User: " + OpenNETCF.EnvironmentEx.UserName);
			phoneState.LogEntry("Info/Machine: " + OpenNETCF.EnvironmentEx.MachineName);
			phoneState.LogEntry("Info/Memory: " + (OpenNETCF.EnvironmentEx.WorkingSet / 1024).ToString() + " kB");
			phoneState.LogEntry("Info/Ticks: " + (OpenNETCF.EnvironmentEx.TickCount / 60000).ToString() + " min.");
			phoneState.LogEntry("Info/LEDs: " + phoneState.NoOfLeds().ToString());


            nicon = new OpenNETCF.Windows.Forms.NotifyIcon();

            player = new Player(config);
            isTimeSuspend = false;

            suspActionsTimer = new System.Windows.Forms.Timer();

            suspActionsTimer.Enabled = false;
            suspActionsTimer.Interval = 1000;
            suspActionsTimer.Tick += new EventHandler(this.DoTimeSuspendActions);
            suspActionId = 0;
            suspActionTimerCount = 0;
			rebooting = 0;

			aTimer = new System.Windows.Forms.Timer();
			aTimer.Enabled = false;
			aTimer.Tick += new System.EventHandler(ATimerTick);

			doAfterRebootSteps = false;

			phoneState.LogEntry("Initialization - Phase 1/2 complete.");
        }

		protected override void Dispose(bool disposing) {
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent() {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuExit = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuTest = new System.Windows.Forms.MenuItem();
			this.timer = new System.Windows.Forms.Timer();
			this.timerCore = new System.Windows.Forms.Timer();
			this.imageList = new System.Windows.Forms.ImageList();
			this.treeView = new System.Windows.Forms.TreeView();

			this.mainMenu1.MenuItems.Add(this.menuExit);
			this.mainMenu1.MenuItems.Add(this.menuItem1);

			this.menuExit.Enabled = ((bool)(resources.GetObject("menuExit.Enabled")));
			this.menuExit.Text = resources.GetString("menuExit.Text");
			this.menuExit.Click += new System.EventHandler(this.menuExit_Click);

			this.menuItem1.Enabled = ((bool)(resources.GetObject("menuItem1.Enabled")));
			this.menuItem1.MenuItems.Add(this.menuTest);
            this.menuItem1.Text = resources.GetString("menuItem1.Text");

            this.menuTest.Enabled = ((bool)(resources.GetObject("menuTest.Enabled")));
            this.menuTest.Text = resources.GetString("menuTest.Text");
            this.menuTest.Click += new System.EventHandler(this.menuTest_Click);

			this.timer.Interval = 10000;
			this.timer.Tick += new System.EventHandler(this.timer_Tick);

			this.timerCore.Interval = 31000;
			this.timerCore.Tick += new System.EventHandler(this.timerCore_Tick);

			this.imageList.ImageSize = ((System.Drawing.Size)(resources.GetObject("imageList.ImageSize")));

			this.treeView.Enabled = ((bool)(resources.GetObject("treeView.Enabled")));
			this.treeView.ImageIndex = ((int)(resources.GetObject("treeView.ImageIndex")));
			this.treeView.ImageList = this.imageList;
			this.treeView.Location = ((System.Drawing.Point)(resources.GetObject("treeView.Location")));
			this.treeView.SelectedImageIndex = ((int)(resources.GetObject("treeView.SelectedImageIndex")));
			this.treeView.Size = ((System.Drawing.Size)(resources.GetObject("treeView.Size")));
			this.treeView.Text = resources.GetString("treeView.Text");
			this.treeView.Visible = ((bool)(resources.GetObject("treeView.Visible")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.treeView);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Menu = this.mainMenu1;
			this.Text = resources.GetString("$this.Text");
			this.Visible = ((bool)(resources.GetObject("$this.Visible")));
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.Closed += new System.EventHandler(this.MainForm_Closed);
		}
		#endregion

		static void Main() {
            MainForm mf = null ;
            try {
                mf = new MainForm() ;
				Application.Run(mf);
			}
			catch (Exception f) {
				// Without the form there is no log to write to, so the error is only shown.
				if (mf == null)
				{
					MessageBox.Show("DontForget - main-handled exception: \n" + f.Message);
					return;
				}
				bool flag_dferr = false ;
				string msg = f.Message;
				if ( f.Message.StartsWith("~DF~") )
				{
					msg = f.Message.Substring(4);
					mf.phoneState.LogEntry("!!! " + msg);
					flag_dferr = true ;
				}
				else
					mf.phoneState.LogEntry("!!! Main-handled exception: \n" + msg);
                mf.SetTrayIcon(0);
				mf.EnableLEDTimer(false);
				mf.timerCore.Enabled = false;
                mf.timer.Enabled = false;
				if (!flag_dferr)
					MessageBox.Show("DontForget - main-handled exception: \n" + f.Message);
				mf.Close();
                mf = null ;
			}
            finally
            {
                if (mf != null)
                {
                    mf.SetTrayIcon(0);
                    mf.Close();
                }
            }
		}

		private void FillImageList()
		{
			Icon icon = null;
			Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("SelvaTec.Mobile.DontForget.Resources.TrayIcon.ico");
			if (stream != null)
			{
				icon = new Icon(stream);
				stream.Close();
				imageList.Images.Add(icon);
			}
			stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("SelvaTec.Mobile.DontForget.Resources.TrayIconOff.ico");
			if (stream != null)
			{
				icon = new Icon(stream);
				stream.Close();
				imageList.Images.Add(icon);
			}
		}

		public void LedThreadProc()
		{
			// Thread stuff
			this.tickCount = 0;
			this.ledThreadRunning = true;
			this.stopLedThread = false ;
			IntPtr wEvent = GetThreadHandle(Thread.CurrentThread);
            NLED_SETTINGS_INFO lsi = new NLED_SETTINGS_INFO();
			for (;!this.stopLedThread;)
			{
                lsi.LedNum = 0;
                lsi.OffOnBlink = 0;
                 MainForm.NLedSetDevice(2, ref lsi);
				if (ledDelay > 0)
				{
					if (tickCount == ledDelay - 1)
					{
						this.tickCount = 0;
						WaitForSingleObject(wEvent, 4000);
					}
					else
					{
						tickCount++;
						WaitForSingleObject(wEvent, 2000);
					}
				}
				else
					WaitForSingleObject(wEvent, 2000);
			}
			this.ledThreadRunning = false;
			return ;
		}

		static IntPtr GetThreadHandle(Thread thread)
		{
			Type t = typeof( Thread );
			FieldInfo fi = t.GetField( "m_ThreadId", BindingFlags.NonPublic | BindingFlags.Instance );
			IntPtr handle = fi == null ? IntPtr.Zero : (IntPtr)fi.GetValue( thread );
			return handle;
		}

        public void OnNotifyDialogClosed()
        {
            Player.StopLED();
            Player.VibrateStop();
            notifyWindowOpened = false;
            notifyDlg = null ;
        }
		private void EnableLEDTimer(bool enable)
		{
			if (enable)
			{
				// stop the hardware blinking
				Player.StopLED();
				// start the new blinking thread
				if (!this.ledThreadRunning)
				{
					Thread l_thread = new Thread( new ThreadStart( LedThreadProc ) );
					l_thread.Priority = ThreadPriority.Highest ;
					l_thread.Start();
				}
				return;
			}
			else
			{	// stop the thread
				this.stopLedThread = true;
				// stop the hardware blinking
				Player.StopLED();
				return;
			}
		}

        private void InitTimeSuspend()
        {
            suspendStart = config.TSFromAsDT;
            suspendEnd = config.TSToAsDT;
        }

        private bool IsSuspendTimePeriod()
        {
            DateTime whenNow = new DateTime(2001, 1, 1, System.DateTime.Now.Hour, System.DateTime.Now.Minute, 0);

            if (suspendStart < suspendEnd)
            {
                if ((suspendStart <= whenNow) && (whenNow < suspendEnd))
                    return (true);
            }
            else
            {
                if ((suspendStart <= whenNow) || (whenNow < suspendEnd))
                    return (true);
            }

            return (false);
        }

        private bool IsSuspended()
        {
            bool susp = false;
            int scount = 0;
			DateTime now;
			if ((config.RepeatTime == -1) && (!config.AutoReboot))
				return (true);

           if ((config.SuspendInFlightMode) && (phoneState.IsFlightMode()))
                scount++;

            if (config.SuspendInProfile)
            {
                string activeProfile = phoneState.GetActiveProfile().ToLower().Trim();
                string desiredProfile = config.SuspendProfile.ToLower().Trim();
                if (activeProfile == desiredProfile)
                    scount++;
            }

            if (config.TimeSuspend)
            {
                if (IsSuspendTimePeriod())
                {
                    DateTime whenNow = new DateTime(2001, 1, 1, System.DateTime.Now.Hour, System.DateTime.Now.Minute, 0);
                    scount++;
                    OnTimeSuspendStart(whenNow, suspendStart);
                    isTimeSuspend = true;
                }
                else
                {
                    DateTime whenNow = new DateTime(2001, 1, 1, System.DateTime.Now.Hour, System.DateTime.Now.Minute, 0);
                    OnTimeSuspendEnd(whenNow, suspendEnd);
                    isTimeSuspend = false;
                }
            }
			
			if (config.AutoReboot)
			{
				now = new DateTime(System.DateTime.Now.Year , System.DateTime.Now.Month , System.DateTime.Now.Day , System.DateTime.Now.Hour , System.DateTime.Now.Minute , 0);
				OnRebootTime(now);
			}

            if (scount > 0)
               susp = true ;

            return (susp);
        }

        private void DoReboot()
        {
            config.RebootState = 0;

            if (!phoneState.IsFlightMode())
            {
                phoneState.LogEntry("Preparing for auto-reboot. Device not in FlighMode.");
                if ((config.UsePin) && (config.Pin.Length > 0))
                {
                    config.RebootState = 1;
                    phoneState.LogEntry("Preparing for auto-reboot. Switching device to the FlightMode.");
                    this.SwitchFlightMode(true);

                    // 5s after FlighMode switch and check for success
                    System.Threading.Thread.Sleep(5000);
                    int f_counter = 6;
                    while ((!phoneState.IsFlightMode()) && (f_counter > 0))
                    {
                        phoneState.LogEntry("After 5 secs. delay, device still not switched to the FlightMode. Waiting next 5 secs.");
                        --f_counter;
                        System.Threading.Thread.Sleep(5000);
                    }
                    if (!phoneState.IsFlightMode())
                        phoneState.LogEntry("Device still not switched to the FlightMode !!! Skipped.");
                    
                    
                }
                else
                {
                    phoneState.LogEntry("Preparing for auto-reboot. PIN not entered or not enabled.");
                }
            }
            else
            {
                phoneState.LogEntry("Preparing for auto-reboot. Device already in FlighMode.");
            }

            // Now can perform reboot.
            phoneState.LogEntry("DontForget is Auto-Rebooting now ...");
            MainForm.ExitWindowsEx(MainForm.EWX_REBOOT, 0);
        }

        private void DoTimeSuspendActions(object sender, EventArgs e)
        {
            suspActionsTimer.Enabled = false;
            suspActionsTimer.Interval = 1000;

            try
            {
                if ((suspActionId <= 10) && phoneState.IsActiveCall())
                {
                    phoneState.LogEntry("Active call detected.");
                    suspActionTimerCount++;
                    if (suspActionTimerCount <= 15)
                    {
                        suspActionsTimer.Interval = 60500;
                        suspActionsTimer.Enabled = true;
                        return;
                    }
                    else
                    {
                        phoneState.LogEntry("Still an active call. Action interrupted.");
                        suspActionsTimer.Enabled = false;
                        return;
                    }
                }
                DialogResult proceed = DialogResult.Yes;
                if (suspActionId <= 10)
                {
                    ConfirmDialog cDlg = new ConfirmDialog(this, suspActionId, this.lang);
                    proceed = cDlg.ShowDialog();
                    System.Threading.Thread.Sleep(200);
                }
                else
                {
                    System.Threading.Thread.Sleep(200);
                }

                if (proceed == DialogResult.Yes)
                {
                    if (suspActionId == 3)
                        this.DoReboot();
                    if (suspActionId == 1)
                        MainForm.ExitWindowsEx(MainForm.EWX_POWEROFF, 0);
                    if ((suspActionId == 2) || (suspActionId == 12))
                    {
                        if (suspActionId == 2)
                        {
                            phoneState.LogEntry("Switching to FlightMode (PhoneOff) ... ");
                            this.SwitchFlightMode(true);
                            phoneState.LogEntry("... Done");

                            // 2s after FlighMode switch and check for success
                            System.Threading.Thread.Sleep(2000);
                            int f_counter = 3;
                            while ((!phoneState.IsFlightMode()) && (f_counter > 0))
                            {
                                phoneState.LogEntry("After 2 secs. delay, device still not switched to the FlightMode. Waiting next 2 secs.");
                                --f_counter;
                                phoneState.LogEntry("Now trying FM again... ");
                                this.SwitchFlightMode(true);
                                phoneState.LogEntry("... Done");
                                System.Threading.Thread.Sleep(2000);
                            }
                        }
                        else
                        {
                            phoneState.LogEntry("Switching back from FlightMode ... ");
                            this.SwitchFlightMode(false);
                            phoneState.LogEntry("... Done");
                        }
                        phoneState.SwitchDisplayOff();
                    }
                }
                else
                    phoneState.LogEntry("DoTimeSuspendActions canceled by the user.");
            }
            catch (Exception ex)
            {
                phoneState.LogEntry("Exception in DoTimeSuspendActions: \n" + ex.Message);
            }
        }

		private void OnRebootTime(DateTime act)
		{
			DateTime at = config.RebootTimeAsDT;

			if (act.Hour == at.Hour && act.Minute == at.Minute)
				{
					rebooting++;

					if (rebooting == 1)
					{
						bool doReboot = false;

						string rb = config.RebootDays;
						int cd = (int) act.DayOfWeek ;
						if (cd == 0)
							cd = 6;
						else
							--cd;

						if (rb[cd] == '1')
							doReboot = true;

						if (doReboot)
						{
							suspActionId = 3;
							suspActionTimerCount = 0;
							suspActionsTimer.Enabled = true;
							return;						
						}
					}
				}
				else
				{
					rebooting = 0;
				}
		}

        private void OnTimeSuspendStart(DateTime act, DateTime whenStart)
        {
            if (!isTimeSuspend)
            {
                if (act >= whenStart)
                {
                    TimeSpan ts = act - whenStart;
                    if (ts.TotalMinutes < 1)
                    {
                        if (config.TSExecuteFrom)
                        {
                            string path = config.TSExecutePathFrom.Trim();
                            if (path.Length > 0)
                            {
                                if (File.Exists(path))
                                {
                                    OpenNETCF.Diagnostics.Process pr = new OpenNETCF.Diagnostics.Process();
                                    pr.StartInfo.FileName = path;
                                    pr.StartInfo.UseShellExecute = true;
                                    pr.Start();
                                 }
                            }
                        }
                        if (config.TSSwitch2Profile)
                        {
                            string cmdSwitch = " -s " + phoneState.GetProfileRawName(config.TSSwitchProfile);
							string autoProf = @"\Windows\autoprof.exe";
							if (File.Exists(autoProf))
							{
								OpenNETCF.Diagnostics.Process pr = new OpenNETCF.Diagnostics.Process();
								pr.StartInfo.FileName = autoProf;
								pr.StartInfo.Arguments = cmdSwitch;
								pr.StartInfo.UseShellExecute = true;
								pr.Start();
							}
                        }
                        if (config.TSSwitchOff)
                        {
                            suspActionId = 1;
                            suspActionTimerCount = 0;
                            suspActionsTimer.Enabled = true;
                            return;
                        }
                        else
                        {
                            if (config.TSSwitch2FlightMode)
                            {
                                phoneState.LogEntry("Preparing for FlighMode.");
                                if (!phoneState.IsFlightMode())
                                {
                                    phoneState.LogEntry("FlighMode not active, action will start in 1 second.");
                                    suspActionId = 2;
                                    suspActionTimerCount = 0;
                                    suspActionsTimer.Enabled = true;

                                    return;
                                }
                                else
                                    phoneState.LogEntry("FlighMode already active. Action ignored.");
                            }
                        }
                    }
                }
            }
        }

        private void OnTimeSuspendEnd(DateTime act, DateTime whenEnd)
        {
            if (isTimeSuspend)
            {
                if (act >= whenEnd)
                {
                    TimeSpan ts = act - whenEnd;
                    if (ts.TotalMinutes < 1)
                    {
                        if (config.TSExecuteTo)
                        {
                            string path = config.TSExecutePathTo.Trim();
                            if (path.Length > 0)
                            {
                                if (File.Exists(path))
                                {
                                    OpenNETCF.Diagnostics.Process pr = new OpenNETCF.Diagnostics.Process();
                                    pr.StartInfo.FileName = path;
                                    pr.StartInfo.UseShellExecute = true;
                                    pr.Start();
                                }
                            }
                        }
                        if (config.TSSwitch2ProfileBack)
                        {
                            string cmdSwitch = " -s " + phoneState.GetProfileRawName(config.TSSwitchProfileBack);
							string autoProf = @"\Windows\autoprof.exe";
							if (File.Exists(autoProf))
							{
								OpenNETCF.Diagnostics.Process pr = new OpenNETCF.Diagnostics.Process();
								pr.StartInfo.FileName = autoProf;
								pr.StartInfo.Arguments = cmdSwitch;
								pr.StartInfo.UseShellExecute = true;
								pr.Start();
							}
                        }
                        if (config.TSSwitchFlightModeOff)
                        {
                            // Switch display on and leave for 2secs.
                            if (phoneState.IsFlightMode())
                            {
                                phoneState.SwitchDisplayOn();
                                System.Threading.Thread.Sleep(2000);
                                suspActionId = 12;
                                suspActionTimerCount = 0;
                                suspActionsTimer.Enabled = true;
                             }
                        }
                    }
                }
            }
        }

        private void timerCore_Tick(object sender, EventArgs e)
        {
            if (reminderActivated)
                return;

			if (doAfterRebootSteps)
			{
				phoneState.LogEntry("Performing After-reboot steps ...");

				doAfterRebootSteps = false;

				if (phoneState.IsFlightMode())
				{				
					phoneState.LogEntry(" - Return back from the FlightMode ...");
					this.SwitchFlightMode(false);
					phoneState.LogEntry("... done.");
					return;
				}
				else
				{
					phoneState.LogEntry("... device was not in the FlightMode. Done.");
				}
			}

            if (!IsSuspended())
            {
				SetTrayIcon(1);

				timerCore.Enabled = false;
				
				phoneState.Read();
                if (CheckForReminders(true))
                {
                    // A repeat time of -1 turns the alert off; the program then runs for the reboot alone.
                    if (!this.timer.Enabled && config.RepeatTime >= 0)
                    {
                        if (config.RepeatTime == 0)
                            timer.Interval = 300;
                        else
                            timer.Interval = config.RepeatTime * 60000 - 31500;
                        timer.Enabled = true;
                    }
                }
                else
                {
                    timer.Enabled = false;
                    if (!config.DisableStdLedBlinking)
                    {
                        Player.StopLED();
                        Player.VibrateStop();
                    }
                    else
                    {
						EnableLEDTimer(true);
                    }
                    if (notifyWindowOpened && (notifyDlg != null))
                    {
                        notifyWindowOpened = false;
                        notifyDlg.Close();
						notifyDlg = null ;
                    }
                }
            }
            else
            {
                timer.Enabled = false;
                phoneState.Read();
                if (!CheckForReminders(true))
                {
                    Player.StopLED();
                    if (config.DisableStdLedBlinking)
                    {
						EnableLEDTimer(! phoneState.IsFlightMode());
                    }
                }
                if (notifyWindowOpened && (notifyDlg != null))
                {
                    notifyWindowOpened = false;
                    notifyDlg.Close();
					notifyDlg = null ;
                }
                SetTrayIcon(2);
            }

            timerCore.Interval = 31000;
            timerCore.Enabled = true;

        }

        private void timer_Tick(object sender, EventArgs e)
        {
            this.reminderActivated = true;
            timerCore.Enabled = false;
            timer.Enabled = false;
            phoneState.Read();
            CheckForReminders(false);
            timerCore.Interval = 31000;
            timerCore.Enabled = true;
            this.reminderActivated = false;
        }

        private bool CheckForReminders(bool justCheck)
        {
            bool result = false ;
            bool testResult = false;
            int cnt = 0;

            if (!justCheck)
            {
                Player.VibrateStop();
                Player.StopLED();
            }

            if (config.RemindSMS && (phoneState.UnreadSMS > 0))
            {
                testResult = true;
                cnt += phoneState.UnreadSMS;
            }
            if (config.RemindMMS && (phoneState.UnreadMMS > 0))
            {
                testResult = true;
                cnt += phoneState.UnreadMMS;
            }
            if (config.RemindCall && (phoneState.MissedCall > 0))
            {
                testResult = true;
                cnt += phoneState.MissedCall;
            }
            if (config.RemindEmail && (phoneState.UnreadEmail > 0))
            {
				int cntEm = phoneState.UnreadEmail;
                if (config.IgnoreOutlookEmails && (phoneState.UnreadOutlookEmail > 0))
					cntEm = phoneState.UnreadEmail - phoneState.UnreadOutlookEmail;
				if (cntEm > 0)
				{
					testResult = true;
					cnt += cntEm;
				}
			}
            if (config.RemindVoicemail && (phoneState.UnreadVoicemail > 0))
            {
                testResult = true;
                cnt += phoneState.UnreadVoicemail;

            }
			if (config.RemindReminder && (phoneState.MissedReminder > 0))
			{
				testResult = true;
				cnt++;
			}

            result = testResult;

			// Override just-in-time as early as posible, to avoid visual blinking
			if (testResult && config.LEDAlert)
			{
				if (config.DisableStdLedBlinking)
				{
					//stop the thread
					EnableLEDTimer(false);
				}
				Player.StartLED();
			}

            if (!justCheck)
            {
				// Calculate repetition limitation
				if (limitRepetition && !testResult)
				{
					// reset the counter if nothing to alert,
					// so next time alerting will appear for at least one(1)
					// time !
					actRepeatCount = 0;
					// Reset a new events counter.
					lastEventCount = 0;
				}
				
				// if "custom repetition" enabled ...
				if (limitRepetition)
				{
					// ... reset events counter if new event has appeared ...
					if (testResult && (cnt != lastEventCount))
					{
						// ... and rezet the actual repetition counter ...
						actRepeatCount = 0;
						lastEventCount = cnt;
					}
				}
				
				// if "custom repetition" enabled ...
				if (limitRepetition)
				{
					if (testResult)
					{
						// ... inc. the counter, or break if done.
						if (actRepeatCount >= repeatCount)
							testResult = false;
						else
							actRepeatCount++;
					}
				}
            }
            else
            {
                // while not(justCheck) = not timer fired (but a regular periodic check) ...
                if (!testResult)
                {
                    // ... and no pending notifications detected, reset the counters; this keeps all clean.
                    actRepeatCount = 0;
					lastEventCount = 0;
                }
            }

            if (!justCheck)
            {
				if (testResult && phoneState.IsActiveCall())
					testResult = false ;
			}
			if (!justCheck)
			{
				try
				{
					if (testResult)
					{
						bool doVibrate = config.Vibration;
						if (doVibrate)
							doVibrate = phoneState.Vibrate;
						if (config.ForceVibration)
							doVibrate = true;

						if (config.PathToSound.Length > 0)
						{
							if (File.Exists(config.PathToSound))
							{
								if (config.ManualVolume && (config.ManualVolumeValue > 0))
								{
									long actualVolume = config.ManualVolumeValue * 858993459 /* 0xFFFFFFFF / 0x05 */;
									player.Sound = config.PathToSound;
									player.Volume = actualVolume;
									player.PlaySoundAndVibrate(doVibrate);
								}
								else if (! config.ManualVolume && phoneState.VolumeLevel > 0)
								{
									long actualVolume = phoneState.VolumeLevel * 858993459 /* 0xFFFFFFFF / 0x05 */;
									player.Sound = config.PathToSound;
									player.Volume = actualVolume;
									player.PlaySoundAndVibrate(doVibrate);
								}
								else if (doVibrate)
								{
									Player.VibrateStart();
								}
							}
							else if (doVibrate)
							{
								Player.VibrateStart();
							}
						}
						else if (doVibrate)
						{
							Player.VibrateStart();
						}
					}
				}
				catch (Exception e1)
				{
					phoneState.LogEntry("Exception in CheckForReminders(play): \n" + e1.Message);
					MessageBox.Show("Exception CheckForReminders(play)\n" + e1.Message);
				}

				if (testResult && config.ShowWindow)
				{
					ShowNotifyWindow();
				}
			}
            return (result);
        }

		private void ShowNotifyWindow()
		{
					if (notifyWindowOpened && (notifyDlg != null))
					{
						notifyWindowOpened = false;
						notifyDlg.Close();
						notifyDlg = null;
					}
					string s = "";
					if (phoneState.MissedCall > 0)
					{
						s += lang.GetString("MISSEDCALL") + "  " + phoneState.MissedCall + "\n";
					}
					if (phoneState.UnreadSMS > 0)
					{
						s += lang.GetString("UNREADSMS") + "  " + phoneState.UnreadSMS + "\n";
					}
					if (phoneState.UnreadMMS > 0)
					{
						s += lang.GetString("UNREADMMS") + "  " + phoneState.UnreadMMS + "\n";
					}
					if (phoneState.UnreadEmail > 0)
					{
						s += lang.GetString("UNREADMAIL") + "  " + phoneState.UnreadEmail + "\n";
					}
					if (phoneState.UnreadVoicemail > 0)
					{
						s += lang.GetString("UNREADVOICEMAIL") + "  " + phoneState.UnreadVoicemail + "\n";
					}
					if (phoneState.MissedReminder > 0)
					{
						s += lang.GetString("MISSEDREM") + "\n";
					}
					notifyDlg = new NotifyDialog(this);
					notifyDlg.LabelText = s;

					notifyWindowOpened = true;
					notifyDlg.WindowState = FormWindowState.Maximized;
					notifyDlg.Text = lang.GetString("REMTITLE");

					notifyDlg.MenuCloseText = lang.GetString("MNU_CLOSE");
					notifyDlg.Show();

					// if reminder is not alarm, then ...
					bool doAlarm = true;
					if (phoneState.MissedReminder == 0)
						doAlarm = false ;

					if (!doAlarm)
					{
						// ... bring the dialog to the foreground.
						notifyDlg.Capture = true;
						IntPtr hWnd = OpenNETCF.Win32.Win32Window.GetCapture();
						notifyDlg.Capture = false;
						OpenNETCF.Win32.Win32Window.SetForegroundWindow(hWnd);
						notifyDlg.Focus();
					}
		}

        private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
			this.stopLedThread = true ;
			SetTrayIcon(0);
            Player.VibrateStop();
            Player.StopLED();
            timer.Enabled = false;
        }

        private void MainForm_Closed(object sender, EventArgs e)
        {
			this.stopLedThread = true ;
			SetTrayIcon(0);
            Player.VibrateStop();
            Player.StopLED();
            timer.Enabled = false;
        }

        protected override void OnClosed(EventArgs e)
        {
			this.stopLedThread = true ;
			SetTrayIcon(0);
            Player.VibrateStop();
            Player.StopLED();
            timer.Enabled = false;
            base.OnClosed(e);
        }

        private void menuExit_Click(object sender, EventArgs e)
        {
            Player.VibrateStop();
            Player.StopLED();
			Close();
		}

        private void SwitchFlightMode(bool fmOn) {
            Tapi tapi = null ;
			try {
                tapi = new Tapi();
				tapi.Initialize();
				LINEDEVCAPS ldc = new LINEDEVCAPS(1024);
				ldc.Store();
                int ver = tapi.NegotiateVersion(0);
				int err = NativeTapi.lineGetDevCaps(tapi.hLineApp, 0, ver, 0, ldc.Data);
				Line l = tapi.CreateLine(0, LINEMEDIAMODE.DATAMODEM , LINECALLPRIVILEGE.OWNER);
				LINEOPERATOR lo  = new LINEOPERATOR();
				byte[] loData = new byte[lo.SizeOf] ;
				err = CellTSP.lineGetCurrentOperator(l.hLine , loData);
				ByteCopy.ByteArrayToStruct(loData, lo);
				phoneState.LogEntry("Current Operator: " + err.ToString() + " - " + lo.LongName + " HLine:" + l.hLine.ToInt32().ToString());
				if (fmOn)
				{
					err = CellTSP.lineUnregister(l.hLine);
					phoneState.LogEntry("Unregister line: " + err.ToString());
					err = CellTSP.lineSetEquipmentState(l.hLine , 1);
					phoneState.LogEntry("Equipment state to MINIMUM: " + err.ToString());
				}
				else
				{
					err = CellTSP.lineSetEquipmentState(l.hLine , 5);
					// PIN code
					if ((config.UsePin) && (config.Pin.Length > 0))
					{
						Sim sim = new Sim();
						sim.UnlockSim(config.Pin);

					}
					err = CellTSP.lineRegister(l.hLine , 1 , null , 0);
				}
			}
			catch (Exception e) 
			{
				phoneState.LogEntry("Exception in SwitchFlightMode(" + fmOn.ToString() + "): \n" + e.Message);
			}
			finally {
				if(tapi != null) {
					tapi.Shutdown();
				}
			}
		}

		private void menuTest_Click(object sender, EventArgs e)
		{
			timer_Tick(sender, e);
		}

		private string GetGeneralInfo(Line l)
		{
			string s;
			// use LINEGENERALINFO
			byte[] dataBlock = new byte[512];
			BitConverter.GetBytes(512).CopyTo(dataBlock, 0);
			lineGetGeneralInfo(l.hLine, dataBlock);
			int ns = BitConverter.ToInt32(dataBlock, 36);
			int no = BitConverter.ToInt32(dataBlock, 40);
			s = Encoding.Unicode.GetString(dataBlock, no, ns);
			s = s.Substring(0 , s.IndexOf('\0'));
			return s;
		}

		[StructLayoutAttribute(LayoutKind.Sequential)]
		public struct MENUITEMINFO
		{
			public UInt32 cbSize;
			public UInt32 fMask;
			public UInt32 fType;
			public UInt32 fState;
			public UInt32 wID;
			public IntPtr hSubMenu;
			public IntPtr hbmpChecked;
			public IntPtr hbmpUnchecked;
			public IntPtr dwTypeData;
			public IntPtr dwItemData;
			public UInt32 cch;
			public IntPtr hbmpItem;
		};
		internal struct NLED_SETTINGS_INFO
		{
			public int LedNum;
			public int OffOnBlink;
			public int TotalCycleTime;
			public int OnTime;
			public int OffTime;
			public int MetaCycleOn;
			public int MetaCycleOff;
		};

		[DllImport("coredll.dll")]
		private static extern bool NLedSetDevice(short nID, ref MainForm.NLED_SETTINGS_INFO pOutput);

		[DllImport("coredll.dll")]
		private static extern IntPtr GetWindow(IntPtr hWnd, int uCmd);

		[DllImport("coredll.dll", SetLastError = true)]
		private static extern int GetModuleFileName(IntPtr hModule, byte[] lpFilename, int nSize);

		[DllImport("coredll.dll", SetLastError = true)]
		private static extern int GetWindowThreadProcessId(IntPtr hWnd, ref int lpdwProcessId);

		[DllImport("coredll.dll")]
		public static extern IntPtr GetDesktopWindow();


		[DllImport("aygshell.dll")]
		public static extern IntPtr SHFindMenuBar(IntPtr hwnd);

		[DllImport("coredll.dll")]
		private static extern bool GetMenuItemInfo(IntPtr menu, uint item, bool byPosition, ref MainForm.MENUITEMINFO itemInfo);

		[DllImport("coredll.dll")]
		internal static extern IntPtr LoadIcon(
			IntPtr hInst,
			string IconName);

		[DllImport("coredll.dll")]
		internal static extern IntPtr GetModuleHandle(
			string lpModuleName);

		[DllImport("coredll")]
		private static extern IntPtr ImageList_GetIcon(IntPtr himl, int i, uint flags);

        internal void SetTrayIcon(int mode)
        {
            int ic = 0;

            if (config.UseTrayIcon)
            {
                if (mode == 0)
                {
                    this.nicon.Visible = false;
                    this.nicon.IconHandle = IntPtr.Zero;
                    currentIconId = -1;
                }

                if (mode == 1)
                    ic = 0;
                if (mode == 2)
                    ic = 1;

                    if ((mode > 0) && (ic != currentIconId))
                    {
                        this.nicon.Visible = false;
                        this.nicon.IconHandle = IntPtr.Zero;

                        this.treeView.Capture = true;
                        IntPtr hWnd = OpenNETCF.Win32.Win32Window.GetCapture();
                        this.treeView.Capture = false;

                        IntPtr himl = OpenNETCF.Win32.Win32Window.SendMessage(hWnd , TVM_GETIMAGELIST, 0, 0);

                        IntPtr hIcon = ImageList_GetIcon(himl , ic , 0x0000); // ILD_NORMAL
                        
                        nicon.IconHandle = hIcon;
                        nicon.Visible = true;
                        currentIconId = ic ;
                    }
            }
        }

		private void RecheckLicense()
		{
			if (config.e1hx086Uq9LI() == "o")
			{
				aTimer.Enabled=false;
				licenseTimer.Enabled = false;
				return;
			}
			if (config.e1hx086Uq9LI() == "~")
			{
				aTimer.Enabled=false;
				aTimer.Interval = 6979;
				aTimer.Enabled=true;
			}
		}

		private void ATimerTick(object sender, System.EventArgs e)
		{
			this.aTimer.Enabled=false;
			config.MarkSetup();
			string emsg = this.lang.GetString("MSG_INVALIDLICENSE") + " " + this.lang.GetString("ABOUTTEXT");
			ConfirmDialog cDlg = new ConfirmDialog(this, -1, this.lang);
				cDlg.ShowDialog();
				throw new ArgumentException("~DF~" + emsg);
		}

		private void Aurora()
		{
			if (config.e1hx086Uq9LI() == "o")
			{
				aTimer.Enabled=false;
				licenseTimer.Enabled = false;
				return;
			}
			if (config.e1hx086Uq9LI() == "~")
			{
				aTimer.Enabled=false;
				aTimer.Interval = 7458;
				aTimer.Enabled=true;
			}
		}

		private void MainForm_Load(object sender, EventArgs e)
		{
			base.Visible = false ;
			/////////////////////////////////////////
			// Initialize TAPI
			try {
				Tapi tapi = new Tapi();
			}
			catch(Exception X) {
				phoneState.LogEntry("Initializing TAPI exception: \n" + X.Message);
			}

			actRepeatCount = 0;
			lastEventCount = 0;
			isTimeSuspend = false;
			currentIconId = -1;
			FillImageList();
			messageWin = new SelvaTec.Mobile.DontForget.Admin.MessageWin(this);

			reminderActivated = false ;

            lang = new Locale();
			lang.Language = config.Language ;
			if (!lang.InitUserLocale(config.Language))
			{
				lang.Language = "EN";
				phoneState.LogEntry("Locale language explicitly set to: " + lang.Language);
			}
            else
				phoneState.LogEntry("Locale language set to: " + lang.Language);
		
            	InitTimeSuspend();

			limitRepetition = config.LimitRepetitionRate;
			repeatCount = config.RepetitionRate;

			if (!config.Configured)
			{
				string s = this.lang.GetString("MSG_RUNADMIN");
				MessageBox.Show(s, "DontForget", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
				phoneState.LogEntry("Not configured! Run the Admin first. Now closing ...");
				base.Close();
			}
			else
			{
				if (IsSuspended())
				{
					phoneState.LogEntry("DontForget is initially in suspended state.");
					SetTrayIcon(2);
				}
				else
					SetTrayIcon(1);

	            timerCore.Interval = 31000;
				timerCore.Enabled = true;
			}

            if (config.Configured && config.DisableStdLedBlinking)
			{
				//start the timer
				ledDelay = config.LedBlinkingRate ;
				EnableLEDTimer(true);
				phoneState.LogEntry("DisableStdLedBlinking is enabled, starting working thread.");
			}

			Thread.CurrentThread.Priority = ThreadPriority.Normal ;

			Aurora();

			// After reboot steps
			doAfterRebootSteps = false;
			if (config.RebootState == 1)
			{
				phoneState.LogEntry("After-reboot state determined");
				config.RebootState = 0;
				doAfterRebootSteps = true;
				phoneState.LogEntry("After-reboot steps will be perfomed in 30 sec.");
			}

			phoneState.LogEntry("Initialization - Phase 2/2 complete. DontForget is running now.");
			phoneState.LogEntry("-------------------------------------------------------------------");
		}

		private void LicenseTimer_Tick(object sender, EventArgs e)
		{
			licenseTimer.Enabled=false;
			if (!this.aTimer.Enabled)
				this.RecheckLicense() ;
			licenseTimer.Interval = 13 * 60000;
			licenseTimer.Enabled = true ;
		}
	}
}
