/*
 * Copies a library into the Windows SysWOW64 directory and, when a System32 directory exists, into
 * System32 as well, then registers each copy silently with regsvr32. Do builds both directory
 * paths from SystemRoot and calls RunRegProcess for each, SysWOW64 first. The first failing step
 * ends Do, so System32 is not touched when the SysWOW64 step fails. LibName and LibDirectory must
 * be set before Do runs, because they are passed straight into every copy and registration.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using InstResources;

namespace InstInterface.InstallerActions
{
    public class RegisterDllAction : InstallerAction
    {

        private string m_LibName;
        private string m_LibDirectory;        

        public override string Name
        {
            get { return "RegisterDllAction";}
        }

        public string LibName
        {
            get { return m_LibName; }
            set { m_LibName = value; }
        }

        public string LibDirectory
        {
            get { return m_LibDirectory; }
            set { m_LibDirectory = value; }
        }


        /// <summary>
        /// Returns true only when every attempted directory succeeds; System32 is skipped, not
        /// failed, when it is missing.
        /// </summary>
        public override bool Do()
        {
            string sysWow64Dir;
            string system32Dir;

            // Both paths end with a backslash because RunRegProcess appends the library name
            // directly, for example "C:\Windows" gives "C:\Windows\SysWOW64\" plus the library
            // name.
            sysWow64Dir = (Environment.GetEnvironmentVariable("SystemRoot") + "\\SysWOW64\\");
            system32Dir = Environment.GetEnvironmentVariable("SystemRoot") + "\\System32\\";

            if (!RunRegProcess(sysWow64Dir, LibDirectory, LibName))
                return false;

            if (Directory.Exists(system32Dir))
            {
                if (!RunRegProcess(system32Dir, LibDirectory, LibName))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Replaces the library in regDir and registers it silently; returns false after reporting
        /// to Processor on copy, start, timeout or non-zero exit.
        /// </summary>
        private bool RunRegProcess(string regDir, string libDir, string libName)
        {
            Process proc;

            // Earlier copies are removed first; any delete or listing error, including a missing
            // regDir, is swallowed and left to the copy below to surface.
            try
            {
                List<string> files = new List<string>();
                files.AddRange(Directory.GetFiles(regDir, libName, SearchOption.TopDirectoryOnly));
                foreach (string filename in files)
                {
                    try
                    {
                        File.Delete(filename);
                    }
                    catch { }
                }
            }
            catch { }

            try
            {
                // Paths are joined by plain concatenation, so LibDirectory must end with a
                // separator, as regDir does when called from Do.
                File.Copy(libDir + libName, regDir + libName, true);
            }
            catch (Exception ex)
            {
                Processor.InstallProcessError("RegisterDllAction.Do: the library could not be copied.");
                Logger.WriteE("RegisterDllAction.Do exception2:" + ex);
                return false;
            }

            ProcessStartInfo startInfo = new ProcessStartInfo();
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            startInfo.FileName = "regsvr32.exe";

            startInfo.UseShellExecute = false;
            // The /s switch stops regsvr32 from showing message boxes, and the quotes keep a path
            // that contains spaces as one argument.
            startInfo.Arguments = "/s " + "\"" + regDir + libName + "\"";

            try
            {
                proc = Process.Start(startInfo);
                // Process.Start can return null without throwing, so null is turned into an
                // exception to share the error reporting below.
                if (proc == null)
                    throw new Exception("RegisterDllAction.Do: the registration process was not started.");
            }
            catch (Exception ex)
            {
                Processor.InstallProcessError("RegisterDllAction.Do: the library could not be registered.");
                Logger.WriteE("RegisterDllAction.Do exception3:" + ex);
                return false;
            }

            // Polls once a second up to ten times, so a process is allowed roughly ten seconds,
            // and an exit is seen within about one second of happening.
            int secondsWaited = 0;
            while(secondsWaited < 10) //// 10 secs
            {
                System.Threading.Thread.Sleep(1000);

                if (proc.HasExited)
                    break;

                secondsWaited++;
            }

            // The process can still exit between this check and Kill, so an error from Kill is
            // ignored and the step is still reported as a timeout.
            if (!proc.HasExited)
            {
                try
                {
                    proc.Kill();
                }
                catch   { }

                Processor.InstallProcessError("RegisterDllAction.Do: the registration timed out.");
                Logger.WriteE("RegisterDllAction.Do: the library could not be registered.");
                return false;
            }

            // A zero exit code is taken as success, and any other code is logged as a failure.
            if (proc.ExitCode != 0)
            {
                Processor.InstallProcessError("RegisterDllAction.Do: the registration failed.");
                Logger.WriteE("RegisterDllAction.Do Error:" + proc.ExitCode);
                return false;
            }

            return true;
        }

        public override void Undo()
        {
            
        }

    }
}
