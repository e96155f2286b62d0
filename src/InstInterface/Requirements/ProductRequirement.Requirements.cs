/*
 * Checks two install prerequisites and records each result in the isAvailable, isWarning and
 * BreakProccess flags inherited from ProductRequirement, logging the outcome through Logger. The
 * redistributable check does the following: it writes an embedded resource to a temp subfolder,
 * runs it with the given arguments, and judges its exit code against a success list. It skips all
 * of this when NoAddSoftware is set, or when the component is x64-only and the OS is 32-bit. The
 * process check passes only when no running process has the configured name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using InstResources;


namespace InstInterface.Requirements
{
	public class RedistributableRequirement : ProductRequirement
    {
        public string ResourceName { get; set; }
        public string Parameters { get; set; }
        public string Version { get; set; }
        public bool OnlyForx64 { get; set; }
        public string Link { get; set; }
        /// <summary>
        /// Exit codes that count as a successful install; when null or empty, any exit code is
        /// accepted.
        /// </summary>
        public List<int> SuccessCodes;

        public override string Name
        {
            get
            {
                return string.Format("Redistributable components '{0}'", this.Version);
            }
        }

        public override void Define()
        {
            int resultCode = 0;
            if (this.NoAddSoftware)
            {
                this.isAvailable = true;
                this.isWarning = false;
                this.BreakProccess = false;
                Logger.Write(Name + ": no add. components. ");
                return;

            }

            if (this.OnlyForx64 && !Helper.Is64BitOS())
            {
                this.isAvailable = true;
                this.isWarning = false;
                this.BreakProccess = false;
                Logger.Write(Name + ": not a 64-bit system. skip installing component.");
                return;
            }

            // Path.GetTempPath ends with a separator, so this is a subfolder of temp, and
            // ResourceName is later appended directly as the file name.
            string outputDir = string.Format("{0}RedistributableRequirements\\", Path.GetTempPath());

            if (!Directory.Exists(outputDir))
            {
                Directory.CreateDirectory(outputDir);
            }


            try
            {
                byte[] content = ResourcesProvider.GetResource(this.ResourceName);

                string dst = String.Format("{0}{1}", outputDir, this.ResourceName);
                File.WriteAllBytes(dst, content);

                ProcessStartInfo processStartInfo = new ProcessStartInfo();
                processStartInfo.FileName = dst;      // call setup.exe
                processStartInfo.Arguments = this.Parameters;

                Process proc = new Process();
                proc.StartInfo = processStartInfo;
                proc.Start();
                // Blocks until the installer finishes; ExitCode can only be read after the process
                // has exited.
                proc.WaitForExit();
                resultCode = proc.ExitCode;
                proc.Dispose();
                // Example: with SuccessCodes {0, 3010} and exit code 1603, the requirement becomes
                // unavailable, shows a warning, stops the process and exposes Link.
                if ((SuccessCodes != null) && (SuccessCodes.Count > 0))
                {
                    if (!SuccessCodes.Contains(resultCode))
                    {
                        isAvailable = false;
                        isWarning = true;
                        BreakProccess = true;
                        WarningText = string.Format("The program requires the Redistributable components '{0}'.(Please see 'Supported Software'.)", Version);
                        this.ExternalLink = this.Link;
                        return;
                    }
                }
                isAvailable = true;
            }

            catch (Exception ex)
            {
                // Only BreakProccess is set here, so isAvailable and isWarning keep whatever
                // values they had before the failure.
                this.BreakProccess = true;
                Logger.Write(Name + ": " + ex, Logger.MessageStatus.Warning);
                return;
            }
            finally
            {
                // Runs after any return or exception inside the try, so the log shows the final
                // flags and the temp folder is removed only once the installer has exited.
                Logger.Write(Name + ": isAvailable=" + this.isAvailable + "; isWarning=" + this.isWarning + "; BreakProccess=" + this.BreakProccess + "; resultCode=" + resultCode);
                try
                {
                    if (Directory.Exists(outputDir))
                    {
                        Directory.Delete(outputDir, true);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Write("Can`t delete temp with Redistributable Requirements " + outputDir + ": " + ex, Logger.MessageStatus.Error);
                }

            }

        }

        private static class Helper
        {



            [DllImport("kernel32", EntryPoint = "GetProcAddress")]
            private static extern IntPtr GetProcAddress(IntPtr hModule, string procName);

            [DllImport("Kernel32.dll", EntryPoint = "GetCurrentProcess")]
            private static extern IntPtr GetCurrentProcess();

            [DllImport("Kernel32.dll", EntryPoint = "GetModuleHandle")]
            private static extern IntPtr GetModuleHandle(string moduleName);

            [DllImport("Kernel32.dll", EntryPoint = "IsWow64Process")]
            private static extern bool IsWow64Process(IntPtr hProcess, out bool bWow64);
            /// <summary>
            /// A 64-bit process implies a 64-bit OS. A 32-bit process is on a 64-bit OS only if
            /// kernel32 exports IsWow64Process, the call succeeds, and it reports WOW64; every
            /// other path returns false.
            /// </summary>
            public static bool Is64BitOS()
            {
                IntPtr moduleHandle;
                if (IntPtr.Size == 8)
                {
                    return true;
                }
                moduleHandle = GetModuleHandle("kernel32.dll");
                if (moduleHandle == IntPtr.Zero)
                {
                    return false;
                }
                if (GetProcAddress(moduleHandle, "IsWow64Process") == IntPtr.Zero)
                {
                    return false;
                }
                bool isWow64;
                if (!(IsWow64Process(GetCurrentProcess(), out isWow64) && isWow64))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }
    }



    public class RunningProcessRequirement : ProductRequirement
    {
        public string ProcessName { get; set; }

        public override string Name
        {
            get
            {
                return string.Format("Procces '{0}' must be close", this.ProcessName);
            }
        }

        public override void Define()
        {
            try
            {
                // True when no process name matches ProcessName ignoring case; processes with
                // empty names are skipped, and an empty process list also yields true.
                this.isAvailable = DotNet4Replacement.Linq.All(Process.GetProcesses(), process => (string.IsNullOrEmpty(process.ProcessName) || !string.Equals(process.ProcessName, ProcessName, StringComparison.InvariantCultureIgnoreCase)));
                Logger.Write(this.Name + ": " + this.isAvailable);
            }
            catch (Exception ex)
            {
                // On failure isAvailable is left unchanged, so the requirement keeps its prior
                // state.
                Logger.Write(this.Name + ": " + ex, Logger.MessageStatus.Warning);

            }
        }
    }
}
