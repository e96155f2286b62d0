/*
 * Checks whether a required .NET Framework version is installed and, if it is missing, installs it
 * from a bundled installer. GetAllDotNetVersions scans the NDP registry tree and returns a list of
 * label strings. Define looks for VersionDotNet in that list. When the label is absent, Define
 * writes the installer named by ResourceName into a temporary folder, runs it with Parameters, and
 * maps its exit code onto the inherited availability, warning, reboot and break flags.
 * ResourceName, Parameters, SuccessCodes and RebootCodes must all be set before Define runs.
 */
namespace InstInterface.Requirements
{
    using global::InstResources;
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;

    public class DotNetFrameworkRequirement : ProductRequirement
    {
        private string _resourceName;
        private string _versionDotNet;
        private string _parameters;
        /// <summary>
        /// Exit codes that count as a successful install. When null or empty, the check is skipped
        /// and every exit code passes.
        /// </summary>
        public List<int> SuccessCodes;
        /// <summary>
        /// Exit codes that mean a reboot is needed. These are checked only after SuccessCodes
        /// passes, so when SuccessCodes is non-empty a reboot code must also appear in it.
        /// </summary>
        public List<int> RebootCodes;

        /// <summary>
        /// Used both as the key for ResourcesProvider.GetResource and as the file name of the
        /// extracted installer, so it must also be a valid file name.
        /// </summary>
        public string ResourceName
        {
            get
            {
                return _resourceName;
            }
            set
            {
                _resourceName = value;
            }
        }

        /// <summary>
        /// Define tests this with an exact, case-sensitive List.Contains, so it must equal one of
        /// the labels GetAllDotNetVersions adds. Note that the 3.x labels spell ".Net" while the
        /// 4.5 labels spell ".NET".
        /// </summary>
        public string VersionDotNet
        {
            get
            {
                return _versionDotNet;
            }
            set
            {
                _versionDotNet = value;
            }
        }

        /// <summary>
        /// Passed unchanged as the installer's command-line arguments.
        /// </summary>
        public string Parameters
        {
            get
            {
                return _parameters;
            }
            set
            {
                _parameters = value;
            }
        }

        public override string Name
        {
            get
            {
                return "Microsoft .NET Framework";
            }
        }

        /// <summary>
        /// Returns an empty list when the NDP key is absent. A subkey that is missing is skipped.
        /// If any read throws, the error is logged and the labels found up to that point are
        /// returned.
        /// </summary>
        public List<string> GetAllDotNetVersions()
        {
            List<string> lstNames = new List<string>();

            try
            {
                RegistryKey ndpRK = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP");
                if (ndpRK != null)
                {
                    RegistryKey versionRK = ndpRK.OpenSubKey("v1.0\\Setup");
                    // The default of 0 makes a missing Install value read as not installed. The
                    // (int) cast throws if the value has another type, which ends the whole scan.
                    if (versionRK != null && (int)versionRK.GetValue("Install", 0) == 1)
                    {
                        lstNames.Add("v1.0");
                    }

                    versionRK = ndpRK.OpenSubKey("v1.1");
                    if (versionRK != null && (int)versionRK.GetValue("Install", 0) == 1)
                    {
                        lstNames.Add("v1.1");
                    }

                    versionRK = ndpRK.OpenSubKey("v2.0.50727");
                    if (versionRK != null && (int)versionRK.GetValue("Install", 0) == 1)
                    {
                        lstNames.Add("v2.0.50727");
                    }

                    versionRK = ndpRK.OpenSubKey("v3.0\\Setup");
                    if (versionRK != null && (int)versionRK.GetValue("Install", 0) == 1)
                    {
                        lstNames.Add(".Net Framework 3.0");
                    }

                    versionRK = ndpRK.OpenSubKey("v3.5");
                    if (versionRK != null)
                    {
                        if ((int)versionRK.GetValue("Install", 0) == 1)
                        {
                            lstNames.Add("v3.5");
                        }
                        // No default is given here, so null means the value is absent and no 3.5
                        // update labels are added.
                        object updateValue = versionRK.GetValue("SP");
                        if (updateValue != null)
                        {
                            // Each threshold adds its own label, so a higher value yields several
                            // labels. For example, v = 379893 adds all three 3.5 labels.
                            int v = (int)updateValue;
                            if (v >= 378389)
                            {
                                lstNames.Add(".Net Framework 3.5");
                            }
                            if (v >= 378675)
                            {
                                lstNames.Add(".Net Framework 3.5 SP1");
                            }
                            if (v >= 379893)
                            {
                                lstNames.Add(".Net Framework 3.5 Update(KB978125)");
                            }
                        }
                    }

                    // The 4.5.x labels come from the Release number that only the v4\Full key holds.
                    versionRK = ndpRK.OpenSubKey("v4\\Full");
                    if (versionRK != null)
                    {
                        object updateValue = versionRK.GetValue("Release");
                        if (updateValue != null)
                        {
                            int v = (int)updateValue;
                            // Only the 4.5.1 threshold differs by branch: the build that ships with
                            // OS version 6.3 has its own, lower Release number.
                            if (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor == 3)
                            {
                                if (v >= 378389)
                                {
                                    lstNames.Add(".NET Framework 4.5");
                                }

                                if (v >= 378675)
                                {
                                    lstNames.Add(".NET Framework 4.5.1");
                                }

                                if (v >= 379893)
                                {
                                    lstNames.Add(".NET Framework 4.5.2");
                                }
                            }
                            else
                            {
                                if (v >= 378389)
                                {

                                    lstNames.Add(".NET Framework 4.5");
                                }

                                if (v >= 378758)
                                {
                                    lstNames.Add(".NET Framework 4.5.1");
                                }

                                if (v >= 379893)
                                {
                                    lstNames.Add(".NET Framework 4.5.2");
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Logger.Write("Cann't read installed versions of .NET:" + ex, Logger.MessageStatus.Error);
            }
            return lstNames;
        }

        public override void Define()
        {
            string tempFolder = null;
            // Skips the registry check and installation entirely and reports the requirement as
            // met. No temporary folder is created on this path.
            if (NoAddSoftware)
            {
                this.isAvailable = true;
                this.isWarning = false;
                this.BreakProccess = false;
                Logger.Write("GetIsAvalable: " + Name + ", " + this.isAvailable);
                return;
            }
            // GetTempPath already ends with a separator, so the result contains a doubled
            // backslash, which Windows path handling accepts.
            tempFolder = string.Format(@"{0}\InstEng_softwares", Path.GetTempPath());
            if (!Directory.Exists(tempFolder))
            {
                Directory.CreateDirectory(tempFolder);
            }
            try
            {
                if (!GetAllDotNetVersions().Contains(VersionDotNet))
                {
                    
                    byte[] resource = ResourcesProvider.GetResource(ResourceName);

                    string installerFile = string.Format(@"{0}\{1}", tempFolder, ResourceName);
                    // WriteAllBytes overwrites any file of the same name left in the folder.
                    File.WriteAllBytes(installerFile, resource);

                    ProcessStartInfo info = new ProcessStartInfo();
                    info.FileName = installerFile;
                    info.Arguments = Parameters;

                    Process proc = new Process
                    {
                        StartInfo = info
                    };
                    proc.Start();
                    // Blocks with no timeout until the installer process exits.
                    proc.WaitForExit();
                    // The exit code is read before Dispose because it cannot be read from a
                    // disposed Process.
                    int exitCode = proc.ExitCode;
                    proc.Dispose();

                    // Example: with SuccessCodes {0, 7} and RebootCodes {7}, an exit code of 5
                    // fails here. An exit code of 7 passes and sets NeedReboot, and 0 marks the
                    // requirement available.
                    if (SuccessCodes != null && SuccessCodes.Count > 0 && !SuccessCodes.Contains(exitCode))
                    {
                        this.isAvailable = false;
                        this.isWarning = true;
                        this.WarningText = "Error";
                        this.BreakProccess = true;
                        // The return still runs the finally block, so the extracted installer is
                        // deleted on failure too.
                        return;
                    }
                    // Reset first, so a repeated Define call does not carry over an earlier reboot
                    // result.
                    NeedReboot = false;
                    if (RebootCodes != null)
                    {
                        NeedReboot = RebootCodes.Contains(exitCode);
                    }
                    if (NeedReboot)
                    {
                        this.isAvailable = false;
                        this.isWarning = true;
                        this.WarningText = ".Net have been installed.You need reboot computer.";
                        // A pending reboot is reported as unavailable with BreakProccess set,
                        // because the new framework is only usable after a restart.
                        this.BreakProccess = true; 
                    }
                    else
                    {
                        this.isAvailable = true;
                        this.isWarning = false;
                        this.BreakProccess = false;
                    }
                }
                else
                {
                    // Only isAvailable is set here. isWarning and BreakProccess keep whatever
                    // values they already had.
                    this.isAvailable = true;
                    Logger.Write("GetIsAvalable: " + Name + ", " + this.isAvailable);
                }
            }
            catch (Exception ex)
            {
                // Failures such as a missing resource or a process that cannot start are only
                // logged as a warning. The flags keep their previous values, which are false on a
                // new instance.
                Logger.Write("GetIsAvalable: " + Name + ", " + ex, Logger.MessageStatus.Warning);
            }
            finally
            {
                // Running in finally removes the extracted installer after success, failure or an
                // exception. A failed delete is only logged.
                try
                {	//Remove in temp folder
                    if (Directory.Exists(tempFolder))
                        Directory.Delete(tempFolder, true);
                }
                catch (Exception ex)
                {
                    Logger.Write("Cann't remove files from" + tempFolder + ", " + ex, Logger.MessageStatus.Error);
                }
            }
        }
    }
}
