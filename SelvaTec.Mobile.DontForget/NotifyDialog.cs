using System;
using System.Drawing;
using System.Windows.Forms;

namespace SelvaTec.Mobile.DontForget
{
	/// <summary>
	/// Lists what is waiting; its one menu item closes it.
	/// </summary>
	public class NotifyDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItemClose;
		private System.Windows.Forms.Label labelText;
		private MainForm parent;

		public NotifyDialog(MainForm parent)
		{
			InitializeComponent();
			this.parent = parent;
		}

		public string LabelText
		{
			get { return labelText.Text; }
			set { labelText.Text = value; }
		}

		public string MenuCloseText
		{
			get { return menuItemClose.Text; }
			set { menuItemClose.Text = value; }
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemClose = new System.Windows.Forms.MenuItem();
			this.labelText = new System.Windows.Forms.Label();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.Add(this.menuItemClose);
			// 
			// menuItemClose
			// 
			this.menuItemClose.Text = "Close";
			this.menuItemClose.Click += new System.EventHandler(this.menuItemClose_Click);
			// 
			// labelText
			// 
			this.labelText.Font = new System.Drawing.Font("Nina", 10F, System.Drawing.FontStyle.Bold);
			this.labelText.Location = new System.Drawing.Point(6, 6);
			this.labelText.Size = new System.Drawing.Size(228, 250);
			// 
			// NotifyDialog
			// 
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.labelText);
			this.Menu = this.mainMenu;
			this.Text = "DontForget";
		}
		#endregion

		private void menuItemClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
			parent.OnNotifyDialogClosed();
		}
	}
}
