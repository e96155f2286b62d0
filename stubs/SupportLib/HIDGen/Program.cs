// Stands in for HIDGen.exe, the hardware-id tool that UserOperations.CreateHardwareFile starts and waits on.
using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Text;

namespace HIDGen
{
	/// <summary>
	/// Writes a description of this machine into its working directory, under the name
	/// CreateHardwareFile searches for (its hidden string 24152, which the stand-in runtime turns
	/// into "24152").
	/// </summary>
	public static class Program
	{
		public static void Main()
		{
			var sb = new StringBuilder();
			sb.AppendLine("machine=" + Environment.MachineName);
			sb.AppendLine("os=" + Environment.OSVersion);
			sb.AppendLine("processors=" + Environment.ProcessorCount);
			foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
				if (nic.NetworkInterfaceType != NetworkInterfaceType.Loopback)
					sb.AppendLine("mac=" + nic.GetPhysicalAddress());
			File.WriteAllText(Path.Combine(Environment.CurrentDirectory, "24152"), sb.ToString());
		}
	}
}
