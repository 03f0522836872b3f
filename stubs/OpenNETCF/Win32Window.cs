// Stand-in for OpenNETCF.Win32.Win32Window, handing on to desktop Windows Forms.
namespace OpenNETCF.Win32
{
	using System;
	using System.Windows.Forms;

	public class Win32Window
	{
		private const int TVM_GETIMAGELIST = 0x1108;

		/// <summary>The handle of the control that has the mouse capture.</summary>
		public static IntPtr GetCapture()
		{
			foreach (Form f in Application.OpenForms)
			{
				Control c = FindCapture(f);
				if (c != null)
					return c.Handle;
			}
			return IntPtr.Zero;
		}

		private static Control FindCapture(Control parent)
		{
			if (parent.Capture)
				return parent;
			foreach (Control c in parent.Controls)
			{
				Control found = FindCapture(c);
				if (found != null)
					return found;
			}
			return null;
		}

		public static bool SetForegroundWindow(IntPtr hWnd)
		{
			Control c = Control.FromHandle(hWnd);
			Form f = c == null ? null : c.FindForm();
			if (f == null)
				return false;
			f.Activate();
			return true;
		}

		public static IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam)
		{
			TreeView tv = Control.FromHandle(hWnd) as TreeView;
			if (msg == TVM_GETIMAGELIST && tv != null && tv.ImageList != null)
				return tv.ImageList.Handle;
			return IntPtr.Zero;
		}
	}
}
