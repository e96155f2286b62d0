/*
 * Turns Windows Error Reporting off or back on by writing values under its registry key in the
 * local machine and current user hives; disabling also excludes each named process through the
 * faultrep.dll export. Both methods write the same three values in the same order and open each
 * key for writing only if it exists. Any exception ends a method silently, so a failure part way
 * through keeps earlier writes and skips later ones.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace InstInterface
{
    public class ErrorReporting
    {
        /// <summary>
        /// The managed name differs from the native entry point, and DisableErrorReporting ignores
        /// the bool result.
        /// </summary>
        [DllImport("faultrep.dll", EntryPoint="AddERExcludedApplication", CharSet=CharSet.Unicode)]
        public static extern bool AddWERExcludedApplication(string procName);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DisableErrorReporting(List<string> procNames)
        {
            try
            {
                // A null key means the subkey is absent, so that value is skipped rather than
                // created.
                RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\Windows Error Reporting", true);
                if (key != null)
                {
                    key.SetValue("Disabled", 2, RegistryValueKind.DWord);
                    key.Close();
                }
                key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\Windows Error Reporting", true);
                if (key != null)
                {
                    key.SetValue("DontShowUI", 1, RegistryValueKind.DWord);
                    key.Close();
                }

                key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\Windows Error Reporting", true);
                if (key != null)
                {
                    key.SetValue("DontShowUI", 1, RegistryValueKind.DWord);
                    key.Close();
                }

                // Reached only if nothing above threw; an empty list adds no exclusions.
                foreach (var procName in procNames)
                {
                    AddWERExcludedApplication(procName);
                }
            }
            catch (Exception)
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void EnableErrorReporting()
        {
            try
            {
                // Writes 0 to the same three values that DisableErrorReporting set, but the
                // per-process exclusions it added stay in place.
                RegistryKey key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\Windows Error Reporting", true);
                if (key != null)
                {
                    key.SetValue("Disabled", 0, RegistryValueKind.DWord);
                    key.Close();
                }
                key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\Windows Error Reporting", true);
                if (key != null)
                {
                    key.SetValue("DontShowUI", 0, RegistryValueKind.DWord);
                    key.Close();
                }
                key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\Windows Error Reporting", true);
                if (key != null)
                {
                    key.SetValue("DontShowUI", 0, RegistryValueKind.DWord);
                    key.Close();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
