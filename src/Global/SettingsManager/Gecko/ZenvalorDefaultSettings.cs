/*
 * Holds default navigator, HTTP request, window and screen values for a Gecko-based browser as
 * string and int constants. The one computed value is the hardware-concurrency string. On first
 * read it asks Windows for the processor count through the GetSystemInfo import, then caches the
 * result in a static field for later reads.
 */
using System;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using NLog;

namespace Global.SettingsManager.Gecko
{
    public static class ZenvalorDefaultSettings
    {
        /// <summary>
        /// Mirrors the native SYSTEM_INFO layout field by field, since GetSystemInfo fills it by
        /// reference. The order and sizes must match the native struct even though only
        /// dwNumberOfProcessors is read.
        /// </summary>
        internal struct SYSTEM_INFO
        {
            public int dwOemId;
            public int dwPageSize;
            public IntPtr lpMinimumApplicationAddress;
            public IntPtr lpMaximumApplicationAddress;
            public IntPtr dwActiveProcessorMask;
            public int dwNumberOfProcessors;
            public int dwProcessorType;
            public int dwAllocationGranularity;
            public short wProcessorLevel;
            public short wProcessorRevision;
        }

        /// <summary>
        /// The native function returns nothing, so the caller reads its answer straight from the
        /// struct it passed in.
        /// </summary>
        [DllImport("kernel32.dll")]
        internal static extern void GetSystemInfo(ref SYSTEM_INFO Info);

        /// <summary>
        /// Navigator-style defaults are all strings, numeric and boolean ones included, such as "0"
        /// and "true".
        /// </summary>
        public const string DefaultUserAgentAppCodeName = "Mozilla";
        public const string DefaultUserAgentAppName = "Netscape";
        public const string DefaultUserAgentAppVersion = "5.0 (Windows)";
        public const string DefaultUserAgentAppMinorVersion = "0";
        public const string DefaultUserAgentBrowserLanguage = "en-US";
        public const string DefaultUserAgentCpuClass = "";
        public const string DefaultUserAgentLanguage = "";
        public const string DefaultUserAgentOsCpu = @"Windows NT 10.0; WOW64";
        public const string DefaultUserAgentPlatform = "Win32";
        public const string DefaultUserAgentProduct = "Gecko";
        public const string DefaultUserAgentProductSub = "20100101";
        public const string DefaultUserAgentVendor = "";
        public const string DefaultUserAgentVendorSub = "";

        public static string DefaultUserAgentHardwareConcurrency
        {
            get
            {
                // Only the first read, or a read after the cache held whitespace, calls into
                // Windows. Later reads return the cached text, e.g. "8" on an eight-processor
                // machine.
                if (string.IsNullOrWhiteSpace(_defaultUserAgentHardwareConcurrency))
                {
                    SYSTEM_INFO sysinfo = new SYSTEM_INFO();
                    GetSystemInfo(ref sysinfo);
                    _defaultUserAgentHardwareConcurrency = sysinfo.dwNumberOfProcessors.ToString();
                }
                return _defaultUserAgentHardwareConcurrency;
            }
        }

        public const string DefaultUserAgentMaxTouchPoints = "0";
        public const string DefaultUserAgentMsManipulationViewsEnabled = "false";
        public const string DefaultUserAgentMsMaxTouchPoints = "0";
        public const string DefaultUserAgentMsPointerEnabled = "true";
        public const string DefaultUserAgentPointerEnabled = "true";
        public const string DefaultUserAgentWebDriver = "false";
        public const string DefaultUserAgentLanguages = "en-US,en";
        /// <summary>
        /// Backing cache for DefaultUserAgentHardwareConcurrency. It stays null until the
        /// property's first read fills it.
        /// </summary>
        private static string _defaultUserAgentHardwareConcurrency = null;
        
        /// <summary>
        /// Request defaults: the full user-agent string plus Accept, Accept-Charset,
        /// Accept-Encoding and Accept-Language values in standard HTTP header syntax, with
        /// q-weights where preference matters.
        /// </summary>
        public const string DefaultUserAgentBuildId = "20160601155443";
        public const string DefaultUserAgent = "Mozilla/5.0 (Windows NT 10.0; WOW64; rv:45.0) Gecko/20100101 Firefox/45.0";
        public const string DefaultAccept = "text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
        public const string DefaultAcceptCharset = "iso-8859-1,*,utf-8";
        public const string DefaultAcceptEncoding = "gzip, deflate";
        public const string DefaultAcceptLanguage = "en-US,en;q=0.5";
        public const string DefaultUserAgentDoNotTrack = "unspecified";

        public const int DefaultWindowInnerWidth = 50505;

        public const int DefaultWindowInnerHeight = 50505;
        /// <summary>
        /// The outer-size shift values, 16 horizontally and 108 vertically, are kept apart from the
        /// window size constants.
        /// </summary>
        public const int DefaultWindowOuterWidthShift = 16;

        public const int DefaultWindowOuterHeightShift = 108;

        public const int DefaultWindowOuterWidth = 50505;

        public const int DefaultWindowOuterHeight = 50505;

        /// <summary>
        /// A window position of -8 on both axes puts the window's top-left corner left of and above
        /// the screen origin.
        /// </summary>
        public const int DefaultWindowScreenX = -8;

        public const int DefaultWindowScreenY = -8;

        public const int DefaultScreenLeft = 50505;

        public const int DefaultScreenTop = 50505;

        public const int DefaultScreenWidth = 50505;

        public const int DefaultScreenHeight = 50505;

        public const int DefaultScreenPixelDepth = 50505;

        public const int DefaultScreenColorDepth = 50505;

        public const int DefaultScreenAvailLeft = 50505;

        public const int DefaultScreenAvailTop = 50505;

        public const int DefaultScreenAvailWidth = 50505;

        public const int DefaultScreenAvailHeight = 50505;
    }
}
