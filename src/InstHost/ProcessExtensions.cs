using System.Diagnostics;
using System.IO;

namespace InstHost
{
	public static class ProcessExtensions
	{
		/// <summary>
		/// The process that started this one. Linux gives the parent id in /proc/[pid]/stat
		/// (the field after the state, which follows the name in brackets); Windows gives it as
		/// the "Creating Process ID" counter of the process.
		/// </summary>
		public static Process Parent(this Process process)
		{
			int parentId;
			string stat = string.Format("/proc/{0}/stat", process.Id);
			if (File.Exists(stat))
			{
				string text = File.ReadAllText(stat);
				parentId = int.Parse(text.Substring(text.LastIndexOf(')') + 2).Split(' ')[1]);
			}
			else
			{
				using (PerformanceCounter counter = new PerformanceCounter("Process", "Creating Process ID", process.ProcessName))
					parentId = (int)counter.NextValue();
			}
			return Process.GetProcessById(parentId);
		}
	}
}
