/*
 * Dialog that takes a license number, hands it to the configuration for storage and checking, and
 * reports the outcome through DialogResult. On load it localizes its texts and centers the logo.
 * When the stored license already passes the check, it shows "OK" and disables registering.
 */
namespace SelvaTec.Mobile.DontForget.Admin
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using SelvaTec.Mobile.DontForget.Core;

	public class RegisterDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.PictureBox pictureBox1;
		private Locale lang;
		private System.Windows.Forms.MenuItem menuItemRegister;
		private System.Windows.Forms.MenuItem menuItemCancel;
		private System.Windows.Forms.Label labelIDDescr;
		private System.Windows.Forms.TextBox textBoxLicense;
		private Configuration config;

		public RegisterDialog(Locale lang, Configuration config)
		{
			this.lang = lang;
			this.config = config;
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(RegisterDialog));
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemRegister = new System.Windows.Forms.MenuItem();
			this.menuItemCancel = new System.Windows.Forms.MenuItem();
			this.textBoxLicense = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.labelIDDescr = new System.Windows.Forms.Label();

			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(69, 0);
			this.pictureBox1.Size = new System.Drawing.Size(87, 81);
			this.mainMenu.MenuItems.Add(this.menuItemRegister);
			this.mainMenu.MenuItems.Add(this.menuItemCancel);
			this.menuItemRegister.Text = "Register";
			this.menuItemRegister.Click += new EventHandler(this.menuItemRegister_Click);
			this.menuItemCancel.Text = "Cancel";
			this.menuItemCancel.Click += new EventHandler(this.menuItemCancel_Click);
			this.textBoxLicense.BackColor = System.Drawing.Color.FromArgb(255, 255, 192);
			this.textBoxLicense.Font = new System.Drawing.Font("Nina", 10, FontStyle.Regular);
			this.textBoxLicense.Location = new System.Drawing.Point(4, 105);
			this.textBoxLicense.MaxLength = 40;
			this.textBoxLicense.Size = new System.Drawing.Size(223, 24);
			this.textBoxLicense.Text = "";
			this.label1.Font = new System.Drawing.Font("Nina", 10, FontStyle.Regular);
			this.label1.ForeColor = System.Drawing.Color.Red;
			this.label1.Location = new System.Drawing.Point(4, 85);
			this.label1.Size = new System.Drawing.Size(219, 18);
			this.label1.Text = "License#:";
			this.labelIDDescr.Font = new System.Drawing.Font("Nina", 9, FontStyle.Regular);
			this.labelIDDescr.ForeColor = System.Drawing.Color.Black;
			this.labelIDDescr.Location = new System.Drawing.Point(5, 133);
			this.labelIDDescr.Size = new System.Drawing.Size(217, 109);
			this.labelIDDescr.Text = "Info";
			this.ClientSize = new System.Drawing.Size(234, 274);
			this.Controls.Add(this.labelIDDescr);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textBoxLicense);
			this.Controls.Add(this.pictureBox1);
			this.Menu = this.mainMenu;
			this.Text = "Register";

			this.Load += new EventHandler(this.RegisterDialog_Load);
		}

		private void menuItemRegister_Click(object sender, System.EventArgs e)
		{
			// The typed text is stored first so that LSTest checks the new value; only the result
			// "o" counts as success, and anything else gives DialogResult.No.
			config.LSUpdate(textBoxLicense.Text);
			string lic = config.LSTest();
			if (lic == "o")
				this.DialogResult = DialogResult.OK;
			else
				this.DialogResult = DialogResult.No;
			this.Close();
		}

		private void menuItemCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
			this.DialogResult = DialogResult.Cancel;
		}

		private void RegisterDialog_Load(object sender, System.EventArgs e)
		{
			//pictureBox1
			Rectangle wa = OpenNETCF.Windows.Forms.SystemInformationEx.WorkingArea;
			// Centers the logo in the working area; for example, a width of 240 puts its left edge
			// at 120 - 43 = 77.
			pictureBox1.Location = new System.Drawing.Point(wa.Width / 2 - pictureBox1.Width / 2, 0);

			//localization
			string s = lang.GetString("MNU_CLOSE");
			this.menuItemCancel.Text = s;

			s = lang.GetString("MNU_REGISTER");
			this.menuItemRegister.Text = s;
			this.Text = s;

			this.labelIDDescr.Width = wa.Width - 12;

			this.labelIDDescr.Text = lang.GetString("ABOUTTEXT");

			config.SetNumInputMode(textBoxLicense);
			string lic = config.LSTest();
			if (lic == "o")
			{
				this.textBoxLicense.Text = "OK";
				this.menuItemRegister.Enabled = false;
			}
			else
				this.textBoxLicense.Text = "0.0";
		}
	}
}
