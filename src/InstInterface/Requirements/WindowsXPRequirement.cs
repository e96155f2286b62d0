/*
 * Marks the product unavailable on any Windows whose major version is 5, with a warning that names
 * the required minimum version and stops the process; every other version passes silently.
 */
using System;
using System.Linq;
using System.Text;
using InstInterface;
using Microsoft.Win32;

namespace InstInterface.Requirements
{
    public class WindowsXPRequirement : ProductRequirement
    {
        public override string Name
        {
            get { return StringResource.WindowsXPRequirement_Name; }
        }

        private string _MinVersion;

        public string MinVersion
        {
            get { return _MinVersion; }
            set { _MinVersion = value; }
        }

        public override void Define()
        {
            StringBuilder warningText;

            // Major version 5 covers Windows 2000, XP and Server 2003, so all of them fall through
            // to the failing branch.
            if (Environment.OSVersion.Version.Major != 5)
            {
                isAvailable = true;
                isWarning = false;
                BreakProccess = false;

                Logger.Write(StringResource.ProductRequirement_CheckComponent + Name + StringResource.ProductRequirement_ResultIs + isAvailable.ToString());

                return;
            }

            warningText = new StringBuilder();

            warningText.AppendLine(StringResource.PlatformRequirement_XPWarningText);
            // MinVersion is only shown in this text and is never compared with the running
            // version.
            warningText.Append(String.Format(StringResource.PlatformRequirement_MinVersionWarningText, this.MinVersion));

            isAvailable = false;
            isWarning = true;

            WarningText =warningText.ToString();
            BreakProccess = true;

            Logger.Write(StringResource.ProductRequirement_CheckComponent + this.Name + StringResource.ProductRequirement_ResultIs + isAvailable.ToString());
         }
        }
    }
