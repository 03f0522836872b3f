/*
 * Dialog for trying out an alarm's sound, LED and vibration, and for editing the LED and vibration
 * indexes the configuration stores. Load fills both index boxes from the configuration and shows
 * the valid LED range. Each Test stops the previous run and saves the typed indexes. It then
 * starts the LED and plays the sound with vibration, or vibrates alone when the sound file is
 * missing. Close stops both outputs and saves the indexes as well.
 */
namespace SelvaTec.Mobile.DontForget.Admin
{
	using System;
	using System.IO;
	using System.Drawing;
	using System.Windows.Forms;
	using OpenNETCF.WindowsCE.Forms;
	using SelvaTec.Mobile.DontForget.Core;

	public class TestDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItemClose;
		private System.Windows.Forms.MenuItem menuItemTest;
		private string sound;
		private bool useLED;
		private bool useVibrations;
		private Locale lang;
		private Label labelIndexes;
		private Label label3;
		private Label label2;
		private TextBox textBoxVibrIndex;
		private Label label1;
		private TextBox textBoxLedIndex;
		private Label labelMsg;
		private Configuration config;

		public TestDialog(string soundPath, Locale lang, bool LED, bool vibrate, Configuration config)
		{
			InitializeComponent();
			this.lang = lang;
			this.useLED = LED;
			this.useVibrations = vibrate;
			this.sound = soundPath;
			this.config = config;
		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemClose = new System.Windows.Forms.MenuItem();
			this.menuItemTest = new System.Windows.Forms.MenuItem();
			this.labelIndexes = new Label();
			this.label3 = new Label();
			this.label2 = new Label();
			this.textBoxVibrIndex = new TextBox();
			this.label1 = new Label();
			this.textBoxLedIndex = new TextBox();
			this.labelMsg = new Label();

			this.mainMenu.MenuItems.Add(this.menuItemClose);
			this.mainMenu.MenuItems.Add(this.menuItemTest);
			this.menuItemClose.Text = "Close";
			this.menuItemClose.Click += new EventHandler(this.menuItemClose_Click);
			this.menuItemTest.Text = "Test";
			this.menuItemTest.Click += new EventHandler(this.menuItemTest_Click);
			this.labelIndexes.Font = new Font("Nina", 10, FontStyle.Regular);
			this.labelIndexes.ForeColor = System.Drawing.Color.DarkRed;
			this.labelIndexes.Location = new System.Drawing.Point(5, 138);
			this.labelIndexes.Size = new System.Drawing.Size(233, 19);
			this.labelIndexes.Text = "Available indexes:";
			this.label3.Font = new Font("Nina", 9, FontStyle.Regular);
			this.label3.ForeColor = Color.DarkRed;
			this.label3.Location = new Point(3, 5);
			this.label3.Size = new Size(232, 64);
			this.label3.Text = "In the case you have troubles with LED alert or Vibration you can change default system values here.";
			this.label2.BackColor = Color.White;
			this.label2.Font = new Font("Nina", 10, FontStyle.Regular);
			this.label2.Location = new Point(8, 107);
			this.label2.Size = new Size(116, 18);
			this.label2.Text = "Vibrate Index:";
			this.textBoxVibrIndex.Font = new Font("Nina", 10, FontStyle.Regular);
			this.textBoxVibrIndex.Location = new Point(138, 105);
			this.textBoxVibrIndex.Size = new Size(21, 30);
			this.textBoxVibrIndex.Text = "0";
			this.textBoxVibrIndex.TextChanged += new EventHandler(this.textBoxVibrIndex_TextChanged);
			this.label1.BackColor = Color.White;
			this.label1.Font = new Font("Nina", 10, FontStyle.Regular);
			this.label1.ForeColor = System.Drawing.Color.Black;
			this.label1.Location = new Point(8, 77);
			this.label1.Size = new Size(96, 18);
			this.label1.Text = "LED Index:";
			this.textBoxLedIndex.Font = new Font("Nina", 10, FontStyle.Regular);
			this.textBoxLedIndex.ForeColor = System.Drawing.Color.Black;
			this.textBoxLedIndex.Location = new Point(138, 75);
			this.textBoxLedIndex.Size = new Size(21, 30);
			this.textBoxLedIndex.Text = "0";
			this.textBoxLedIndex.TextChanged += new EventHandler(this.textBoxLedIndex_TextChanged);
			this.labelMsg.Font = new Font("Nina", 10, FontStyle.Regular);
			this.labelMsg.Location = new Point(2, 164);
			this.labelMsg.Size = new Size(235, 97);
			this.ClientSize = new System.Drawing.Size(240, 266);
			this.Controls.Add(this.textBoxLedIndex);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textBoxVibrIndex);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.labelIndexes);
			this.Controls.Add(this.labelMsg);
			this.Menu = this.mainMenu;
			this.Text = "TestDialog";

			this.Load += new EventHandler(this.TestDialog_Load);
		}

		private void menuItemClose_Click(object sender, System.EventArgs e)
		{
			if (useLED)
				Player.StopLED();
			if (useVibrations)
				Player.VibrateStop();
			try
			{
				// Both values are parsed before WriteIndexes runs, so an empty or non-numeric box
				// means neither index is saved, and the dialog still closes.
				config.WriteIndexes(Convert.ToInt32(textBoxLedIndex.Text), Convert.ToInt32(textBoxVibrIndex.Text));
			}
			catch (Exception) { }
			this.Close();
		}

		private void menuItemTest_Click(object sender, System.EventArgs e)
		{
			if (useLED)
				Player.StopLED();
			if (useVibrations)
				Player.VibrateStop();
			try
			{
				config.WriteIndexes(Convert.ToInt32(textBoxLedIndex.Text), Convert.ToInt32(textBoxVibrIndex.Text));
				// Building a Player from the configuration runs inside the try, so any exception
				// it raises, not only a bad number, ends the test with its message shown.
				Player p = new Player(config);
			}
			catch (Exception ex)
			{
				// Nothing is tested but the typed values: one that isn't a number is told of.
				labelMsg.Text = ex.Message;
				return;
			}
			if (useLED)
				Player.StartLED();

			if (File.Exists(sound))
			{
				// initialize player
				long volume = 2576980377L;
				Player player = new Player(sound, volume, config);
				player.PlaySoundAndVibrate(useVibrations);
			}
			else
			{
				string s = lang.GetString("MSG_INVALIDSOUND");
				labelMsg.Text = s;
				// Invalidate and DoEvents repaint the message before vibration starts.
				labelMsg.Invalidate();
				Application.DoEvents();
				if (useVibrations)
					Player.VibrateStart();
			}
		}

		private void TestDialog_Load(object sender, System.EventArgs e)
		{
			//localization
			string s = lang.GetString("MNU_TEST");
			this.menuItemTest.Text = s;

			s = lang.GetString("MNU_CLOSE");
			this.menuItemClose.Text = s;

			s = lang.GetString("MNU_PLAYSOUND");
			this.Text = s;

			this.textBoxLedIndex.Text = config.LedIndex.ToString();
			this.textBoxVibrIndex.Text = config.VibrateIndex.ToString();

			Led led = new Led();
			// Indexes are zero-based, so a count of 3 is shown as "0-2".
			int count = led.Count - 1;
			s = "Available Indexes: 0-" + count.ToString();
			labelIndexes.Text = s;
		}

		private void textBoxLedIndex_TextChanged(object sender, System.EventArgs e)
		{
			try
			{
				// Text that is not an integer is cleared, so the box holds either a number or
				// nothing.
				Convert.ToInt32(textBoxLedIndex.Text);
			}
			catch (Exception) { this.textBoxLedIndex.Text = ""; }
		}

		private void textBoxVibrIndex_TextChanged(object sender, System.EventArgs e)
		{
			try
			{
				Convert.ToInt32(textBoxVibrIndex.Text);
			}
			catch (Exception) { this.textBoxVibrIndex.Text = ""; }
		}
	}
}
