/*
 * Writes an embedded installer resource out to a file and, when asked, records that file's path in
 * the current user's registry so it can be found and removed later. Do fetches the bytes named by
 * ResourceName, writes them to FilePath and, only when NeedRegister is set, adds a value named by
 * that path under a per-product Files key. Undo deletes the file and tries to remove that value.
 * Errors are logged and passed to Processor rather than thrown, and Do signals failure by
 * returning false.
 */
using System;
using Microsoft.Win32;
using System.IO;

namespace InstInterface.InstallerActions
{
    /// <summary>
    /// This action is used to save resorce in file
    /// </summary>
    public class SaveFileFromResourceAction : InstallerAction
    {
        string resourceName;
        public string ResourceName
        {
            get { return resourceName; }
            set { resourceName = value; }
        }

        string filePath;

        public override string Name
        {
            get { return "SaveFileFromResourceAction"; }
        }
       
        public string FilePath
        {
            get { return filePath; }
            set { filePath = value; }
        }

        bool needRegister;

        public bool NeedRegister
        {
            get { return needRegister; }
            set { needRegister = value; }
        }

        public override bool Do()
        {       
            try
            {
                // A missing resource, or one that is not a byte array, comes back as null, and
                // WriteAllBytes then throws, which the outer catch turns into a false result.
                byte[] file = global::InstResources.ResourcesProvider.GetResource(ResourceName);

                // WriteAllBytes creates the file or overwrites an existing one at FilePath.
                System.IO.File.WriteAllBytes(FilePath, file);

                if (NeedRegister)
                {
                    try
                    {
                        // With Manufacturer "M", Locale "en", Name "App" and Version "1.0", the
                        // key opened below becomes
                        // HKCU\Software\M\Software\en\App\1.0\FilesToRemoveAfterUninstall\Files.
                        string productKeyPath = string.Format("Software\\{0}\\{1}\\{2}\\FilesToRemoveAfterUninstall", this.Product.ProductDescription.Locale, this.Product.ProductDescription.Name, this.Product.ProductDescription.Version);

                       if (Processor != null)
                            Processor.ReportProgress("Register installation file", EndPercent, true);

                        // Регистрируем в реестре для снятия файла при откате
                        using (RegistryKey filelist = Registry.CurrentUser.CreateSubKey(@"Software\" + this.Product.ProductDescription.Manufacturer + @"\" + productKeyPath))
                        using (RegistryKey fileKey = filelist.CreateSubKey("Files"))
                        {
                            // The full path is the value name and the data is empty, so
                            // registering the same path again just rewrites one value.
                            fileKey.SetValue(FilePath, "");
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Write("Error in " + Name + ": " + ex, Logger.MessageStatus.Error);
                        if (Processor != null)
                            Processor.InstallProcessError("Error saving file - " + ex.Message);
                        // The file written above stays on disk when registration fails; only the
                        // result reports the failure.
                        return false;
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                Logger.Write(String.Format("Error in {0}: {1}", Name, e), Logger.MessageStatus.Error);
                if (Processor != null)
                  Processor.InstallProcessError(String.Format("Error in {0}: {1}", Name, e.Message));

                return false;
            }
        }

        /// <summary>
        /// Delete file
        /// </summary>
        public override void Undo()
        {
            try
            {
                // File.Delete does not throw when the file is already gone, so Undo can run after
                // a partial or failed Do.
                System.IO.File.Delete(FilePath);

                
                try
                {
                    string productKeyPath = string.Format("Software\\{0}\\{1}\\{2}\\FilesToRemoveAfterUninstall", Product.ProductDescription.Locale, Product.ProductDescription.Name, this.Product.ProductDescription.Version);
                    // The key path must match the one built in Do, plus the Files subkey, or the
                    // value is never found; if the key is absent, OpenSubKey gives null and the
                    // resulting exception is caught and logged below.
                    using (RegistryKey filelist = Registry.CurrentUser.OpenSubKey(@"Software\" + this.Product.ProductDescription.Manufacturer + @"\" + productKeyPath + @"\Files", true))
                    {
                        // Passing false makes a missing value, as when NeedRegister was off, a
                        // silent no-op.
                        filelist.DeleteValue(FilePath, false);
                    }
                }
                catch (Exception e)
                {
                    Logger.Write("Error in " + Name + ": " + e, Logger.MessageStatus.Error);
                }

                this.Processor.ReportProgress("Don't unpacking resource!", StartPercent, true);
            }
            catch(Exception e) { Logger.Write("Error in " + Name + ": " + e, Logger.MessageStatus.Error); }
        }
    }
}
