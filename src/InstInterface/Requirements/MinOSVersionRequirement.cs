/*
 * Checks that the running OS is at least a chosen Windows release and service pack level. The
 * chosen enum value selects a "major.minor" string from _version and a display name from _names.
 * Vista and 2008 both map to "6.0", so they pass or fail on the same machines.
 */
namespace InstInterface.Requirements
{
    using System;
    using System.Collections.Generic;

    public class MinOSVersionRequirement : ProductRequirement
    {
        public enum OSNamesEnum
        {
            Windows2000,
            WindowsXP,
            Windows2003,
            WindowsVista,
            Windows2008,
            Windows7OrWindows2008R2,
        }

        readonly Dictionary<OSNamesEnum, string> _version = new Dictionary<OSNamesEnum, string>()
        {
            {OSNamesEnum.Windows2000, "5.0"},
            {OSNamesEnum.WindowsXP, "5.1"},
            {OSNamesEnum.Windows2003,"5.2" },
            {OSNamesEnum.WindowsVista, "6.0"},
            {OSNamesEnum.Windows2008, "6.0"},
            {OSNamesEnum.Windows7OrWindows2008R2, "6.1"}
        };

        readonly Dictionary<OSNamesEnum, string> _names = new Dictionary<OSNamesEnum, string>()
        {
            {OSNamesEnum.Windows2000, "Windows 2000"},
            {OSNamesEnum.WindowsXP, "Windows XP"},
            {OSNamesEnum.Windows2003,"Windows 2003" },
            {OSNamesEnum.WindowsVista, "Windows Vista"},
            {OSNamesEnum.Windows2008, "Windows 2008"},
            {OSNamesEnum.Windows7OrWindows2008R2, "Windows 7/Windows 2008R2"}
        };

        private OSNamesEnum _osName;
        private int _servicePack;

        public OSNamesEnum Version
        {
            get { return _osName; }
            set { _osName = value; }
        }

        public int ServicePack
        {
            get { return _servicePack; }
            set { _servicePack = value; }
        }

        public override string Name
        {
            get
            {
                // Example: WindowsXP with ServicePack 2 gives "Minimal OS Version: Windows XP SP2
                // or above". A ServicePack of 0 drops the SP part.
                return "Minimal OS Version: " +
                       _names[Version] + (ServicePack > 0 ? " SP" + ServicePack : "") + " or above";
            }
        }

        public override void Define()
        {
            try
            {
                string[] versionParts = _version[Version].Split('.');
                System.Version minOSVersion = new System.Version(int.Parse(versionParts[0]), int.Parse(versionParts[1]), 0, this.ServicePack);
                // Only isAvailable is set. isWarning and BreakProccess keep their prior values.
                isAvailable = Environment.OSVersion.Version.CompareTo(minOSVersion) >= 0;
                Logger.Write("GetIsAvalable: " + Name + ", " + isAvailable);
            }
            catch (Exception ex)
            {
                // On an exception, isAvailable keeps its previous value.
                Logger.Write("GetIsAvalable: " + Name + ", " + ex, Logger.MessageStatus.Warning);
            }
        }
    }
}
