/*
 * Extracts a named embedded resource into a work folder under the temp path, runs it with the
 * given arguments and waits for it to exit. It then checks the exit code against an optional list
 * of accepted codes. Any failure is logged, reported through Processor.InstallProcessError and
 * makes Do return false. The work folder is deleted whether or not the run succeeded.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using InstResources;
using System.Security.AccessControl;
using System.Security.Principal;
namespace InstInterface.InstallerActions
{
	/// <summary>
	/// Copies a program out of the resources to a temporary location.
	/// Installs the program using the specified command-line arguments.
	/// Waits for the installation to complete.
	/// Removes the program.
	/// </summary>
	public class InstallProgramAction : InstallerAction
	{
		#region Constructors

		public InstallProgramAction()
		{
		}

		#endregion Constructors

		#region Properties

		public string ResourceName
		{
			get;
			set;
		}

		public string Parameters
		{
			get;
			set;
		}

		/// <summary>
		/// Accepted installer exit codes. A null or empty list accepts any code; for example, {0,
		/// 3010} accepts 3010 but makes exit code 1 throw into the catch below.
		/// </summary>
		public List<int> SuccessCodes;

		public override string Name
		{
			get { return "Install Program"; }
		}

		#endregion Properties

		#region Methods

		public override bool Do()
		{
			Processor.ReportProgress("Install Program", StartPercent, true);

			// The folder name comes only from the pattern and the temp path, so it is the same on
			// every run, and the finally block deletes it recursively with everything in it.
			string directory = string.Format(Properties.Resources.WorkDirectoryPattern, Path.GetTempPath());
			if (!Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);
			}

			try
			{
				byte[] resource = ResourcesProvider.GetResource(ResourceName);

				string workPath = string.Format(Properties.Resources.PathPattern, directory, ResourceName);
				File.WriteAllBytes(workPath, resource);

				ProcessStartInfo processInfo = new ProcessStartInfo();
				processInfo.FileName = workPath;
				processInfo.Arguments = Parameters;

				Process proc = new Process();
				proc.StartInfo = processInfo;
				proc.Start();
				proc.WaitForExit();

				// The exit code must be read before Dispose, because afterwards the Process object
				// is no longer tied to the process.
				int exitCode = proc.ExitCode;
				proc.Dispose();
				if (SuccessCodes != null && SuccessCodes.Count > 0 && !SuccessCodes.Contains(exitCode))
				{
					throw new Exception(Properties.Resources.InstallerReturnedWrongCode);
				}
			}
			catch (Exception ex)
			{
				Logger.Write(Properties.Resources.InstallerError + Name + ": " + ex, Logger.MessageStatus.Error);
				Processor.InstallProcessError(Properties.Resources.InstallationError + ex.Message);
				return false;
			}
			finally
			{
				// Cleanup errors are only logged, so they cannot turn a successful install into a
				// failure.
				try
				{
					if (Directory.Exists(directory))
					{
						Directory.Delete(directory, true);
					}
				}
				catch (Exception ex)
				{
					Logger.Write(Properties.Resources.CantDeleteDirectory + directory + ": " + ex, Logger.MessageStatus.Error);
				}
			}

			Processor.ReportProgress(Properties.Resources.ProgramInstallationFinished, EndPercent, true);
			return true;
		}

		/// <summary>
		/// Nothing is rolled back; the installed program stays in place.
		/// </summary>
		public override void Undo()
		{
		}

		#endregion Methods
	}
}
