/*
 * Looks for a running process named bitguard, compared case-insensitively. When one is found, it
 * sets a warning but leaves the requirement available, and in either case it logs the resulting
 * availability.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using DotNet4Replacement;

namespace InstInterface.Requirements
{
    public class BitGuardWarningRequirement : ProductRequirement
    {
        public override string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return "BitGuardWarningRequirement";
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Define()
        {
            try
            {
                // Processes with empty names are skipped before lowercasing, and Find returns null
                // when nothing matches.
                if (Linq.ToList(Process.GetProcesses()).Find(item => !string.IsNullOrEmpty(item.ProcessName)
                    && item.ProcessName.ToLowerInvariant() == "bitguard") != null)
                {
                    isAvailable = true;
                    isWarning = true;
                    WarningText =
                        "Обнаружен активный процесс bitGuard, который может замедлить установку продукта. Рекомендуется выключить защиту компьютера перед установкой.";
                }
                else
                {
                    // Warning flags and text are not touched here, so they keep their earlier
                    // values.
                    isAvailable = true;
                }
                Logger.Write("" + Name + ": isAvailable = " + isAvailable.ToString());
            }
            catch (Exception ex)
            {
                // Errors, such as those from enumerating processes, are only logged and leave
                // availability unchanged.
                Logger.Write("Произошла ошибка при проверки флага" + Name + " ошибка:" + ex, Logger.MessageStatus.Warning);
            }
        }
    }
}
