/*
 * Reads product registration data that is kept under the current user's registry hive, turns
 * server error strings into ErrCode values and readable messages, and checks whether MD5 hashing
 * works on this machine. CheckProductRegistration and the License Helper timestamp getter and
 * setter all build the same key path,
 * Software\{manufacturer}\Software\{locale}\{product}\{version}. The setter stores the timestamp
 * as a DateTime.ToBinary string, and the getter parses that form back. GetInstalledProducts reads
 * the direct subkeys of Software\{manufacturer}. Most registry failures are caught and logged, and
 * the method returns false or a fallback value instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using InstInterface;
using Microsoft.Win32;
using System.Reflection;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using InstResources;
using DevExpress.XtraGrid.Views.Grid;

namespace SupportLib
{
    /// <summary>
    ///  Utils to check  licenses
    /// </summary>
    public static class Utils
    {
        #region ErrorCodeToString

        /// <summary>
        /// WebError code from server
        /// </summary>
        /// <param name="errorText">error code</param>
        /// <returns>error code for the server reply</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ErrCode ToErrCode(string errorText)
        {
            // Trimming and lower-casing make the match case- and whitespace-insensitive, so "
            // NoSuchUser " becomes "nosuchuser" and maps to NoSuchUser. A null errorText throws
            // NullReferenceException here before anything is reported.
            var s = errorText.Trim().ToLower();
            // An empty reply is not passed to ReportBug, so only a real error string is handed on.
            if (s != "")
                UserAreaFunctions.Instance.ReportBug(s);
            switch (s)
            {
                case "":
                    return ErrCode.None;
                // Two server spellings, "nosuchuservalue" and "nosuchuser", lead to the same code.
                case "nosuchuservalue":
                    return ErrCode.NoSuchUser;
                case "nosuchuser":
                    return ErrCode.NoSuchUser;
                case "nosuchproduct":
                    return ErrCode.NoSuchProduct;
                case "cannotverifyhash":
                    return ErrCode.ThisHardwareIsVirtualPc;
                case "candeletehardware":
                    return ErrCode.CanNotDeleteHardware;
                case "demoexpirederror":
                    return ErrCode.DemoExpired;
                case "useralreadyexists":
                    return ErrCode.UserAlreadyExists;
                case "licensekeyalreadyusedforthisproduct":
                    return ErrCode.NoSuchHardwareForThisSale;
                case "hardwarefileformatisinvalid":
                    return ErrCode.InvalidHardwareFile;
                case "ipnottrusted":
                    return ErrCode.UntrustedIp;
                case "cannotactivatethishardware":
                    return ErrCode.CannotActivateThisHardware;
            }

            // The untrimmed original text is logged, so the server's exact casing is kept. Any
            // string that has no case above ends here.
            Logger.WriteE(string.Format("Unhandled error {0}. Please attach it to bugreport so it can be added in a new release", errorText));
            return ErrCode.UnknownError;
        }

        /// <summary>
        /// Converts ErrorCode to a human readable message.
        /// </summary>
        /// <param name="errCode">ErrorCode</param>
        /// <returns>Human readbale message</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToMessage(this ErrCode errCode)
        {
            // The enum member's field is looked up by its name so that its DescriptionAttribute
            // can be read. For a numeric value that no member defines, ToString gives digits,
            // GetField returns null, and the attribute lookup throws.
            DescriptionAttribute da = (DescriptionAttribute)Attribute.GetCustomAttribute(
              errCode.GetType().GetField(errCode.ToString()),
                typeof(DescriptionAttribute));
            string res;
            // Members without a Description fall back to their enum name, for example
            // "UnknownError".
            if (da != null)
                res = da.Description;
            else
                res = errCode.ToString();
            // Every message that is produced goes to ReportBug before it is returned, whether it
            // came from a Description or from the enum name.
            UserAreaFunctions.Instance.ReportBug(res);
            return res;
        }

        #endregion

        #region HashTests
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string HashString(string value)
        {
            // ASCII encoding turns each non-ASCII character into '?', so strings that differ only
            // in such characters hash alike.
            byte[] hash = System.Text.Encoding.ASCII.GetBytes(value);
            // MD5 is created here. This is the step that TestHashString expects to fail with
            // InvalidOperationException.
            hash = new System.Security.Cryptography.MD5CryptoServiceProvider().ComputeHash(hash);
            string result = "";
            // Each byte is formatted as hex with no zero padding, so 0x0A adds "a" and 0xFF adds
            // "ff". The result can therefore be shorter than 32 characters, and changing the
            // format would change every stored hash.
            for (int i = 0; i < hash.Length; i++)
                result += hash[i].ToString("x").ToLower();
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TestHashString()
        {
            // A plain hash of a fixed string is the probe. Success returns true straight away.
            // Only InvalidOperationException is caught, so any other exception leaves the method.
            try
            {
                Utils.HashString("testHash");
                return true;
            }
            catch (InvalidOperationException ex)
            {
                // Only an exception message that mentions "IntPtr" goes on to the FIPS registry
                // check. Any other InvalidOperationException returns false without a message.
                if (ex.Message.Contains("IntPtr"))
                {

                    // When the FIPS policy key does not exist, the method returns false on the
                    // path below.
                    var key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\FIPS");
                    if (key != null)
                    {
                        // The value is cast straight to int, so an Enabled value stored as another
                        // type throws and ends the method with that exception. Zero means the
                        // policy is off, so false is returned.
                        if ((int)key.GetValue("Enabled") != 0)
                        {
                            // The system-wide crypto policy is only read, never switched off.
                            try
                            {

                                // The hash is tried again. If it still fails the same way, the user
                                // is told that the policy blocks it.
                                Utils.HashString("testHash");
                                // Reaching this line means the second attempt succeeded even
                                // though the policy is on.
                                return true;

                            }
                            catch (InvalidOperationException ex2)
                            {
                                // The warning is shown only for the same "IntPtr" failure. Any
                                // other InvalidOperationException returns false without telling
                                // the user.
                                if (ex2.Message.Contains("IntPtr"))
                                    XtraMessageBox.Show("The system crypto policy (FIPS) blocks the password hash", "Hash error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return false;
                            }
                        }
                        // Every path that does not end with a working hash returns false.
                        return false;
                    }
                    return false;

                }
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Returns true only when the exact version key exists and every manifest entry under its
        /// install directory exists on disk. When that key is missing, it returns false and
        /// collects older registrations of the same product into otherDescriptions. Both out values
        /// are assigned first, so they are never null, even when an exception causes false to be
        /// returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckProductRegistration(string manufacturer, string locale, string name, string version, out ProductDescription desc, out List<ProductDescription> otherDescriptions)
        {
            desc = new ProductDescription();
            otherDescriptions = new List<ProductDescription>();
            try
            {
                string keyname = string.Format(@"Software\{0}\Software\{1}\{2}\{3}", manufacturer, locale, name, version);
                // An unparseable version string throws here, and the outer catch turns that into
                // false.
                Version pattern = new Version(version);
                Logger.Write(@"Registry path: " + keyname + " HKCU");
                var pKey = Registry.CurrentUser.OpenSubKey(keyname);
                try
                {
                    bool result = true;

                    // The found branch fills desc. A missing "Build date" value makes long.Parse
                    // throw, so the method logs the exception and returns false.
                    if (pKey != null)
                    {
                        desc.Name = name;
                        desc.TypeID = (string)pKey.GetValue("Product Guid");
                        desc.BuildDate = DateTime.FromBinary(long.Parse((string)pKey.GetValue("Build date")));
                        desc.Version = (string)pKey.GetValue("Version");
                        desc.Locale = (string)pKey.GetValue("Locale");
                        desc.Manufacturer = manufacturer;
                        desc.RegistryPath = keyname;
                        desc.InstallDir = (string)pKey.GetValue("Product Installation Path");
                        // lets verify files
                        // Do not output them now, only check that they are ok.
                        List<FileSystemInfo> files = new List<FileSystemInfo>();

                        string installDir = pKey.GetValue(@"Product Installation Path") as string;

                        // Value names under Manifest are paths. Non-empty string data marks a
                        // file, while empty data marks a directory, so that entry is checked as a
                        // folder. Data that is not a string becomes null, which is not "", so it
                        // is treated as a file.
                        var fKey = pKey.OpenSubKey(@"Manifest", false);

                        string[] filesToList;
                        // Without a Manifest key, no entries are checked and result stays true.
                        if (fKey != null)
                        {
                            filesToList = fKey.GetValueNames();
                            foreach (string item in filesToList)
                            {

                                files.Add(
                                    fKey.GetValue(item) as string != "" ?
                                    (FileSystemInfo)new FileInfo(item) : new DirectoryInfo(item));
                            }
                        }

                        // Only entries whose full path starts with the install directory plus "/"
                        // are checked; the others are ignored. The Resources.MustReplaceSlash text
                        // in the prefix is replaced with "/". A null install directory leaves the
                        // prefix as just "/".
                        var filesList = files.FindAll(
                            (item) =>
                            item.FullName.StartsWith((installDir + @"/").Replace(Resources.MustReplaceSlash, "/")));
                        foreach (FileSystemInfo item in filesList)
                        {
                            // One missing file or directory makes result false, but the loop still
                            // visits every entry.
                            result &= item.Exists;
                        }
                    }
                    else
                    {

                        // When the requested version key is absent, false is returned even if
                        // older registrations are found. Those only fill otherDescriptions.
                        result = false;
                        string productKeyName =
                            string.Format(@"Software\{0}\Software\{1}\{2}",
                                          manufacturer,
                                          locale,
                                          name);
                        // The older layout joins manufacturer and name with no separator, so
                        // "Acme" and "Tool" give Software\AcmeTool.
                        string oldestLayoutKeyName = string.Format(@"Software\{0}{1}", manufacturer, name);
                        var productVersionsKey = Registry.CurrentUser.OpenSubKey(productKeyName);
                        try
                        {
                            if (productVersionsKey != null)
                            {
                                // Each version subkey of the product is read in the same way as
                                // the exact key. A missing value throws, ends the whole method
                                // with false, and leaves otherDescriptions holding the entries
                                // added before it.
                                foreach (string item in productVersionsKey.GetSubKeyNames())
                                {
                                    using (var sKey = productVersionsKey.OpenSubKey(item))
                                    {
                                        if (sKey != null)
                                        {
                                            var foundDescription = new ProductDescription();
                                            foundDescription.Name = name;
                                            foundDescription.TypeID = (string)sKey.GetValue("Product Guid");
                                            foundDescription.BuildDate = DateTime.FromBinary(long.Parse((string)sKey.GetValue("Build date")));
                                            foundDescription.Version = (string)sKey.GetValue("Version");
                                            foundDescription.Locale = (string)sKey.GetValue("Locale");
                                            foundDescription.Manufacturer = manufacturer;
                                            // RegistryPath is built from the product key and the
                                            // subkey name through Resources.ChildPathTemplate.
                                            foundDescription.RegistryPath = string.Format(Resources.ChildPathTemplate, productKeyName, item);
                                            foundDescription.InstallDir = (string)sKey.GetValue("Product Installation Path");

                                            //lets add all stuff to check version of deprecated it registration row
                                            // Only registrations older than the requested version,
                                            // with the same locale and name ignoring case, are
                                            // listed as other installs.
                                            if (pattern > new Version(foundDescription.Version))
                                            {
                                                // Example with a requested version of 2.1: a
                                                // registration at 2.0 is added, while 2.1 or 3.0 are
                                                // left out.
                                                if (locale.ToLower() == foundDescription.Locale.ToLower())
                                                    if (name.ToLower() == foundDescription.Name.ToLower())
                                                        otherDescriptions.Add(foundDescription);
                                            }
                                        }
                                    }

                                }
                            }
                        }
                        finally
                        {
                            if (productVersionsKey != null)
                                productVersionsKey.Dispose();
                        }

                        // The older-layout key is read even after sibling versions were found, so
                        // both kinds can appear in otherDescriptions.
                        var oldestLayoutKey = Registry.CurrentUser.OpenSubKey(oldestLayoutKeyName);
                        try
                        {
                            if (oldestLayoutKey != null)
                            {
                                var foundDescription = new ProductDescription();
                                foundDescription.Name = name;
                                foundDescription.TypeID = (string)oldestLayoutKey.GetValue("Product Guid");
                                foundDescription.BuildDate = DateTime.FromBinary(long.Parse((string)oldestLayoutKey.GetValue("Build date")));
                                foundDescription.Version = (string)oldestLayoutKey.GetValue("Version");
                                foundDescription.Locale = (string)oldestLayoutKey.GetValue("Locale");
                                foundDescription.Manufacturer = "1.0.0.0";
                                foundDescription.RegistryPath = oldestLayoutKeyName;
                                // For this layout the stored install path is combined with the
                                // product name through ChildPathTemplate. OldInstallStyle marks
                                // the entry as coming from this layout.
                                foundDescription.InstallDir = string.Format(Resources.ChildPathTemplate, oldestLayoutKey.GetValue(@"Product Installation Path"), name);
                                foundDescription.OldInstallStyle = true;
                                //lets add all stuff to check version of deprecated it registration row
                                if (pattern > new Version(foundDescription.Version))
                                {
                                    if (locale.ToLower() == foundDescription.Locale.ToLower())
                                        if (name.ToLower() == foundDescription.Name.ToLower())
                                            otherDescriptions.Add(foundDescription);
                                }
                            }
                        }
                        finally
                        {
                            if (oldestLayoutKey != null)
                                oldestLayoutKey.Dispose();
                        }
                    }
                    // The Dispose calls in the finally blocks still run after this return.
                    return result;
                }
                finally
                {
                    if (pKey != null)
                        pKey.Dispose();
                }

            }
            catch (Exception ex)
            {
                // Any failure above, including a parse error, a missing value or an invalid
                // version, is logged as an error and returns false.
                Logger.Write("internal exception: " + ex, Logger.MessageStatus.Error);
                return false;
            }
        }


        /// <summary>
        /// Returns the stored License Helper timestamp. A missing value gives default(DateTime).
        /// Any failure, such as a missing key or an unparseable value, is logged and gives
        /// DateTime.Now instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime GetLastLicenseHelperStart(string manufacturer, string locale, string product, string version)
        {
            try
            {
                string keyname = string.Format(@"Software\{0}\Software\{1}\{2}\{3}", manufacturer, locale, product, version);

                using (var pKey = Registry.CurrentUser.OpenSubKey(keyname))
                {
                    // When the version key does not exist, pKey is null and this call throws. The
                    // catch below then returns DateTime.Now.
                    if (pKey.GetValue(@"Last call from License Helper") == null)
                        return new DateTime();

                    // The value is parsed back from the DateTime.ToBinary string that
                    // SetLastLicenseHelperStart writes.
                    return DateTime.FromBinary(long.Parse((string)pKey.GetValue(@"Last call from License Helper")));
                }
            }
            catch (Exception ex)
            {
                Logger.Write(@"Could not read timestamp from registry." + ex, Logger.MessageStatus.Warning);

                return DateTime.Now;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetLastLicenseHelperStart(string manufacturer, string locale, string product, string version, DateTime dateTime)
        {
            try
            {
                string keyname = string.Format(@"Software\{0}\Software\{1}\{2}\{3}", manufacturer, locale, product, version);
                // The key is opened for writing but never created. If it does not exist, pKey is
                // null, SetValue throws, and the exception is only logged as a warning.
                RegistryKey pKey = Registry.CurrentUser.OpenSubKey(keyname, true);
                try
                {
                    // Written as a string, the form the getter parses.
                    pKey.SetValue(@"Last call from License Helper", dateTime.ToBinary().ToString());
                }
                finally
                {
                    if (pKey != null)
                        pKey.Dispose();
                }

            }
            catch (Exception ex)
            {
                Logger.Write(@"Caanot read timestamp from registry." + ex, Logger.MessageStatus.Warning);
            }
        }
        /// <summary>
        /// Returns false with an empty list when Software\{manufacturer} is missing. Otherwise each
        /// direct subkey is read as one product whose Name is the subkey name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetInstalledProducts(string manufacturer, out List<ProductDescription> products)
        {
            products = new List<ProductDescription>();
            try
            {
                Logger.Write(@"-------------- Installed products by " + manufacturer + " --------------");

                var pKey = Registry.CurrentUser.OpenSubKey(@"Software\" + manufacturer);

                if (pKey == null)
                    return false;

                try
                {
                    foreach (string keyname in new List<string>(pKey.GetSubKeyNames()))
                    {
                        using (var key = pKey.OpenSubKey(keyname))
                        {
                            // A subkey that lacks a string "Build date" makes long.Parse throw.
                            // That ends the loop and returns false, with products holding the
                            // entries read before it.
                            var desc = new ProductDescription
                                           {
                                               Name = keyname,
                                               TypeID = (string)key.GetValue("Product Guid"),
                                               BuildDate = DateTime.FromBinary(long.Parse((string)key.GetValue("Build date"))),
                                               Version = (string)key.GetValue("Version"),
                                               Locale = (string)key.GetValue("Locale"),
                                               InstallDir = (string)key.GetValue("Product Installation Path")
                                           };
                            products.Add(desc);
                        }

                    }
                }
                finally
                {
                    // The manufacturer key is closed on every path through the loop, including
                    // when a subkey fails to parse.
                    pKey.Close();
                }
                return true;
            }
            catch (Exception ex)
            {
                // Errors here are logged at Error level and return false. The products list keeps
                // whatever was already added.
                Logger.Write(@"internal exception:" + ex, Logger.MessageStatus.Error);
                return false;
            }
        }
    }
}
