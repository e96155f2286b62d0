/*
 * Records an installed product in the current user's registry and removes that record again. Do
 * builds key names from the product's name, locale and version. It clears any earlier uninstall
 * entry, writes a product record under the manufacturer key, then writes an uninstall entry under
 * UninstallerRoot. Any exception in Do is logged and reported to the processor, and Do returns
 * false. Undo deletes the product record and the uninstall entry, logs any failure and still
 * reports progress.
 */
#region

using System;
using System.Linq;
using Microsoft.Win32;

#endregion 

namespace InstInterface.InstallerActions
{
    public class RegisterProductAction : InstallerAction
    {
        #region IInstallAction Members

        public override string Name => "Register Product";

        public override bool Do()
        {
            try
            {
                // Name "App", locale "en" and version "1.2" give "App_en_1.2". This name is used
                // for the uninstall entry and for the stale-entry cleanup under the manufacturer
                // key.
                var uninstallerKeyName = string.Format(@"{0}_{1}_{2}",
                    Product.ProductDescription.Name,
                    Product.ProductDescription.Locale,
                    Product.ProductDescription.Version);
                // The uninstaller CreateUninstallerAction builds. InstallPath "C:\P" gives
                // "C:\P\en\App\1.2\UninstProduct.exe".
                var uninstallPath = string.Format(@"{0}\{1}\{2}\{3}\UninstProduct.exe", Processor.InstallPath,
                    Product.ProductDescription.Locale, Product.ProductDescription.Name, Product.ProductDescription.Version);
                // With the same values, the product record under the manufacturer key is
                // "Software\en\App\1.2", where the install's file lists go too and SupportLib reads
                // it back. Undo rebuilds both names in the same orders, so any change here must be
                // made there too.
                var appProfileKeyName = string.Format(@"Software\{0}\{1}\{2}",
                    Product.ProductDescription.Locale,
                    Product.ProductDescription.Name,
                    Product.ProductDescription.Version);

                // Progress is reported at StartPercent before any registry key is touched.
                Processor.ReportProgress(@"Registering Product", StartPercent,
                    true);
                string[] subkeyNames;
                // ManufacturerRoot and UninstallerParentRoot are opened, or made on a registry that
                // lacks them. Any failure is reported by the outer catch and Do returns false.
                using (RegistryKey parentReg = Registry.CurrentUser.CreateSubKey(ProductProfile.ManufacturerRoot))
                {
                    // These names decide whether the manufacturer key below is opened or created.
                    subkeyNames = parentReg.GetSubKeyNames();
                }
                var key = ProductProfile.ManufacturerRoot + @"\" + Product.ProductDescription.Manufacturer;
                // Contains compares names case-sensitively. A manufacturer name that differs only
                // in case therefore takes the CreateSubKey branch, which also opens an existing
                // key for writing.
                using (RegistryKey manuKey = (subkeyNames.Contains(Product.ProductDescription.Manufacturer))
                    ? Registry.CurrentUser.OpenSubKey(key, true)
                    : Registry.CurrentUser.CreateSubKey(key))
                {
                    // Removes any subtree named like the uninstall entry. Errors, including a
                    // missing key, are ignored so a first install goes on.
                    try
                    {
                        manuKey.DeleteSubKeyTree(uninstallerKeyName);
                    }
                    catch
                    {
                    }
                    // If UninstallerRoot is absent, the null key throws. If the entry is missing
                    // or has subkeys, DeleteSubKey throws. Each case is swallowed here.
                    try
                    {
                        using (
                            RegistryKey uninstallKey = Registry.CurrentUser.OpenSubKey(
                                ProductProfile.UninstallerRoot, true))
                        {
                            uninstallKey.DeleteSubKey(uninstallerKeyName);
                        }
                    }
                    catch
                    {
                    }
                    // CreateSubKey makes every missing level of the multi-part path and opens an
                    // existing key. A reinstall of the same version therefore overwrites these
                    // values in place.
                    using (RegistryKey appKey = manuKey.CreateSubKey(appProfileKeyName))
                    {
                        appKey.SetValue(ProductProfile.ProductCodeKey, Product.ProductDescription.TypeID);
                        appKey.SetValue(ProductProfile.VersionKey, Product.ProductDescription.Version);
                        appKey.SetValue(ProductProfile.LocaleKey, Product.ProductDescription.Locale);
                        // BuildDate is stored as the text of the 64-bit value from ToBinary, so it
                        // must be read back with DateTime.FromBinary(long.Parse(...)).
                        appKey.SetValue(ProductProfile.BuildDateKey,
                            Product.ProductDescription.BuildDate.ToBinary().ToString());
                        appKey.SetValue(ProductProfile.UninstallerPathKey,
                            uninstallPath);
                    }
                    // The parent is created when missing, and its children decide whether
                    // UninstallerRoot is opened or created.
                    using (RegistryKey uninstallKey = Registry.CurrentUser.CreateSubKey(ProductProfile.UninstallerParentRoot))
                    {
                        subkeyNames = uninstallKey.GetSubKeyNames();
                        // The per-product entry is opened for writing if present, else created.
                        // Its values are then overwritten or added.
                        using (RegistryKey parentKey = (subkeyNames.Contains(ProductProfile.UninstallerKeyName))
                            ? Registry.CurrentUser.OpenSubKey(ProductProfile.UninstallerRoot, true)
                            : Registry.CurrentUser.CreateSubKey(ProductProfile.UninstallerRoot))
                        using (RegistryKey uninstallEntryKey = (parentKey.GetSubKeyNames().Contains(uninstallerKeyName))
                            ? parentKey.OpenSubKey(uninstallerKeyName, true)
                            : parentKey.CreateSubKey(uninstallerKeyName))
                        {
                            // The display name is the composite key name, such as "App_en_1.2",
                            // not the bare product name.
                            uninstallEntryKey.SetValue("DisplayName", uninstallerKeyName);
                            // InstallLocation holds the full path of the uninstaller executable,
                            // not a folder.
                            uninstallEntryKey.SetValue("InstallLocation", uninstallPath);
                            // The " -U" argument follows the quoted uninstaller path.
                            uninstallEntryKey.SetValue("UninstallString", $@"""{uninstallPath}"" -U");
                            // uninstallerKeyName always contains its two underscores, so this test
                            // always passes and DisplayVersion is always written.
                            if (!string.IsNullOrEmpty(uninstallerKeyName))
                                uninstallEntryKey.SetValue("DisplayVersion", Product.ProductDescription.Version);
                            if (!string.IsNullOrEmpty(Product.ProductDescription.Manufacturer))
                                uninstallEntryKey.SetValue("Publisher", Product.ProductDescription.Manufacturer);
                            // Only null skips this value. The icon name is appended straight after
                            // the executable path with no separator.
                            if (Product.ProductDescription.UninstallIconName != null)
                                uninstallEntryKey.SetValue("DisplayIcon",
                                    uninstallPath +
                                    Product.ProductDescription.UninstallIconName);
                            // HelpLink, URLInfoAbout and URLUpdateInfo are each written only when
                            // non-empty. Otherwise the value is left absent.
                            if (!string.IsNullOrEmpty(Product.ProductDescription.HelpLink))
                                uninstallEntryKey.SetValue("HelpLink",
                                    Product.ProductDescription.HelpLink);
                            if (!string.IsNullOrEmpty(Product.ProductDescription.URLInfoAbout))
                                uninstallEntryKey.SetValue("URLInfoAbout",
                                    Product.ProductDescription.URLInfoAbout);
                            if (!string.IsNullOrEmpty(Product.ProductDescription.URLUpdateInfo))
                                uninstallEntryKey.SetValue("URLUpdateInfo",
                                    Product.ProductDescription.URLUpdateInfo);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The full exception, with its stack, goes to the log. Only its message reaches
                // the processor below.
                Logger.Write($@"{Name}::{ex.ToString()}", Logger.MessageStatus.Error);
                Processor.InstallProcessError($@"Register Product failed.{ex.Message}");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Undo never throws. It reports completion at StartPercent whether or not the deletions
        /// succeed.
        /// </summary>
        public override void Undo()
        {
            try
            {
                var uninstallerKeyName = string.Format(@"{0}_{1}_{2}",
                    Product.ProductDescription.Name,
                    Product.ProductDescription.Locale,
                    Product.ProductDescription.Version);
                var appProfileKeyName = string.Format(@"Software\{0}\{1}\{2}",
                    Product.ProductDescription.Locale,
                    Product.ProductDescription.Name,
                    Product.ProductDescription.Version);

                var key = ProductProfile.ManufacturerRoot +
                          $@"\{Product.ProductDescription.Manufacturer}";
                // If the manufacturer key is missing, OpenSubKey returns null and the call below
                // throws. The catch then logs it and the uninstall entry is not deleted.
                using (RegistryKey parentReg = Registry.CurrentUser.OpenSubKey(key, true))
                {
                    // Only the version level, such as "Software\en\App\1.2", is removed. The
                    // "Software\en\App" parents and the manufacturer key stay.
                    parentReg.DeleteSubKeyTree(appProfileKeyName);
                }
                using (
                    RegistryKey uninstallKey = Registry.CurrentUser.OpenSubKey(ProductProfile.UninstallerRoot, true)
                    )
                {
                    // DeleteSubKey throws if the entry is missing or has subkeys. That error is
                    // only logged.
                    uninstallKey.DeleteSubKey(uninstallerKeyName);
                }
            }
            catch (Exception ex)
            {
                Logger.Write($@"{Name}" + $@"::{ex.ToString()}", Logger.MessageStatus.Error);
            }
            // This sits after the catch, so progress is reported even when a deletion failed.
            Processor.ReportProgress(@"Register Product Complete", StartPercent, true);
        }

        #endregion
    }
}
