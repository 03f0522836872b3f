// Stand-in for OpenNETCF.Phone.Sim: the phone's SIM card.
namespace OpenNETCF.Phone.Sim
{
	using System;

	public class Sim
	{
		public void UnlockSim(string pin)
		{
			Console.WriteLine("SIM unlocked with PIN");
		}
	}
}
