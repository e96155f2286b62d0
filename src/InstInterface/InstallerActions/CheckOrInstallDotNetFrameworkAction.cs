/*
 * Checks the local machine registry for installed .NET Framework versions. When the wanted version
 * string is missing from that list, it writes an embedded installer resource to the temp folder,
 * runs it with the configured arguments and checks its exit code. GetAllDotNetVersions builds the
 * list that Do searches, so VersionDotNet must equal one of the exact strings it adds. The
 * extracted installer is deleted in the finally block whether the try block succeeds or fails.
 * Errors are logged, reported to Processor and turned into a false result rather than rethrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using InstResources;


namespace InstInterface.InstallerActions
{
    /// <summary>
    /// Action to check that specified .NET Framework version is installed or 
    /// to Install it otherwise
    /// </summary>
    public class CheckOrInstallDotNetFrameworkAction : InstallerAction
    {
        /// <summary>
        /// ResourceName serves twice: as the key passed to ResourcesProvider and as the file name
        /// of the extracted installer inside the temp folder.
        /// </summary>
        private string _resourceName;
        public string ResourceName
        {
            get { return _resourceName; }
            set { _resourceName = value; }
        }
        /// <summary>
        /// VersionDotNet is matched by exact string equality against the list from
        /// GetAllDotNetVersions, so the forms differ by version: "3.5" and "4.0" match, but 3.0
        /// must be given as "v3.0" and 2.0 as "v2.0.50727\".
        /// </summary>
        private string _versionDotNet;
        public string VersionDotNet
        {
            get { return _versionDotNet; }
            set { _versionDotNet = value; }
        }
        /// <summary>
        /// Passed unchanged as the command-line arguments of the installer process.
        /// </summary>
        private string _params;
        public string Parameters
        {
            get { return _params; }
            set { _params = value; }
        }
        public override string Name
        {
            get { return "Проверка и установка .Net Framework"; }
        }
        /// <summary>
        /// Exit codes treated as success; when this is null or empty, any exit code is accepted.
        /// </summary>
        public List<int> SuccessCodes;

        #region Реализация методов базового класса

        public List<string> GetAllDotNetVersions()
        {
            List<string> frameworks = new List<string>();

            // Any exception, such as a missing Version value under v4\Full, ends the
            // scan. The versions found up to that point are still returned, so a later failure
            // cannot hide an earlier match.
            try
            {
                // The key is opened under HKEY_LOCAL_MACHINE; if it does not exist, the method
                // returns an empty list without logging anything.
                RegistryKey ndpKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP");

                if (ndpKey != null)
                {
                    RegistryKey key = ndpKey.OpenSubKey(@"v1.1.4322");
                    if (key != null)
                    {
                        // Equals compares the boxed registry value, and a DWORD value comes back
                        // as a boxed int, so only a stored 1 counts as installed.
                        if (Equals(key.GetValue("Install"), 1))
                        {
                            frameworks.Add("1.1.4322");
                        }
                    }

                    key = ndpKey.OpenSubKey(@"v2.0.50727\");
                    if (key != null && Equals(key.GetValue("Install"), 1))
                    {
                        frameworks.Add(@"v2.0.50727\");
                    }

                    key = ndpKey.OpenSubKey(@"v3.0");
                    if (key != null && Equals(key.GetValue("Install"), 1))
                    {
                        frameworks.Add(@"v3.0");
                    }

                    key = ndpKey.OpenSubKey(@"v3.5");
                    if (key != null && Equals(key.GetValue("Install"), 1))
                    {
                        frameworks.Add("3.5");
                    }

                    // A v4 Full install with Install = 1 is reported as "4.5" when it has the
                    // Release value that 4.5 and later write.
                    key = ndpKey.OpenSubKey(@"v4\Full");
                    if (key != null && Equals(key.GetValue("Install"), 1) && key.GetValue("Release") != null)
                    {
                        frameworks.Add("4.5");
                    }

                    // The same key is read again so that a 4.0-series Version is reported as
                    // "4.0".
                    key = ndpKey.OpenSubKey(@"v4\Full");

                    if (key != null)
                    {
                        string version = (string)key.GetValue("Version");
                        object installed = key.GetValue("Install");
                        if (version.StartsWith("4.0") && Equals(installed, 1))
                        {
                            frameworks.Add("4.0");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Write("Error checking frameworks, maybe they are not installed! - " + ex, Logger.MessageStatus.Error);
            }

            return frameworks;
        }


        /// <summary>
        /// overridden Do method
        /// </summary>
        /// <returns></returns>
        public override bool Do()
        {
            Processor.ReportProgress(Name, StartPercent, true);
            // GetTempPath returns a path ending in a directory separator, so appending
            // ResourceName directly forms a file path inside the temp folder.
            string tempDir = Path.GetTempPath();
            if (!Directory.Exists(tempDir))
            {
                Directory.CreateDirectory(tempDir);
            }
            try
            {
                List<string> installedDotNetVersions = GetAllDotNetVersions();
                // When the version is already present, nothing is extracted or run, and the action
                // goes straight to reporting its end progress and succeeding.
                if (!installedDotNetVersions.Contains(VersionDotNet))
                {
                    // выгружаем установщик .Net Framework в папку Temp
                    byte[] bytes = ResourcesProvider.GetResource(ResourceName);
                    string filePath = string.Format("{0}{1}", tempDir, ResourceName);                        
                    File.WriteAllBytes(filePath, bytes);

                    ProcessStartInfo startInfo = new ProcessStartInfo();
                    startInfo.FileName = filePath;
                    startInfo.Arguments = Parameters;

                    Process install = new Process();
                    install.StartInfo = startInfo;
                    install.Start();
                    // Waiting blocks until the installer exits. This makes ExitCode readable and
                    // ensures the file is no longer running when the finally block deletes it.
                    install.WaitForExit();
                    int exitCode = install.ExitCode;

                    if (SuccessCodes != null && SuccessCodes.Count > 0)
                    {
                        if (!SuccessCodes.Contains(exitCode))
                        {
                            // This throw lands in the catch below, so a rejected exit code takes
                            // the same path as a failure to extract or start the installer.
                            throw new Exception("Код ошибки при установке .Net Framework");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Write("Exception in " + Name + ": " + ex, Logger.MessageStatus.Error);
                Processor.InstallProcessError("Ошибка при установке " + ex.Message);
                // The finally block still runs before this return, so the extracted file is
                // removed on failure too.
                return false;
            }
            finally
            {
                // удаляем выгруженный установщик
                if (File.Exists(tempDir + ResourceName))
                {
                    File.Delete(tempDir + ResourceName);
                }
            }
            // End progress is reported only on the success path; a failed run leaves progress at
            // StartPercent.
            Processor.ReportProgress("Настройка параметров окружения", EndPercent, true);
            return true;
        }



        /// <summary>
        /// overridden Undo method
        /// </summary>
        /// <returns></returns>
        public override void Undo()
        {
        }
        #endregion Реализация методов базового класса
    }
}
