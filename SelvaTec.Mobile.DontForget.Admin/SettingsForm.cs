/*
 * Edits the DontForget settings on the device through a tabbed form that works on one shared
 * Configuration object. The constructor reads the stored values, and the Load handler fills the
 * profile lists and the language menu. LoadSettings then copies the values into the controls, and
 * Localize gives every tagged control and menu its text in the current language. Changes stay in
 * the controls, in the rebootDays field and in config.Language until Menu Save runs SaveSettings,
 * which copies everything back and writes it with config.Save. Exit closes the form without
 * saving.
 */
namespace SelvaTec.Mobile.DontForget.Admin
{
	using System;
	using System.Drawing;
	using System.IO;
	using System.Windows.Forms;
	using SelvaTec.Mobile.DontForget.Core;

	/// <summary>
	/// The Admin's main form: every setting of the main program, saved with Menu Save.
	/// </summary>
	public class SettingsForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItemSave;
		private System.Windows.Forms.MenuItem menuItemMenu;
		private System.Windows.Forms.MenuItem menuItemTest;
		private System.Windows.Forms.MenuItem menuItemRegister;
		private System.Windows.Forms.MenuItem menuItemDays;
		private System.Windows.Forms.MenuItem menuItemLanguage;
		private System.Windows.Forms.MenuItem menuItemExit;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tabPageRemind;
		private System.Windows.Forms.CheckBox checkBoxCall;
		private System.Windows.Forms.CheckBox checkBoxSMS;
		private System.Windows.Forms.CheckBox checkBoxMMS;
		private System.Windows.Forms.CheckBox checkBoxEmail;
		private System.Windows.Forms.CheckBox checkBoxIgnoreOutlook;
		private System.Windows.Forms.CheckBox checkBoxVoicemail;
		private System.Windows.Forms.CheckBox checkBoxReminder;
		private System.Windows.Forms.TabPage tabPageAlert;
		private System.Windows.Forms.Label labelRepeat;
		private System.Windows.Forms.NumericUpDown numericRepeat;
		private System.Windows.Forms.CheckBox checkBoxLimit;
		private System.Windows.Forms.NumericUpDown numericLimit;
		private System.Windows.Forms.Label labelSound;
		private System.Windows.Forms.TextBox textBoxSound;
		private System.Windows.Forms.CheckBox checkBoxManualVolume;
		private System.Windows.Forms.NumericUpDown numericVolume;
		private System.Windows.Forms.CheckBox checkBoxVibrate;
		private System.Windows.Forms.CheckBox checkBoxForceVibrate;
		private System.Windows.Forms.CheckBox checkBoxLED;
		private System.Windows.Forms.CheckBox checkBoxNoStdLed;
		private System.Windows.Forms.NumericUpDown numericLedRate;
		private System.Windows.Forms.CheckBox checkBoxWindow;
		private System.Windows.Forms.CheckBox checkBoxTrayIcon;
		private System.Windows.Forms.TabPage tabPageSuspend;
		private System.Windows.Forms.CheckBox checkBoxFlightMode;
		private System.Windows.Forms.CheckBox checkBoxProfile;
		private System.Windows.Forms.ComboBox comboBoxProfile;
		private System.Windows.Forms.CheckBox checkBoxTimeSuspend;
		private System.Windows.Forms.DateTimePicker dateTimePickerFrom;
		private System.Windows.Forms.DateTimePicker dateTimePickerTo;
		private System.Windows.Forms.CheckBox checkBoxRunFrom;
		private System.Windows.Forms.TextBox textBoxRunFrom;
		private System.Windows.Forms.CheckBox checkBoxProfileFrom;
		private System.Windows.Forms.ComboBox comboBoxProfileFrom;
		private System.Windows.Forms.CheckBox checkBoxSwitchOff;
		private System.Windows.Forms.CheckBox checkBoxFlightFrom;
		private System.Windows.Forms.CheckBox checkBoxRunTo;
		private System.Windows.Forms.TextBox textBoxRunTo;
		private System.Windows.Forms.CheckBox checkBoxProfileTo;
		private System.Windows.Forms.ComboBox comboBoxProfileTo;
		private System.Windows.Forms.CheckBox checkBoxFlightTo;
		private System.Windows.Forms.TabPage tabPageReboot;
		private System.Windows.Forms.CheckBox checkBoxReboot;
		private System.Windows.Forms.DateTimePicker dateTimePickerReboot;
		private System.Windows.Forms.Label labelDays;
		private System.Windows.Forms.CheckBox checkBoxPin;
		private System.Windows.Forms.TextBox textBoxPin;
		/// <summary>
		/// Shared by load, save, the language menu and the Test and Register dialogs; it is read
		/// once in the constructor.
		/// </summary>
		private Configuration config;
		private PhoneState phoneState;
		private Locale lang;
		/// <summary>
		/// The reboot-day string shown in labelDays, changed only by the Days dialog and written to
		/// config only on Save.
		/// </summary>
		private string rebootDays;

		/// <summary>
		/// The configuration is read before PhoneState is built, so PhoneState receives the stored
		/// values; if the user's locale cannot be set up, the language falls back to "EN".
		/// </summary>
		public SettingsForm()
		{
			InitializeComponent();
			config = new Configuration();
			config.Read();
			phoneState = new PhoneState(config);
			lang = new Locale();
			if (!lang.InitUserLocale(config.Language))
				lang.Language = "EN";
		}

		static void Main()
		{
			Application.Run(new SettingsForm());
		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Each Tag holds a key into the language file, and Localize replaces the control's Text
		/// with that key's string. Controls without a Tag keep what LoadSettings puts in them, such
		/// as labelDays with its day names.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemSave = new System.Windows.Forms.MenuItem();
			this.menuItemMenu = new System.Windows.Forms.MenuItem();
			this.menuItemTest = new System.Windows.Forms.MenuItem();
			this.menuItemRegister = new System.Windows.Forms.MenuItem();
			this.menuItemDays = new System.Windows.Forms.MenuItem();
			this.menuItemLanguage = new System.Windows.Forms.MenuItem();
			this.menuItemExit = new System.Windows.Forms.MenuItem();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabPageRemind = new System.Windows.Forms.TabPage();
			this.checkBoxCall = new System.Windows.Forms.CheckBox();
			this.checkBoxSMS = new System.Windows.Forms.CheckBox();
			this.checkBoxMMS = new System.Windows.Forms.CheckBox();
			this.checkBoxEmail = new System.Windows.Forms.CheckBox();
			this.checkBoxIgnoreOutlook = new System.Windows.Forms.CheckBox();
			this.checkBoxVoicemail = new System.Windows.Forms.CheckBox();
			this.checkBoxReminder = new System.Windows.Forms.CheckBox();
			this.tabPageAlert = new System.Windows.Forms.TabPage();
			this.labelRepeat = new System.Windows.Forms.Label();
			this.numericRepeat = new System.Windows.Forms.NumericUpDown();
			this.checkBoxLimit = new System.Windows.Forms.CheckBox();
			this.numericLimit = new System.Windows.Forms.NumericUpDown();
			this.labelSound = new System.Windows.Forms.Label();
			this.textBoxSound = new System.Windows.Forms.TextBox();
			this.checkBoxManualVolume = new System.Windows.Forms.CheckBox();
			this.numericVolume = new System.Windows.Forms.NumericUpDown();
			this.checkBoxVibrate = new System.Windows.Forms.CheckBox();
			this.checkBoxForceVibrate = new System.Windows.Forms.CheckBox();
			this.checkBoxLED = new System.Windows.Forms.CheckBox();
			this.checkBoxNoStdLed = new System.Windows.Forms.CheckBox();
			this.numericLedRate = new System.Windows.Forms.NumericUpDown();
			this.checkBoxWindow = new System.Windows.Forms.CheckBox();
			this.checkBoxTrayIcon = new System.Windows.Forms.CheckBox();
			this.tabPageSuspend = new System.Windows.Forms.TabPage();
			this.checkBoxFlightMode = new System.Windows.Forms.CheckBox();
			this.checkBoxProfile = new System.Windows.Forms.CheckBox();
			this.comboBoxProfile = new System.Windows.Forms.ComboBox();
			this.checkBoxTimeSuspend = new System.Windows.Forms.CheckBox();
			this.dateTimePickerFrom = new System.Windows.Forms.DateTimePicker();
			this.dateTimePickerTo = new System.Windows.Forms.DateTimePicker();
			this.checkBoxRunFrom = new System.Windows.Forms.CheckBox();
			this.textBoxRunFrom = new System.Windows.Forms.TextBox();
			this.checkBoxProfileFrom = new System.Windows.Forms.CheckBox();
			this.comboBoxProfileFrom = new System.Windows.Forms.ComboBox();
			this.checkBoxSwitchOff = new System.Windows.Forms.CheckBox();
			this.checkBoxFlightFrom = new System.Windows.Forms.CheckBox();
			this.checkBoxRunTo = new System.Windows.Forms.CheckBox();
			this.textBoxRunTo = new System.Windows.Forms.TextBox();
			this.checkBoxProfileTo = new System.Windows.Forms.CheckBox();
			this.comboBoxProfileTo = new System.Windows.Forms.ComboBox();
			this.checkBoxFlightTo = new System.Windows.Forms.CheckBox();
			this.tabPageReboot = new System.Windows.Forms.TabPage();
			this.checkBoxReboot = new System.Windows.Forms.CheckBox();
			this.dateTimePickerReboot = new System.Windows.Forms.DateTimePicker();
			this.labelDays = new System.Windows.Forms.Label();
			this.checkBoxPin = new System.Windows.Forms.CheckBox();
			this.textBoxPin = new System.Windows.Forms.TextBox();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.Add(this.menuItemSave);
			this.mainMenu.MenuItems.Add(this.menuItemMenu);
			// 
			// menuItemSave
			// 
			this.menuItemSave.Tag = "MNU_SAVE";
			this.menuItemSave.Click += new System.EventHandler(this.menuItemSave_Click);
			// 
			// menuItemMenu
			// 
			this.menuItemMenu.Tag = "MNU_MENU";
			this.menuItemMenu.MenuItems.Add(this.menuItemTest);
			this.menuItemMenu.MenuItems.Add(this.menuItemRegister);
			this.menuItemMenu.MenuItems.Add(this.menuItemDays);
			this.menuItemMenu.MenuItems.Add(this.menuItemLanguage);
			this.menuItemMenu.MenuItems.Add(this.menuItemExit);
			// 
			// menuItemTest
			// 
			this.menuItemTest.Tag = "MNU_TEST";
			this.menuItemTest.Click += new System.EventHandler(this.menuItemTest_Click);
			// 
			// menuItemRegister
			// 
			this.menuItemRegister.Tag = "MNU_REGISTER";
			this.menuItemRegister.Click += new System.EventHandler(this.menuItemRegister_Click);
			// 
			// menuItemDays
			// 
			this.menuItemDays.Tag = "MNU_DAYS";
			this.menuItemDays.Click += new System.EventHandler(this.menuItemDays_Click);
			// 
			// menuItemLanguage
			// 
			this.menuItemLanguage.Tag = "MNU_LANGUAGE";
			// 
			// menuItemExit
			// 
			this.menuItemExit.Tag = "MNU_EXIT";
			this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.tabPageRemind);
			this.tabControl.Controls.Add(this.tabPageAlert);
			this.tabControl.Controls.Add(this.tabPageSuspend);
			this.tabControl.Controls.Add(this.tabPageReboot);
			this.tabControl.Location = new System.Drawing.Point(0, 0);
			this.tabControl.Size = new System.Drawing.Size(240, 268);
			// 
			// tabPageRemind
			// 
			this.tabPageRemind.Controls.Add(this.checkBoxCall);
			this.tabPageRemind.Controls.Add(this.checkBoxSMS);
			this.tabPageRemind.Controls.Add(this.checkBoxMMS);
			this.tabPageRemind.Controls.Add(this.checkBoxEmail);
			this.tabPageRemind.Controls.Add(this.checkBoxIgnoreOutlook);
			this.tabPageRemind.Controls.Add(this.checkBoxVoicemail);
			this.tabPageRemind.Controls.Add(this.checkBoxReminder);
			this.tabPageRemind.Tag = "TAB_REMIND";
			// 
			// checkBoxCall
			// 
			this.checkBoxCall.Location = new System.Drawing.Point(4, 4);
			this.checkBoxCall.Size = new System.Drawing.Size(230, 20);
			this.checkBoxCall.Tag = "LBL_CALL";
			// 
			// checkBoxSMS
			// 
			this.checkBoxSMS.Location = new System.Drawing.Point(4, 28);
			this.checkBoxSMS.Size = new System.Drawing.Size(230, 20);
			this.checkBoxSMS.Tag = "LBL_SMS";
			// 
			// checkBoxMMS
			// 
			this.checkBoxMMS.Location = new System.Drawing.Point(4, 52);
			this.checkBoxMMS.Size = new System.Drawing.Size(230, 20);
			this.checkBoxMMS.Tag = "LBL_MMS";
			// 
			// checkBoxEmail
			// 
			this.checkBoxEmail.Location = new System.Drawing.Point(4, 76);
			this.checkBoxEmail.Size = new System.Drawing.Size(230, 20);
			this.checkBoxEmail.Tag = "LBL_EMAIL";
			// 
			// checkBoxIgnoreOutlook
			// 
			this.checkBoxIgnoreOutlook.Location = new System.Drawing.Point(20, 100);
			this.checkBoxIgnoreOutlook.Size = new System.Drawing.Size(214, 20);
			this.checkBoxIgnoreOutlook.Tag = "LBL_IGNOREOUTLOOK";
			// 
			// checkBoxVoicemail
			// 
			this.checkBoxVoicemail.Location = new System.Drawing.Point(4, 124);
			this.checkBoxVoicemail.Size = new System.Drawing.Size(230, 20);
			this.checkBoxVoicemail.Tag = "LBL_VOICEMAIL";
			// 
			// checkBoxReminder
			// 
			this.checkBoxReminder.Location = new System.Drawing.Point(4, 148);
			this.checkBoxReminder.Size = new System.Drawing.Size(230, 20);
			this.checkBoxReminder.Tag = "LBL_REMINDER";
			// 
			// tabPageAlert
			// 
			this.tabPageAlert.Controls.Add(this.labelRepeat);
			this.tabPageAlert.Controls.Add(this.numericRepeat);
			this.tabPageAlert.Controls.Add(this.checkBoxLimit);
			this.tabPageAlert.Controls.Add(this.numericLimit);
			this.tabPageAlert.Controls.Add(this.labelSound);
			this.tabPageAlert.Controls.Add(this.textBoxSound);
			this.tabPageAlert.Controls.Add(this.checkBoxManualVolume);
			this.tabPageAlert.Controls.Add(this.numericVolume);
			this.tabPageAlert.Controls.Add(this.checkBoxVibrate);
			this.tabPageAlert.Controls.Add(this.checkBoxForceVibrate);
			this.tabPageAlert.Controls.Add(this.checkBoxLED);
			this.tabPageAlert.Controls.Add(this.checkBoxNoStdLed);
			this.tabPageAlert.Controls.Add(this.numericLedRate);
			this.tabPageAlert.Controls.Add(this.checkBoxWindow);
			this.tabPageAlert.Controls.Add(this.checkBoxTrayIcon);
			this.tabPageAlert.Tag = "TAB_ALERT";
			// 
			// labelRepeat
			// 
			this.labelRepeat.Location = new System.Drawing.Point(4, 6);
			this.labelRepeat.Size = new System.Drawing.Size(170, 18);
			this.labelRepeat.Tag = "LBL_REPEAT";
			// 
			// numericRepeat
			// 
			this.numericRepeat.Location = new System.Drawing.Point(180, 4);
			this.numericRepeat.Size = new System.Drawing.Size(50, 20);
			this.numericRepeat.Minimum = new decimal(new int[] { 1, 0, 0, -2147483648 });
			this.numericRepeat.Maximum = new decimal(999);
			// 
			// checkBoxLimit
			// 
			this.checkBoxLimit.Location = new System.Drawing.Point(4, 28);
			this.checkBoxLimit.Size = new System.Drawing.Size(170, 20);
			this.checkBoxLimit.Tag = "LBL_LIMIT";
			// 
			// numericLimit
			// 
			this.numericLimit.Location = new System.Drawing.Point(180, 28);
			this.numericLimit.Size = new System.Drawing.Size(50, 20);
			this.numericLimit.Minimum = new decimal(1);
			this.numericLimit.Maximum = new decimal(99);
			// 
			// labelSound
			// 
			this.labelSound.Location = new System.Drawing.Point(4, 54);
			this.labelSound.Size = new System.Drawing.Size(80, 18);
			this.labelSound.Tag = "LBL_SOUND";
			// 
			// textBoxSound
			// 
			this.textBoxSound.Location = new System.Drawing.Point(84, 52);
			this.textBoxSound.Size = new System.Drawing.Size(150, 20);
			// 
			// checkBoxManualVolume
			// 
			this.checkBoxManualVolume.Location = new System.Drawing.Point(4, 76);
			this.checkBoxManualVolume.Size = new System.Drawing.Size(170, 20);
			this.checkBoxManualVolume.Tag = "LBL_MANUALVOLUME";
			// 
			// numericVolume
			// 
			this.numericVolume.Location = new System.Drawing.Point(180, 76);
			this.numericVolume.Size = new System.Drawing.Size(50, 20);
			this.numericVolume.Minimum = new decimal(0);
			this.numericVolume.Maximum = new decimal(5);
			// 
			// checkBoxVibrate
			// 
			this.checkBoxVibrate.Location = new System.Drawing.Point(4, 100);
			this.checkBoxVibrate.Size = new System.Drawing.Size(110, 20);
			this.checkBoxVibrate.Tag = "LBL_VIBRATE";
			// 
			// checkBoxForceVibrate
			// 
			this.checkBoxForceVibrate.Location = new System.Drawing.Point(118, 100);
			this.checkBoxForceVibrate.Size = new System.Drawing.Size(116, 20);
			this.checkBoxForceVibrate.Tag = "LBL_FORCEVIBRATE";
			// 
			// checkBoxLED
			// 
			this.checkBoxLED.Location = new System.Drawing.Point(4, 124);
			this.checkBoxLED.Size = new System.Drawing.Size(230, 20);
			this.checkBoxLED.Tag = "LBL_LED";
			// 
			// checkBoxNoStdLed
			// 
			this.checkBoxNoStdLed.Location = new System.Drawing.Point(4, 148);
			this.checkBoxNoStdLed.Size = new System.Drawing.Size(170, 20);
			this.checkBoxNoStdLed.Tag = "LBL_NOSTDLED";
			// 
			// numericLedRate
			// 
			this.numericLedRate.Location = new System.Drawing.Point(180, 148);
			this.numericLedRate.Size = new System.Drawing.Size(50, 20);
			this.numericLedRate.Minimum = new decimal(0);
			this.numericLedRate.Maximum = new decimal(99);
			// 
			// checkBoxWindow
			// 
			this.checkBoxWindow.Location = new System.Drawing.Point(4, 172);
			this.checkBoxWindow.Size = new System.Drawing.Size(110, 20);
			this.checkBoxWindow.Tag = "LBL_WINDOW";
			// 
			// checkBoxTrayIcon
			// 
			this.checkBoxTrayIcon.Location = new System.Drawing.Point(118, 172);
			this.checkBoxTrayIcon.Size = new System.Drawing.Size(116, 20);
			this.checkBoxTrayIcon.Tag = "LBL_TRAYICON";
			// 
			// tabPageSuspend
			// 
			this.tabPageSuspend.Controls.Add(this.checkBoxFlightMode);
			this.tabPageSuspend.Controls.Add(this.checkBoxProfile);
			this.tabPageSuspend.Controls.Add(this.comboBoxProfile);
			this.tabPageSuspend.Controls.Add(this.checkBoxTimeSuspend);
			this.tabPageSuspend.Controls.Add(this.dateTimePickerFrom);
			this.tabPageSuspend.Controls.Add(this.dateTimePickerTo);
			this.tabPageSuspend.Controls.Add(this.checkBoxRunFrom);
			this.tabPageSuspend.Controls.Add(this.textBoxRunFrom);
			this.tabPageSuspend.Controls.Add(this.checkBoxProfileFrom);
			this.tabPageSuspend.Controls.Add(this.comboBoxProfileFrom);
			this.tabPageSuspend.Controls.Add(this.checkBoxSwitchOff);
			this.tabPageSuspend.Controls.Add(this.checkBoxFlightFrom);
			this.tabPageSuspend.Controls.Add(this.checkBoxRunTo);
			this.tabPageSuspend.Controls.Add(this.textBoxRunTo);
			this.tabPageSuspend.Controls.Add(this.checkBoxProfileTo);
			this.tabPageSuspend.Controls.Add(this.comboBoxProfileTo);
			this.tabPageSuspend.Controls.Add(this.checkBoxFlightTo);
			this.tabPageSuspend.Tag = "TAB_SUSPEND";
			// 
			// checkBoxFlightMode
			// 
			this.checkBoxFlightMode.Location = new System.Drawing.Point(4, 4);
			this.checkBoxFlightMode.Size = new System.Drawing.Size(230, 20);
			this.checkBoxFlightMode.Tag = "LBL_FLIGHTMODE";
			// 
			// checkBoxProfile
			// 
			this.checkBoxProfile.Location = new System.Drawing.Point(4, 28);
			this.checkBoxProfile.Size = new System.Drawing.Size(100, 20);
			this.checkBoxProfile.Tag = "LBL_PROFILE";
			// 
			// comboBoxProfile
			// 
			this.comboBoxProfile.Location = new System.Drawing.Point(108, 28);
			this.comboBoxProfile.Size = new System.Drawing.Size(126, 20);
			this.comboBoxProfile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			// 
			// checkBoxTimeSuspend
			// 
			this.checkBoxTimeSuspend.Location = new System.Drawing.Point(4, 52);
			this.checkBoxTimeSuspend.Size = new System.Drawing.Size(120, 20);
			this.checkBoxTimeSuspend.Tag = "LBL_WINDOWTIME";
			// 
			// dateTimePickerFrom
			// 
			this.dateTimePickerFrom.Location = new System.Drawing.Point(126, 52);
			this.dateTimePickerFrom.Size = new System.Drawing.Size(54, 20);
			this.dateTimePickerFrom.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dateTimePickerFrom.CustomFormat = "HH:mm";
			this.dateTimePickerFrom.ShowUpDown = true;
			// 
			// dateTimePickerTo
			// 
			this.dateTimePickerTo.Location = new System.Drawing.Point(182, 52);
			this.dateTimePickerTo.Size = new System.Drawing.Size(54, 20);
			this.dateTimePickerTo.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dateTimePickerTo.CustomFormat = "HH:mm";
			this.dateTimePickerTo.ShowUpDown = true;
			// 
			// checkBoxRunFrom
			// 
			this.checkBoxRunFrom.Location = new System.Drawing.Point(4, 76);
			this.checkBoxRunFrom.Size = new System.Drawing.Size(104, 20);
			this.checkBoxRunFrom.Tag = "LBL_RUNFROM";
			// 
			// textBoxRunFrom
			// 
			this.textBoxRunFrom.Location = new System.Drawing.Point(108, 76);
			this.textBoxRunFrom.Size = new System.Drawing.Size(126, 20);
			// 
			// checkBoxProfileFrom
			// 
			this.checkBoxProfileFrom.Location = new System.Drawing.Point(4, 100);
			this.checkBoxProfileFrom.Size = new System.Drawing.Size(104, 20);
			this.checkBoxProfileFrom.Tag = "LBL_PROFILEFROM";
			// 
			// comboBoxProfileFrom
			// 
			this.comboBoxProfileFrom.Location = new System.Drawing.Point(108, 100);
			this.comboBoxProfileFrom.Size = new System.Drawing.Size(126, 20);
			this.comboBoxProfileFrom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			// 
			// checkBoxSwitchOff
			// 
			this.checkBoxSwitchOff.Location = new System.Drawing.Point(4, 124);
			this.checkBoxSwitchOff.Size = new System.Drawing.Size(230, 20);
			this.checkBoxSwitchOff.Tag = "LBL_SWITCHOFF";
			// 
			// checkBoxFlightFrom
			// 
			this.checkBoxFlightFrom.Location = new System.Drawing.Point(4, 148);
			this.checkBoxFlightFrom.Size = new System.Drawing.Size(230, 20);
			this.checkBoxFlightFrom.Tag = "LBL_FLIGHTFROM";
			// 
			// checkBoxRunTo
			// 
			this.checkBoxRunTo.Location = new System.Drawing.Point(4, 172);
			this.checkBoxRunTo.Size = new System.Drawing.Size(104, 20);
			this.checkBoxRunTo.Tag = "LBL_RUNTO";
			// 
			// textBoxRunTo
			// 
			this.textBoxRunTo.Location = new System.Drawing.Point(108, 172);
			this.textBoxRunTo.Size = new System.Drawing.Size(126, 20);
			// 
			// checkBoxProfileTo
			// 
			this.checkBoxProfileTo.Location = new System.Drawing.Point(4, 196);
			this.checkBoxProfileTo.Size = new System.Drawing.Size(104, 20);
			this.checkBoxProfileTo.Tag = "LBL_PROFILETO";
			// 
			// comboBoxProfileTo
			// 
			this.comboBoxProfileTo.Location = new System.Drawing.Point(108, 196);
			this.comboBoxProfileTo.Size = new System.Drawing.Size(126, 20);
			this.comboBoxProfileTo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			// 
			// checkBoxFlightTo
			// 
			this.checkBoxFlightTo.Location = new System.Drawing.Point(4, 220);
			this.checkBoxFlightTo.Size = new System.Drawing.Size(230, 20);
			this.checkBoxFlightTo.Tag = "LBL_FLIGHTTO";
			// 
			// tabPageReboot
			// 
			this.tabPageReboot.Controls.Add(this.checkBoxReboot);
			this.tabPageReboot.Controls.Add(this.dateTimePickerReboot);
			this.tabPageReboot.Controls.Add(this.labelDays);
			this.tabPageReboot.Controls.Add(this.checkBoxPin);
			this.tabPageReboot.Controls.Add(this.textBoxPin);
			this.tabPageReboot.Tag = "TAB_REBOOT";
			// 
			// checkBoxReboot
			// 
			this.checkBoxReboot.Location = new System.Drawing.Point(4, 4);
			this.checkBoxReboot.Size = new System.Drawing.Size(120, 20);
			this.checkBoxReboot.Tag = "LBL_REBOOT";
			// 
			// dateTimePickerReboot
			// 
			this.dateTimePickerReboot.Location = new System.Drawing.Point(126, 4);
			this.dateTimePickerReboot.Size = new System.Drawing.Size(60, 20);
			this.dateTimePickerReboot.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dateTimePickerReboot.CustomFormat = "HH:mm";
			this.dateTimePickerReboot.ShowUpDown = true;
			// 
			// labelDays
			// 
			this.labelDays.Location = new System.Drawing.Point(4, 30);
			this.labelDays.Size = new System.Drawing.Size(230, 18);
			// 
			// checkBoxPin
			// 
			this.checkBoxPin.Location = new System.Drawing.Point(4, 54);
			this.checkBoxPin.Size = new System.Drawing.Size(120, 20);
			this.checkBoxPin.Tag = "LBL_PIN";
			// 
			// textBoxPin
			// 
			this.textBoxPin.Location = new System.Drawing.Point(126, 54);
			this.textBoxPin.Size = new System.Drawing.Size(60, 20);
			this.textBoxPin.PasswordChar = '*';
			// 
			// SettingsForm
			// 
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.tabControl);
			this.Menu = this.mainMenu;
			this.Text = "DontForget Admin";
			this.Load += new System.EventHandler(this.SettingsForm_Load);
		}
		#endregion

		/// <summary>
		/// The three profile combo boxes must be filled before LoadSettings, because SelectProfile
		/// finds the stored name among their items. Localize comes last so it can checkmark the
		/// language items built here.
		/// </summary>
		private void SettingsForm_Load(object sender, System.EventArgs e)
		{
			string[] profiles = phoneState.GetProfiles(true);
			comboBoxProfile.Items.AddRange(profiles);
			comboBoxProfileFrom.Items.AddRange(profiles);
			comboBoxProfileTo.Items.AddRange(profiles);
			if (Directory.Exists(Locale.LangFolder))
			{
				// Each .txt file becomes one language item: for "DE.txt" the code is "DE", and the
				// item text is that file's LANGNAME string plus "@DE".
				foreach (string file in Directory.GetFiles(Locale.LangFolder, "*.txt"))
				{
					string code = Path.GetFileNameWithoutExtension(file);
					Locale l = new Locale();
					l.InitUserLocale(code);
					DFMenuItem item = new DFMenuItem(l.GetString("LANGNAME") + "@" + code);
					item.Click += new System.EventHandler(this.menuItemLang_Click);
					menuItemLanguage.MenuItems.Add(item);
				}
			}
			LoadSettings();
			Localize();
		}

		/// <summary>Texts from the language file: each control's Tag names its key.</summary>
		private void Localize()
		{
			// Walks the whole control tree; menu items are not controls, so they are handled
			// separately below.
			LocalizeControls(this);
			foreach (MenuItem m in menuItemMenu.MenuItems)
				LocalizeMenu(m);
			LocalizeMenu(menuItemSave);
			LocalizeMenu(menuItemMenu);
			// Checkmarks only the item whose LangFile equals the current language.
			foreach (DFMenuItem item in menuItemLanguage.MenuItems)
				item.Checked = item.LangFile == lang.Language;
		}

		private void LocalizeControls(Control parent)
		{
			foreach (Control c in parent.Controls)
			{
				if (c.Tag != null)
					c.Text = lang.GetString((string)c.Tag);
				// Recursion reaches the tab pages inside tabControl and the controls inside each
				// page.
				LocalizeControls(c);
			}
		}

		private void LocalizeMenu(MenuItem m)
		{
			if (m.Tag != null)
				m.Text = lang.GetString((string)m.Tag);
		}

		private static void SelectProfile(ComboBox box, string name)
		{
			// A name that is not in the list, such as the empty default, gives IndexOf -1 and
			// leaves the box with no selection.
			box.SelectedIndex = box.Items.IndexOf(name);
		}

		private static string SelectedProfile(ComboBox box)
		{
			// No selection is stored as "", the same value the defaults use.
			return box.SelectedItem == null ? "" : (string)box.SelectedItem;
		}

		/// <summary>
		/// Each NumericUpDown throws if the stored value lies outside its Minimum and Maximum; for
		/// example, a ManualVolumeValue of 7 fails against the maximum of 5.
		/// </summary>
		private void LoadSettings()
		{
			checkBoxCall.Checked = config.RemindCall;
			checkBoxSMS.Checked = config.RemindSMS;
			checkBoxMMS.Checked = config.RemindMMS;
			checkBoxEmail.Checked = config.RemindEmail;
			checkBoxIgnoreOutlook.Checked = config.IgnoreOutlookEmails;
			checkBoxVoicemail.Checked = config.RemindVoicemail;
			checkBoxReminder.Checked = config.RemindReminder;
			numericRepeat.Value = config.RepeatTime;
			checkBoxLimit.Checked = config.LimitRepetitionRate;
			numericLimit.Value = config.RepetitionRate;
			textBoxSound.Text = config.PathToSound;
			checkBoxManualVolume.Checked = config.ManualVolume;
			numericVolume.Value = config.ManualVolumeValue;
			checkBoxVibrate.Checked = config.Vibration;
			checkBoxForceVibrate.Checked = config.ForceVibration;
			checkBoxLED.Checked = config.LEDAlert;
			checkBoxNoStdLed.Checked = config.DisableStdLedBlinking;
			numericLedRate.Value = config.LedBlinkingRate;
			checkBoxWindow.Checked = config.ShowWindow;
			checkBoxTrayIcon.Checked = config.UseTrayIcon;
			checkBoxFlightMode.Checked = config.SuspendInFlightMode;
			checkBoxProfile.Checked = config.SuspendInProfile;
			SelectProfile(comboBoxProfile, config.SuspendProfile);
			checkBoxTimeSuspend.Checked = config.TimeSuspend;
			// These time values come from Configuration.AsDT, which throws on a stored string that
			// is not "HH:mm".
			dateTimePickerFrom.Value = config.TSFromAsDT;
			dateTimePickerTo.Value = config.TSToAsDT;
			checkBoxRunFrom.Checked = config.TSExecuteFrom;
			textBoxRunFrom.Text = config.TSExecutePathFrom;
			checkBoxProfileFrom.Checked = config.TSSwitch2Profile;
			SelectProfile(comboBoxProfileFrom, config.TSSwitchProfile);
			checkBoxSwitchOff.Checked = config.TSSwitchOff;
			checkBoxFlightFrom.Checked = config.TSSwitch2FlightMode;
			checkBoxRunTo.Checked = config.TSExecuteTo;
			textBoxRunTo.Text = config.TSExecutePathTo;
			checkBoxProfileTo.Checked = config.TSSwitch2ProfileBack;
			SelectProfile(comboBoxProfileTo, config.TSSwitchProfileBack);
			checkBoxFlightTo.Checked = config.TSSwitchFlightModeOff;
			checkBoxReboot.Checked = config.AutoReboot;
			dateTimePickerReboot.Value = config.RebootTimeAsDT;
			rebootDays = config.RebootDays;
			labelDays.Text = SelectDaysDialog.GetDayNames(rebootDays);
			checkBoxPin.Checked = config.UsePin;
			textBoxPin.Text = config.Pin;
		}

		/// <summary>
		/// Path and PIN text is trimmed, and times are written back as "HH:mm" so AsDT can parse
		/// them again; a picker showing 07:05 becomes "07:05". config.Save also writes any language
		/// picked from the menu.
		/// </summary>
		private void SaveSettings()
		{
			config.RemindCall = checkBoxCall.Checked;
			config.RemindSMS = checkBoxSMS.Checked;
			config.RemindMMS = checkBoxMMS.Checked;
			config.RemindEmail = checkBoxEmail.Checked;
			config.IgnoreOutlookEmails = checkBoxIgnoreOutlook.Checked;
			config.RemindVoicemail = checkBoxVoicemail.Checked;
			config.RemindReminder = checkBoxReminder.Checked;
			config.RepeatTime = (int)numericRepeat.Value;
			config.LimitRepetitionRate = checkBoxLimit.Checked;
			config.RepetitionRate = (int)numericLimit.Value;
			config.PathToSound = textBoxSound.Text.Trim();
			config.ManualVolume = checkBoxManualVolume.Checked;
			config.ManualVolumeValue = (int)numericVolume.Value;
			config.Vibration = checkBoxVibrate.Checked;
			config.ForceVibration = checkBoxForceVibrate.Checked;
			config.LEDAlert = checkBoxLED.Checked;
			config.DisableStdLedBlinking = checkBoxNoStdLed.Checked;
			config.LedBlinkingRate = (int)numericLedRate.Value;
			config.ShowWindow = checkBoxWindow.Checked;
			config.UseTrayIcon = checkBoxTrayIcon.Checked;
			config.SuspendInFlightMode = checkBoxFlightMode.Checked;
			config.SuspendInProfile = checkBoxProfile.Checked;
			config.SuspendProfile = SelectedProfile(comboBoxProfile);
			config.TimeSuspend = checkBoxTimeSuspend.Checked;
			config.TSFrom = dateTimePickerFrom.Value.ToString("HH:mm");
			config.TSTo = dateTimePickerTo.Value.ToString("HH:mm");
			config.TSExecuteFrom = checkBoxRunFrom.Checked;
			config.TSExecutePathFrom = textBoxRunFrom.Text.Trim();
			config.TSSwitch2Profile = checkBoxProfileFrom.Checked;
			config.TSSwitchProfile = SelectedProfile(comboBoxProfileFrom);
			config.TSSwitchOff = checkBoxSwitchOff.Checked;
			config.TSSwitch2FlightMode = checkBoxFlightFrom.Checked;
			config.TSExecuteTo = checkBoxRunTo.Checked;
			config.TSExecutePathTo = textBoxRunTo.Text.Trim();
			config.TSSwitch2ProfileBack = checkBoxProfileTo.Checked;
			config.TSSwitchProfileBack = SelectedProfile(comboBoxProfileTo);
			config.TSSwitchFlightModeOff = checkBoxFlightTo.Checked;
			config.AutoReboot = checkBoxReboot.Checked;
			config.RebootTime = dateTimePickerReboot.Value.ToString("HH:mm");
			config.RebootDays = rebootDays;
			config.UsePin = checkBoxPin.Checked;
			config.Pin = textBoxPin.Text.Trim();
			config.Save();
		}

		private void menuItemSave_Click(object sender, System.EventArgs e)
		{
			SaveSettings();
		}

		private void menuItemTest_Click(object sender, System.EventArgs e)
		{
			// Tests with the current, unsaved control values; vibration is on if either vibrate
			// box is checked.
			TestDialog dlg = new TestDialog(textBoxSound.Text.Trim(), lang, checkBoxLED.Checked, checkBoxVibrate.Checked || checkBoxForceVibrate.Checked, config);
			dlg.ShowDialog();
		}

		private void menuItemRegister_Click(object sender, System.EventArgs e)
		{
			RegisterDialog dlg = new RegisterDialog(lang, config);
			dlg.ShowDialog();
		}

		private void menuItemDays_Click(object sender, System.EventArgs e)
		{
			SelectDaysDialog dlg = new SelectDaysDialog(rebootDays);
			// Only DialogResult.Yes takes the new days; any other result keeps the previous
			// string.
			if (dlg.ShowDialog() == DialogResult.Yes)
			{
				rebootDays = dlg.States;
				labelDays.Text = SelectDaysDialog.GetDayNames(rebootDays);
			}
		}

		private void menuItemLang_Click(object sender, System.EventArgs e)
		{
			DFMenuItem item = (DFMenuItem)sender;
			// Changes the language in memory and relabels the form at once; the choice is stored
			// only when Save runs.
			config.Language = item.LangFile;
			lang.Language = item.LangFile;
			Localize();
		}

		private void menuItemExit_Click(object sender, System.EventArgs e)
		{
			// Closes without asking, so unsaved changes are lost.
			this.Close();
		}
	}
}
