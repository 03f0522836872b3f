/*
 * Shows a confirmation prompt whose message is picked by an integer type, and which accepts by
 * itself when a countdown runs out. On load it picks a localized text, wakes the display through a
 * PhoneState, plays a beep unless the type is 3, and starts the timer. The OK item gives Yes,
 * Cancel gives No, and reaching zero on the counter also gives Yes. Each close path stops the
 * timer and switches the display off again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using OpenNETCF.Windows.Forms;
using OpenNETCF.Win32;
using SelvaTec.Mobile.DontForget.Core;

namespace SelvaTec.Mobile.DontForget
{
	public class ConfirmDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItemOK;
		private System.Windows.Forms.Label lblText;
		MainForm parent;
		private System.Windows.Forms.PictureBox pictureBox1;
		private SelvaTec.Mobile.DontForget.Core.Locale lang;
		private System.Windows.Forms.MenuItem menuItemCancel;
		private int type;
		private System.Windows.Forms.Timer timer;
		private System.Windows.Forms.Label labelCnt;
		/// <summary>
		/// Ticks left before the automatic accept; labelCnt shows this value after each change.
		/// </summary>
		private int waitCount;
		private SelvaTec.Mobile.DontForget.Core.PhoneState phoneState;

	    public ConfirmDialog(MainForm parent, int type, Locale lang)
		{
			InitializeComponent();

			phoneState = new SelvaTec.Mobile.DontForget.Core.PhoneState();
			this.parent = parent;
			lblText.BackColor = SystemColors.Window;
			this.lang = lang;
			this.type = type;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfirmDialog));
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemOK = new System.Windows.Forms.MenuItem();
			this.menuItemCancel = new System.Windows.Forms.MenuItem();
			this.lblText = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.labelCnt = new System.Windows.Forms.Label();
			this.timer = new System.Windows.Forms.Timer();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.Add(this.menuItemOK);
			this.mainMenu.MenuItems.Add(this.menuItemCancel);
			// 
			// menuItemOK
			// 
			this.menuItemOK.Enabled = ((bool)(resources.GetObject("menuItemOK.Enabled")));
			this.menuItemOK.Text = resources.GetString("menuItemOK.Text");
			this.menuItemOK.Click += new System.EventHandler(this.menuItemOK_Click);
			// 
			// menuItemCancel
			// 
			this.menuItemCancel.Enabled = ((bool)(resources.GetObject("menuItemCancel.Enabled")));
			this.menuItemCancel.Text = resources.GetString("menuItemCancel.Text");
			this.menuItemCancel.Click += new System.EventHandler(this.menuItemCancel_Click);
			// 
			// lblText
			// 
			this.lblText.Font = ((System.Drawing.Font)(resources.GetObject("lblText.Font")));
			this.lblText.Location = ((System.Drawing.Point)(resources.GetObject("lblText.Location")));
			this.lblText.Size = ((System.Drawing.Size)(resources.GetObject("lblText.Size")));
			this.lblText.Text = resources.GetString("lblText.Text");
			this.lblText.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("lblText.TextAlign")));
			this.lblText.Visible = ((bool)(resources.GetObject("lblText.Visible")));
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = ((System.Drawing.Point)(resources.GetObject("pictureBox1.Location")));
			this.pictureBox1.Size = ((System.Drawing.Size)(resources.GetObject("pictureBox1.Size")));
			this.pictureBox1.SizeMode = ((System.Windows.Forms.PictureBoxSizeMode)(resources.GetObject("pictureBox1.SizeMode")));
			this.pictureBox1.Visible = ((bool)(resources.GetObject("pictureBox1.Visible")));
			// 
			// labelCnt
			// 
			this.labelCnt.Font = ((System.Drawing.Font)(resources.GetObject("labelCnt.Font")));
			this.labelCnt.ForeColor = System.Drawing.Color.Red;
			this.labelCnt.Location = ((System.Drawing.Point)(resources.GetObject("labelCnt.Location")));
			this.labelCnt.Size = ((System.Drawing.Size)(resources.GetObject("labelCnt.Size")));
			this.labelCnt.Text = resources.GetString("labelCnt.Text");
			this.labelCnt.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelCnt.TextAlign")));
			this.labelCnt.Visible = ((bool)(resources.GetObject("labelCnt.Visible")));
			// 
			// timer
			// 
			this.timer.Interval = 1050;
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// this
			// 
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.Add(this.labelCnt);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.lblText);
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Menu = this.mainMenu;
			this.Text = resources.GetString("$this.Text");
			this.Load += new System.EventHandler(this.ConfirmDialog_Load);
			this.Closed += new System.EventHandler(this.ConfirmDialog_Closed);

		}
		#endregion

		private void ConfirmDialog_Load(object sender, System.EventArgs e)
		{
			System.Drawing.Rectangle workRect = OpenNETCF.Windows.Forms.SystemInformationEx.WorkingArea;

			// Centres the picture across the working area, for example a width of 240 with a
			// 100-pixel picture gives x = 120 - 50 = 70.
			pictureBox1.Location = new Point(workRect.Width/2 - pictureBox1.Width/2, 0);
			labelCnt.Width = workRect.Width - 10;
			lblText.Width = workRect.Width - 6;
			this.Text = "! DontForget !";
			int stringType = type;
			// Type 3 uses the same message as type 1, but it differs at the beep further down,
			// where type 3 stays silent.
			if( stringType == 3)
				stringType = 1;
			// A negative type shows the invalid-licence text instead of an action message.
			if(stringType < 0) {
				lblText.Text = lang.GetString("MSG_INVALIDLICENSE") + " " + lang.GetString("ABOUTTEXT");
			} else {
				// The resource key is the prefix followed by the number, so type 2 reads
				// MSG_AUTOSUSPENDACTION2 and type 3 reads the key ending in 1.
				lblText.Text = lang.GetString("MSG_AUTOSUSPENDACTION" + stringType);
			}
			menuItemCancel.Text = lang.GetString("MNU_CANCEL");

			this.Capture = true;
			// Taking and releasing capture reads back a window handle, which is brought to the
			// foreground before this form takes focus.
			IntPtr lastHandle = OpenNETCF.Win32.Win32Window.GetCapture();
			this.Capture = false;
			OpenNETCF.Win32.Win32Window.SetForegroundWindow(lastHandle);
			this.Focus();

			phoneState.SwitchDisplayOn();
			// Negative (licence) types still beep; only type 3 is silent.
			if( type != 3) {
				OpenNETCF.Windows.Forms.SystemSound beep = OpenNETCF.Windows.Forms.SystemSounds.Question;
				beep.Play();
			}
	
			timer.Enabled = true;
			// 30 ticks at 1050 ms each gives roughly 31.5 seconds before the automatic accept.
			waitCount = 30;
			labelCnt.Text = waitCount.ToString();
		}

		private void menuItemOK_Click(object sender, System.EventArgs e)
		{
			timer.Enabled = false;
			// Yes is the same result the countdown gives, so the caller sees no difference between
			// an OK press and a timeout.
			this.DialogResult = DialogResult.Yes;
			this.Close();
		}

		private void menuItemCancel_Click(object sender, System.EventArgs e)
		{
			timer.Enabled = false;
			this.DialogResult = DialogResult.No;
			this.Close();
		}

		private void ConfirmDialog_Closed(object sender, System.EventArgs e)
		{
			timer.Enabled = false;
			// Turns the display off again on every close path, balancing SwitchDisplayOn in Load.
			phoneState.SwitchDisplayOff();
		}

		private void timer_Tick(object sender, System.EventArgs e)
		{
			// The timer is paused while the tick is handled so a slow close cannot queue a second
			// tick, then restarted.
			timer.Enabled = false;
			waitCount--;
			labelCnt.Text = waitCount.ToString();
			// The return skips the restart below, so the timer stays off after the automatic
			// accept.
			if( waitCount == 0) {
				this.DialogResult = DialogResult.Yes;
				this.Close();
				return;
			}
			timer.Enabled = true;
		}
	}
}
