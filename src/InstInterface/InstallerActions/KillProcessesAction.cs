/*
 * Stops every running process whose executable lies inside WorkingDirectory or one of its
 * subfolders. A process whose path cannot be read, or that cannot be killed, is skipped silently.
 * Only a failure outside the per-process loop makes Do report an error and return false.
 */
using System;
using System.Diagnostics;
using System.IO;
namespace InstInterface.InstallerActions
{
	/// <summary>
	/// Kills processes at specified working directory.
	/// </summary>
	public class KillProcessesAction : InstallerAction
	{
		#region Constructors

		public KillProcessesAction()
		{
		}

		#endregion Constructors

		#region Properties

		public override string Name
		{
			get { return Properties.Resources.KillProcesses; }
		}

		/// <summary>
		/// Path.GetFullPath throws on a null or invalid value inside the per-process try, so such a
		/// value kills nothing and still returns true.
		/// </summary>
		public string WorkingDirectory
		{
			get;
			set;
		}

		#endregion Properties

		#region Methods

		public override bool Do()
		{
			try
			{
				Processor.ReportProgress(Properties.Resources.StoppingProcesses, StartPercent, true);
				Process[] processes = Process.GetProcesses();

				foreach (Process process in processes)
				{
					// Reading MainModule throws for processes this one cannot inspect, such as
					// system or other-user processes, and the empty catch skips them.
					try
					{
						// Any process whose executable path starts with the folder path and a
						// separator is killed, including subfolders; letter case is ignored.
						if (process.MainModule.FileName.StartsWith(Path.GetFullPath(WorkingDirectory).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
						{
							Logger.Write(Properties.Resources.KillingProcess + process.ProcessName);
							process.Kill();
						}
					}
					catch (Exception)
					{
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Write(Properties.Resources.InstallerError + Name + ": " + ex, Logger.MessageStatus.Error);
				Processor.InstallProcessError(Properties.Resources.ProcessKillerError + ex.Message);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Killed processes are not restarted.
		/// </summary>
		public override void Undo()
		{
		}

		#endregion Methods
	}
}
