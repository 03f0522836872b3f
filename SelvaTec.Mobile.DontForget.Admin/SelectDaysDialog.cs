/*
 * Dialog for choosing week days, kept as a seven-character string of '1' and '0' with Monday first
 * and Sunday last. The constructor spreads the string over checkboxes 1 to 7, leaving slot 0
 * unused. InitCheckboxes labels the boxes with the current culture's day names, and OK rebuilds
 * the string into States. Cancel, or closing by other means, leaves States as passed in with
 * DialogResult No. GetDayNames turns such a string into a display list.
 */
namespace SelvaTec.Mobile.DontForget.Admin
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Globalization;

	public class SelectDaysDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.CheckBox checkBox1;
		private System.Windows.Forms.CheckBox checkBox2;
		private System.Windows.Forms.CheckBox checkBox3;
		private System.Windows.Forms.CheckBox checkBox4;
		private System.Windows.Forms.CheckBox checkBox5;
		private System.Windows.Forms.CheckBox checkBox6;
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItemOK;
		private System.Windows.Forms.MenuItem menuItemCancel;
		private System.Windows.Forms.CheckBox checkBox7;
		private string states;
		private CheckBox[] checkBoxes;
		private bool[] checkBoxeStates;

		public string States
		{
			get { return states;}
		}

		public static string GetDayNames(string states)
		{
			string res = "";
			CultureInfo currCultur = CultureInfo.CurrentCulture;
			DateTimeFormatInfo dtfi = currCultur.DateTimeFormat;
			int i = 0;
			// Culture day-name arrays start with Sunday, so index i maps to states[i - 1] for
			// Monday to Saturday, and Sunday is appended after the loop; states needs at least
			// seven characters. In English, "1000001" gives "Mon ,Sun" and "1100000" gives "Mon
			// ,Tue ,".
			foreach (string s in dtfi.AbbreviatedDayNames)
			{
				if (i > 0)
				{
					if (states[i - 1] == '1')
					{
						string elem = Char.ToUpper(s[0], currCultur) + s.Substring(1);
						res = res + elem + " ,";
					}
				}
				i++;
			}
			//Sunday is a special case
			if (states[6] == '1')
			{
				string p = dtfi.AbbreviatedDayNames[0];
				string elem = Char.ToUpper(p[0], currCultur) + p.Substring(1);
				res += elem;
			}
			return res;
		}

		private void ApplyChanges()
		{
			states = "";
			for (int i = 1; i < 8; i++)
			{
				if (checkBoxes[i].Checked)
					states = states + '1';
				else
					states = states + '0';
			}
		}

		public SelectDaysDialog(string days)
		{
			InitializeComponent();
			checkBoxes = new CheckBox[8];
			checkBoxes[1] = checkBox1;
			checkBoxes[2] = checkBox2;
			checkBoxes[3] = checkBox3;
			checkBoxes[4] = checkBox4;
			checkBoxes[5] = checkBox5;
			checkBoxes[6] = checkBox6;
			checkBoxes[7] = checkBox7;
			states = days;
			checkBoxeStates = new bool[8];
			// Only as many slots as the string has characters are set; the rest stay false.
			for (int i = 0; i < days.Length; i++)
			{
				if (days[i] == '1')
					checkBoxeStates[i + 1] = true;
				else
					checkBoxeStates[i + 1] = false;
			}
			this.DialogResult = DialogResult.None;
			InitCheckboxes();
		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemOK = new System.Windows.Forms.MenuItem();
			this.menuItemCancel = new System.Windows.Forms.MenuItem();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.checkBox2 = new System.Windows.Forms.CheckBox();
			this.checkBox3 = new System.Windows.Forms.CheckBox();
			this.checkBox4 = new System.Windows.Forms.CheckBox();
			this.checkBox5 = new System.Windows.Forms.CheckBox();
			this.checkBox6 = new System.Windows.Forms.CheckBox();
			this.checkBox7 = new System.Windows.Forms.CheckBox();

			this.mainMenu.MenuItems.Add(this.menuItemOK);
			this.mainMenu.MenuItems.Add(this.menuItemCancel);
			this.menuItemOK.Text = "OK";
			this.menuItemOK.Click += new EventHandler(this.menuItemOK_Click);
			this.menuItemCancel.Text = "Cancel";
			this.menuItemCancel.Click += new EventHandler(this.menuItemCancel_Click);
			this.checkBox1.Font = new System.Drawing.Font("Nina", 10, FontStyle.Regular);
			this.checkBox1.Location = new System.Drawing.Point(9, 3);
			this.checkBox1.Size = new System.Drawing.Size(184, 22);
			this.checkBox1.Text = "Monday";
			this.checkBox2.Font = new System.Drawing.Font("Nina", 10, FontStyle.Regular);
			this.checkBox2.Location = new System.Drawing.Point(9, 28);
			this.checkBox2.Size = new System.Drawing.Size(184, 22);
			this.checkBox2.Text = "Tuesday";
			this.checkBox3.Font = new System.Drawing.Font("Nina", 10, FontStyle.Regular);
			this.checkBox3.Location = new System.Drawing.Point(9, 53);
			this.checkBox3.Size = new System.Drawing.Size(184, 22);
			this.checkBox3.Text = "Wednesday";
			this.checkBox4.Font = new System.Drawing.Font("Nina", 10, FontStyle.Regular);
			this.checkBox4.Location = new System.Drawing.Point(9, 78);
			this.checkBox4.Size = new System.Drawing.Size(184, 22);
			this.checkBox4.Text = "Thursday";
			this.checkBox5.Font = new System.Drawing.Font("Nina", 10, FontStyle.Regular);
			this.checkBox5.Location = new System.Drawing.Point(9, 103);
			this.checkBox5.Size = new System.Drawing.Size(184, 22);
			this.checkBox5.Text = "Friday";
			this.checkBox6.Font = new System.Drawing.Font("Nina", 10, FontStyle.Regular);
			this.checkBox6.Location = new System.Drawing.Point(9, 128);
			this.checkBox6.Size = new System.Drawing.Size(184, 22);
			this.checkBox6.Text = "Saturday";
			this.checkBox7.Font = new System.Drawing.Font("Nina", 10, FontStyle.Regular);
			this.checkBox7.Location = new System.Drawing.Point(9, 153);
			this.checkBox7.Size = new System.Drawing.Size(184, 22);
			this.checkBox7.Text = "Sunday";
			this.ClientSize = new System.Drawing.Size(202, 197);
			this.Controls.Add(this.checkBox1);
			this.Controls.Add(this.checkBox2);
			this.Controls.Add(this.checkBox3);
			this.Controls.Add(this.checkBox4);
			this.Controls.Add(this.checkBox5);
			this.Controls.Add(this.checkBox6);
			this.Controls.Add(this.checkBox7);
			this.Location = new System.Drawing.Point(20, 20);
			this.Menu = this.mainMenu;
			this.Text = "Select week-days";

			this.Closing += new System.ComponentModel.CancelEventHandler(this.SelectDaysDialog_Closing);
		}

		private void menuItemCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.No;
			this.Close();
		}

		private void menuItemOK_Click(object sender, System.EventArgs e)
		{
			this.ApplyChanges();
			this.DialogResult = DialogResult.Yes;
			this.Close();
		}

		private void InitCheckboxes()
		{
			CultureInfo currCultur = CultureInfo.CurrentCulture;
			DateTimeFormatInfo dtfi = currCultur.DateTimeFormat;
			int i = 1;
			foreach (string s in dtfi.DayNames)
			{
				// Sunday comes first in DayNames and goes to the last box, while later names shift
				// down one so Monday lands on box 1; the checked state needs no shift because
				// checkBoxeStates is already Monday-first.
				if (i == 1)
					checkBoxes[7].Text = Char.ToUpper(s[0], currCultur) + s.Substring(1);
				else
					checkBoxes[i - 1].Text = Char.ToUpper(s[0], currCultur) + s.Substring(1);
				checkBoxes[i].Checked = checkBoxeStates[i];
				i++;
			}
		}

		private void SelectDaysDialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// DialogResult is still None only when the form is closed without either menu item, so
			// that case is reported like Cancel.
			if (this.DialogResult == DialogResult.None)
			{
				this.DialogResult = DialogResult.No;
				this.Close();
			}
		}
	}
}
