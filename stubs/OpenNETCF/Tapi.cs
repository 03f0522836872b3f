// Stand-in for OpenNETCF.Tapi: the phone's telephony. The radio is the stand-in phone's state in
// the registry (HKEY_CURRENT_USER\System\State\Phone, "Status" bit 0x10 set while the radio is off).
namespace OpenNETCF.Tapi
{
	using System;
	using System.Runtime.InteropServices;
	using Microsoft.Win32;

	public enum LINEMEDIAMODE { DATAMODEM = 0x10 }

	public enum LINECALLPRIVILEGE { OWNER = 4 }

	public class Tapi
	{
		private IntPtr lineApp = IntPtr.Zero;

		public IntPtr hLineApp { get { return lineApp; } }

		public int Initialize()
		{
			lineApp = (IntPtr)1;
			return 1;
		}

		public int NegotiateVersion(int deviceId)
		{
			return 0x20000;
		}

		public Line CreateLine(int deviceId, LINEMEDIAMODE mediaMode, LINECALLPRIVILEGE privilege)
		{
			return new Line((IntPtr)(deviceId + 1));
		}

		public void Shutdown()
		{
			lineApp = IntPtr.Zero;
		}
	}

	public class Line
	{
		private IntPtr line;

		internal Line(IntPtr line) { this.line = line; }

		public IntPtr hLine { get { return line; } }
	}

	public class LINEDEVCAPS
	{
		private byte[] data;

		public LINEDEVCAPS(int size) { data = new byte[size]; }

		public byte[] Data { get { return data; } }

		public void Store()
		{
			BitConverter.GetBytes(data.Length).CopyTo(data, 0);
		}
	}

	public class NativeTapi
	{
		public static int lineGetDevCaps(IntPtr hLineApp, int deviceId, int apiVersion, int extVersion, byte[] devCaps)
		{
			return 0;
		}
	}

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public class LINEOPERATOR
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 33)]
		public string LongName = "";

		public int SizeOf { get { return Marshal.SizeOf(this); } }
	}

	public class CellTSP
	{
		private const string PhoneKey = @"System\State\Phone";
		private const int RadioOff = 0x10;

		public static int lineGetCurrentOperator(IntPtr hLine, byte[] data)
		{
			LINEOPERATOR lo = new LINEOPERATOR();
			lo.LongName = Convert.ToString(Registry.CurrentUser.CreateSubKey(PhoneKey).GetValue("Current Operator Name", ""));
			IntPtr p = Marshal.AllocHGlobal(data.Length);
			Marshal.StructureToPtr(lo, p, false);
			Marshal.Copy(p, data, 0, data.Length);
			Marshal.FreeHGlobal(p);
			return 0;
		}

		public static int lineUnregister(IntPtr hLine)
		{
			Console.WriteLine("network unregistered");
			return 0;
		}

		public static int lineRegister(IntPtr hLine, int mode, string operatorName, int format)
		{
			Console.WriteLine("network registered");
			return 0;
		}

		/// <summary>1 leaves the radio off (flight mode), 5 turns it full on.</summary>
		public static int lineSetEquipmentState(IntPtr hLine, int state)
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(PhoneKey))
			{
				int status = Convert.ToInt32(key.GetValue("Status", 0));
				status = state == 1 ? status | RadioOff : status & ~RadioOff;
				key.SetValue("Status", status);
			}
			Console.WriteLine(state == 1 ? "radio off" : "radio on");
			return 0;
		}
	}

	public class ByteCopy
	{
		public static void ByteArrayToStruct(byte[] data, object target)
		{
			IntPtr p = Marshal.AllocHGlobal(data.Length);
			Marshal.Copy(data, 0, p, data.Length);
			Marshal.PtrToStructure(p, target);
			Marshal.FreeHGlobal(p);
		}
	}
}
