/*
 * Describes one product to an installer framework by overriding ProductInstallInstructionBase. The
 * overrides supply product metadata and icon, prerequisite checks, shortcuts, the program to
 * launch after setup and an application-data folder. InstallActions, UninstallActions and
 * UpdateActions each return a newly built, ordered list of action objects whose StartPercent
 * values rise along the list. UpdateActions calls the other two and compresses them into the lower
 * and upper halves of the progress range. UpdatedProduct, when set, adds a folder copy from the
 * earlier install and supplies the registry path and unregister data for removal. Several members
 * test a literal string against itself, which fixes which branch runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using InstInterface;
using InstInterface.InstallerActions;
using InstInterface.Requirements;

namespace Instructions
{
    [global::System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public class Loader
    {
        /// <summary>
        /// Returns the runtime Type of a freshly created Loader; the instance itself is not kept.
        /// </summary>
        public static Type Init()
        {
            return new Loader().GetType();
        }
    }

    [global::System.Runtime.InteropServices.ComVisibleAttribute(true)]
    public class Instructions : ProductInstallInstructionBase
    {
        /// <summary>
        /// Runs before any override is queried. The tested literal starts with itself, so the
        /// IsDemoWithLicense custom parameter is added with the value "true". OnlyUpdateOldVersion
        /// is also switched on.
        /// </summary>
        public Instructions()
        {
            if ("GallaNo MCS".StartsWith("GallaNo MCS"))
            {
                AddCustomParam("IsDemoWithLicense", "true");
            }
            OnlyUpdateOldVersion = true;
        }

        #region Overrides of ProductInstallInstructionBase

        /// <summary>
        /// Builds a new ProductDescription, and decodes the icon again, on every get. Callers such
        /// as GetShortcuts read Locale and Version several times, so each read constructs another
        /// copy. The copies hold the same constant values but different Icon objects.
        /// </summary>
        public override ProductDescription ProductDescription
        {
            get
            {
                // The uninstall icon path takes the first branch of the conditional because the
                // literal starts with itself. The three URL properties are lowercased with the
                // invariant culture, so the locale segment in them ends up lowercase.
                var description = new ProductDescription
                                                {
                                                    Manufacturer = @"CyneRex",
                                                    Name = "GallaNo MCS",
                                                    TypeID = "b7ec6d35-81de-414b-b4db-de0bcdcc3a7f",
                                                    BuildDate = new DateTime(2017, 8, 08),
                                                    Version = @"2.8.1.0",
                                                    Locale = @"RU",
                                                    ProductType = ProductTypeEnum.Full,
                                                    UninstallIconName = "GallaNo MCS".StartsWith("GallaNo MCS")?@"\Progs\GallaNoMCS.exe":@"\Progs\GallaNo.exe",
                                                    HelpLink = @"http://vendor.example/RU/products/poster/".ToLowerInvariant(),
                                                    URLInfoAbout = @"http://vendor.example/RU/products/poster/".ToLowerInvariant(),
                                                    URLUpdateInfo = @"http://vendor.example/RU/products/poster/".ToLowerInvariant()
                                                };

                // Any exception from Base64ToImage is swallowed, leaving Icon at the value a new
                // ProductDescription starts with. The description is returned either way.
                try
                {
                    description.Icon = Base64ToImage(
                        @"iVBORw0KGgoAAAANSUhEUgAAABAAAAAQCAYAAAAf8/9hAAAAIGNIUk0AAHolAACAgwAA+f8AAIDpAAB1MAAA6mAAADqYAAAXb5JfxUYAAAAJcEhZcwAACxIAAAsSAdLdfvwAAAPtSURBVDhPTZNvSBtnHIB/d2d6iYl3GuOyuNR6NfGS06rzzNR2UI26rBv9Q1tZCxvtKIyhbFiUfRCKZWMwUVZZmTCZJYoRNY0Gk2DUUoyRNlo7VsfEdqtLYqoxtUnqXGNidLu4fdgLD++3h+d9+f1gdXUVVrxeCIfD4Gw6i862N0COVIzOttXtfVRWgLna6+MKaVoShqKIRYqgE0/WYNJmhsnxsX3A5/OB1+NBQglBw/vY9NdXEVdr447zetOuo7kx7rh+Ne6q027dv1yO3RJD0uSSD+6MGmHSakY4AAKBAAS4ikTB9Gfv7gvm2ur5C5218dgiBO82fBp3NF1Kn7lSKhhl5bilQIob6TR8MIfA7iwtY+Bf84N/dQ1JCGaazyUEXH7jpvNaU3SquTHmaP74levLC8+mLpRJbeVZrpEyBT1Epy0O58lShlgZD/z+AKxxknAmIM0EcH/wBTbbWkfea7m87mypl7m++sQ3dUWrdFxS5ds/0PgsJ9mXY2dL/PYzqqNWHZMGAZ8HAu7lxBOQRgKwgNfN/6nt86SZlovJrmsfCiYvatJNRRLT2Kk8T2iRiGw9JLfDC2RkvLZ43aZjPMAdZMPnQVokgH+TCkR3Jp//yGoQdlLJeGsmT6TPSU41aQ4V2s6wwa158lXElRrn7m3bafZPq66wACq1lejCQBfeJsYyOcFIp5zP9uWTVBctUre9jjm6KFH2kIq8az1Br4QekZGtB6kxrmB7/Dy7bqmivYAC8DtkvDc65ELtTUr0i0lDPjaVCH+1HSfne4uynuoZqcZw5DWVrfrgOxO1mtWRKnpzorbEP3GOKRrVMSTwECC/lSC3u9WSBXOVbH3NkhILj4t2Nuwpf9lOKVb07CFPDyOZM5UfzhqtYH42H1Mzo9WqJbOuSGR978gBwBBEoM8Ts/bTyt/9djIacRC7O05iL3qP2H0xQ273H1ev6/Pk1EDBQaG5khHYtAxurM49YD9JYdYaFQYdN24Ie948nD1QQT0JThHx6Ayxt+Mg/o46iL3wfWLnx1L62Q80lWGuUOIjBRLswQk1NqbLR8dqGIQDEgX4d5RY0VUo8z+fFsUSgugUuRed5gTzKdH+t1VBQ7Eiw3hMgUW+b0A70wD6qWQwZAv2AR6K4O2SpEU9I/ebtOpgeE4U3ZwnYi/nRLERLR00FCqCxsocm6UmF+NmBQ2EwpDYm+f/ASgC2E25UNDDyDMNJcqNvhI63F2k3LhVnLvZW0qH+lll+qBGyRs8qkC8Kyuoe/kp/MvyPsAZMb0qVWisUAuGq9Qv+t6iM7qUlKiXzRUPV6lCxgoV3sOQwsSk/vHbY/C43f/DDf8AFY3PvOIVCJ8AAAAASUVORK5CYII=");
                }
                catch {
                }

                return description;
            }
        }

        /// <summary>
        /// Returns a new list on each call, in a fixed order. Only the two 64-bit redistributables
        /// set OnlyForx64. The framework entry lists 1641 and 3010 as both success and reboot
        /// codes. Every redistributable accepts 0, 3010 and 5100, and the two 2015 entries also
        /// accept 1638. The running-process check uses the executable's base name without ".exe".
        /// </summary>
        public override List<ProductRequirement> GetRequirements()
        {
            var result = new List<ProductRequirement>
                                            {
                                                new WindowsXPRequirement{MinVersion = "2.6.2.0"},
                                                new WMIRequirement (),
                                                new BitGuardWarningRequirement(),
                                                new DotNetFrameworkRequirement
                                                                       {
                                                                           VersionDotNet = @"v4.5.2",
                                                                           ResourceName = "dotnet",
                                                                           Parameters = "/norestart",
                                                                           SuccessCodes = new List<int> {0, 1641, 3010},
                                                                           RebootCodes = new List<int> {1641, 3010}
                                                                       },
                                                 new RedistributableRequirement
                                                                                {  
                                                                                    ResourceName = "vcredist2010x86",
                                                                                    Version ="2010 x86",
                                                                                    Link = "https://www.microsoft.com/en-US/download/details.aspx?id=5555",
                                                                                    Parameters = "/q /norestart",
                                                                                    SuccessCodes = new List<int> {0, 3010, 5100}
                                                                                },
                                                 new RedistributableRequirement
                                                                                {  
                                                                                    ResourceName = "vcredist2010x64",
                                                                                    Version = "2010 x64",
                                                                                    OnlyForx64 = true,
                                                                                    Link = "https://www.microsoft.com/en-US/download/details.aspx?id=14632",
                                                                                    Parameters = "/q /norestart",
                                                                                    SuccessCodes = new List<int> {0, 3010, 5100}
                                                                                },
                                                 new RedistributableRequirement
                                                                                {  
                                                                                    ResourceName = "vcredist2013x86",
                                                                                    Version ="2013 x86",
                                                                                    Link = "https://www.microsoft.com/en-US/download/details.aspx?id=40784",
                                                                                    Parameters = "/q /norestart",
                                                                                    SuccessCodes = new List<int> {0, 3010, 5100}
                                                                                },
                                                 new RedistributableRequirement
                                                                                {  
                                                                                    ResourceName = "vcredist2015x86",
                                                                                    Version ="2015 x86",
                                                                                    Link = "https://www.microsoft.com/en-US/download/details.aspx?id=48145",
                                                                                    Parameters = "/q /norestart",
                                                                                    SuccessCodes = new List<int> {0, 1638, 3010, 5100}
                                                                                },
                                                 new RedistributableRequirement
                                                                                {  
                                                                                    ResourceName = "vcredist2015x64",
                                                                                    Version = "2015 x64",
                                                                                    OnlyForx64 = true,
                                                                                    Link = "https://www.microsoft.com/en-US/download/details.aspx?id=48145",
                                                                                    Parameters = "/q /norestart",
                                                                                    SuccessCodes = new List<int> {0, 1638, 3010, 5100}
                                                                                },
                                                new RunningProcessRequirement {ProcessName = "GallaNoMCS"}
                                            };
            // The condition is always false, so only the GallaNoMCS process check is ever
            // added.
            if (!"GallaNo MCS".StartsWith("GallaNo MCS"))
            {
                result.Add(new RunningProcessRequirement { ProcessName = "GallaNo" });
            }
            return result;
        }

        /// <summary>
        /// The returned value has no drive and no leading backslash, so it is a relative path.
        /// </summary>
        public override string ProductAppDataPath
        {
            get
            {
                // Always takes the first branch, so the application data path is always the
                // GallaNoTrainer subfolder.
                if ("GallaNo MCS".StartsWith("GallaNo MCS"))
                {
                    return @"CyneRex\GallaNo\2\GallaNoTrainer";
                }
                return @"CyneRex\GallaNo\2";
            }
        }

        /// <summary>
        /// Every unconditional action is constructed first. copyFolderAction and
        /// importSettingsAction stay null unless their conditions hold. StartPercent rises with
        /// list position: 0 and 10, then 80 and 85 for the optional copies, then 90, 95 and 98.
        /// </summary>
        protected override List<InstallerAction> InstallActions()
        {
            var result = new List<InstallerAction>();

            var registerProductAction = new RegisterProductAction { StartPercent = 0 };
            // Extracts the Product.pack archive, read from a stream, into InstallProductPath, with
            // NeedRegister set on the action.
            var extractFilesAction = new ExtractFilesAction
                                                     {
                                                         StartPercent = 10,
                                                         NeedRegister = true,
                                                         FromStream = true,
                                                         ArchiveResource = "Product.pack",
                                                         TargetDir = InstallProductPath
                                                     };

            CopyFolderAction importSettingsAction = null;
            CopyFolderAction copyFolderAction = null; // from previous version

            // UpdatedProduct is non-null only when an earlier install is being replaced. Both copy
            // steps read its InstallDir; for a newer-style copy that is the registered uninstaller, so
            // its files are looked for where InstallProductPath put them.
            if (UpdatedProduct != null)
            {
                // This is the only write to ImportOldSettings in this class, and it only ever sets
                // the flag to true.
                if (UpdatedProduct.OldInstallStyle)
                {
                    ImportOldSettings = true;
                }
                copyFolderAction = new CopyFolderAction
                  {
                      StartPercent = 80,
                      FolderPath = System.IO.Path.Combine(UpdatedProduct.OldInstallStyle ? UpdatedProduct.InstallDir : string.Format(@"{0}\Exdat\{1}\{2}\{3}", InstructionProcessor.InstallPath, UpdatedProduct.Locale, UpdatedProduct.Name, UpdatedProduct.Version), @"Progs\RC2"),
                      CopyFolderPath = System.IO.Path.Combine(InstallProductPath, @"Progs\RC2")
                  };
            }

            // The settings import is built whenever ImportOldSettings is true. It is added to the
            // result only when UpdatedProduct exists and is old-style.
            if (ImportOldSettings)
            {
                // Copies from the previous install's Progs folder into a Configs subfolder of the
                // user's roaming ApplicationData. WhiteList names the settings files, mostly
                // .dll.config, that this step is given.
                importSettingsAction = new CopyFolderAction
                  {
                      StartPercent = 85,
                      WhiteList = new List<string>
                        {
                            "JsdatiCaptcha.dll.config",
                            "MicrosoftTranslate.dll.config",
                            "RipCaptcha.dll.config",
                            "RuCaptcha.dll.config",
                            "RuoKuaiCaptcha.dll.config",
                            "SmsActivate.dll.config",
                            "SmsReg.dll.config",
                            "SmsVk.dll.config",
                            "UuwiseCaptcha.dll.config",
                            "YandexTranslate.dll.config",
                            "CyneRex.Spintax.ArticleForge.dll.config",
                            "CyneRex.Spintax.WordAi.dll.config",
                            "Anti-Captcha.dll.config",
                            "BaiduTranslate.dll.config",
                            "BypassCaptcha.dll.config",
                            "GallaNo2.dll.config",
                            "CaptchaBot.dll.config",
                            "DeathByCaptcha.dll.config",
                            "DeCaptcher.dll.config",
                            "GoogleTranslate.dll.config",
                            "GoogleTranslateGet.dll.config",
                            "GoogleTranslateViaWebInterface.dll.config",
                            "ImageDecodersCaptchaModule.dll.config",
                            "ImageTyperzCaptchaModule.config",
                            "ImageTyperzCaptchaModule.dll.config",
                        },
                      FolderPath = UpdatedProduct.InstallDir + @"\Progs",
                      CopyFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\CyneRex\Configs"
                  };
            }

            var createUninstallerAction = new CreateUninstallerAction
                                                          {
                                                              StartPercent = 90,
                                                              UninstallDllName = "Instructions.dll",
                                                              UninstallResourceName = "uninstall"
                                                          };

            // Passes the inherited Licenses value through unchanged. LocalExtractDirectory "Progs"
            // matches the Progs subfolder that the other paths in this class expect under
            // InstallProductPath.
            var setLicensesAction = new SetLicensesAction
                                                   {
                                                       StartPercent = 95,
                                                       Licenses = Licenses,
                                                       LocalExtractDirectory = "Progs"
                                                   };

            // DeleteZLModuleDescriptions is wrapped as a delegate here, so it is not called at
            // this point, only when the action's DoFunc is invoked.
            var deleteModuleDescriptionsAction = new CustomAction
            {
                CustomName = "Delete CyneRex module description",
                StartPercent = 98,
                DoFunc = DeleteZLModuleDescriptions
            };

            // The order fixes the progress sequence: register and extract first, then the optional
            // copies that read from the previous install, then the uninstaller, licenses and
            // module-description cleanup.
            result.Add(registerProductAction);
            result.Add(extractFilesAction);

            if (UpdatedProduct !=null)
            {
                // copyFolderAction is non-null exactly when UpdatedProduct is non-null, so it is
                // never added as null. The settings import is further limited to old-style
                // previous installs.
                result.Add(copyFolderAction);
                if (UpdatedProduct.OldInstallStyle)
                {
                    result.Add(importSettingsAction);
                }
            }
            result.Add(createUninstallerAction);
            result.Add(setLicensesAction);
            result.Add(deleteModuleDescriptionsAction);
            return result;
        }

        /// <summary>
        /// Builds the removal list in this order: stop processes running from InstallProductPath,
        /// gather the file list, remove the files, then unregister. The first two actions both
        /// start at 0 percent.
        /// </summary>
        protected override List<InstallerAction> UninstallActions()
        {
            var result = new List<InstallerAction>();

            var killProcesses = new KillProcessesAction
            {
                StartPercent = 0,
                WorkingDirectory = InstallProductPath
            };

            // With no UpdatedProduct the registry path is the empty string, not null.
            var getFileListAction = new GetFileListAction
            {
                StartPercent = 0,
                RegistryPath = UpdatedProduct != null ? UpdatedProduct.RegistryPath : string.Empty
            };

            // PathList is assigned from getFileListAction when both are constructed, and
            // getFileListAction is placed before removeFilesAction in the list.
            var removeFilesAction = new RemoveFilesAction
                                                    {
                                                        StartPercent = 10,
                                                        PathList = getFileListAction.PathList
                                                    };

            // UpdatedProduct, which may be null, is passed straight to the unregister step.
            var unregisterProductAction = new UnregisterProductAction { StartPercent = 90, Updated = UpdatedProduct };

            result.Add(killProcesses);
            result.Add(getFileListAction);
            result.Add(removeFilesAction);
            result.Add(unregisterProductAction);


            return result;
        }

        /// <summary>
        /// Merges a new install list and a new uninstall list, install steps first, scaling install
        /// percents into 0–49 and uninstall percents into 50–95. Example with integer division:
        /// install 0, 10, 80, 85, 90, 95, 98 become 0, 5, 40, 42, 45, 47, 49, and uninstall 0, 0,
        /// 10, 90 become 50, 50, 55, 95. Both lists are built for this call, so the rescaling
        /// touches no list returned elsewhere.
        /// </summary>
        protected override List<InstallerAction> UpdateActions()
        {
            var result = new List<InstallerAction>();

            var installActions = InstallActions();
            var uninstallActions = UninstallActions();
            foreach (var action in installActions)
            {
                // Integer division drops the remainder, so 85 becomes 42 and 95 becomes 47.
                action.StartPercent = action.StartPercent / 2;
            }
            foreach (var action in uninstallActions)
            {
                action.StartPercent = 50 + action.StartPercent / 2;
            }
            result.AddRange(installActions);
            result.AddRange(uninstallActions);
            return result;
        }

        protected override List<ProductShortcut> GetShortcuts()
        {
            var shortCuts = new List<ProductShortcut>();
            var installDir = InstallProductPath;
            if (!"GallaNo MCS".StartsWith("GallaNo MCS"))
            {
                var desktop = new ProductShortcut
                 {
                     Destination = ShortcutDestinationEnum.Desctop,
                     Name = "GallaNo Pro " + ProductDescription.Locale + " " + ProductDescription.Version,
                     IconLocation = System.IO.Path.Combine(installDir, @"Progs\GallaNo.exe"),
                     TargetPath = System.IO.Path.Combine(installDir, @"Progs\GallaNo.exe")
                 };

                var menu = new ProductShortcut
                {
                    Destination = ShortcutDestinationEnum.ProgramsMenu,
                    Name = "GallaNo 3 Pro " + ProductDescription.Locale + " " + ProductDescription.Version,
                    IconLocation = System.IO.Path.Combine(installDir, @"Progs\GallaNo.exe"),
                    TargetPath = System.IO.Path.Combine(installDir, @"Progs\GallaNo.exe")
                };
                shortCuts.Add(desktop);
                shortCuts.Add(menu);
            }

            var old_desktop = new ProductShortcut
            {
                Destination = ShortcutDestinationEnum.Desctop,
                Name = "GallaNo MCS " + ProductDescription.Locale + " " + ProductDescription.Version,
                IconLocation = System.IO.Path.Combine(installDir, @"Progs\GallaNoMCS.exe"),
                TargetPath = System.IO.Path.Combine(installDir, @"Progs\GallaNoMCS.exe")
            };

            var old_menu = new ProductShortcut
            {
                Destination = ShortcutDestinationEnum.ProgramsMenu,
                Name = "GallaNo MCS " + ProductDescription.Locale + " " + ProductDescription.Version,
                IconLocation = System.IO.Path.Combine(installDir, @"Progs\GallaNoMCS.exe"),
                TargetPath = System.IO.Path.Combine(installDir, @"Progs\GallaNoMCS.exe")
            };
            shortCuts.Add(old_desktop);
            shortCuts.Add(old_menu);

           // Diagnostic has a fixed name with no locale or version, and it appears only in the
           // Programs menu.
           var diagnostic = new ProductShortcut
            {
                Destination = ShortcutDestinationEnum.ProgramsMenu,
                Name =  "Diagnostic",
                IconLocation = System.IO.Path.Combine(installDir, @"Progs\Diagnostic.exe"),
                TargetPath = System.IO.Path.Combine(installDir, @"Progs\Diagnostic.exe")
            };

            shortCuts.Add(diagnostic);

            return shortCuts;
        }

        public override void DoCustomOperations()
        {
        }

        public override void PostActions()
        {
        }

        public override RunAfterProcessDesc GetRunAfterProcess()
        {
            // Always true, so the path always points to GallaNoMCS.exe in the Progs folder the
            // product's files are extracted to.
            if ("GallaNo MCS".StartsWith("GallaNo MCS"))
            {
                return new RunAfterProcessDesc
                {
                    Name = "Запустить программу после установки",
                    Path = InstallProductPath + @"\Progs\GallaNoMCS.exe",
                    Checked = true
                };
            }
            return new RunAfterProcessDesc
            {
                Name = "Запустить программу после установки",
                Path = InstallProductPath + @"\Progs\GallaNo.exe",
                Checked = true
            };
        }

        #region Private methods
        /// <summary>
        /// Deletes ModulesSettings.xml from the product's folder under roaming ApplicationData if
        /// it exists. It returns true on success and after a logged error alike.
        /// </summary>
        private bool DeleteModuleDescriptions()
        {
            try
            {
                if ("GallaNo MCS".StartsWith("GallaNo MCS"))
                {
                    return true;
                }
                Logger.Write("DeleteModuleDescriptions start");
                var appDataDir = string.Format("{0}\\CyneRex", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
                var fileName = Path.Combine(appDataDir, @"GallaNo\2\GallaNo\ModulesSettings.xml");

                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }

                Logger.Write("DeleteModuleDescriptions finish");
            }
            catch (Exception ex)
            {
                Logger.Write("DeleteModuleDescriptions error:" + ex.Message, Logger.MessageStatus.Error);
                return true;
            }

            return true;
        }

        /// <summary>
        /// Returns true on every path, including after an exception is caught and logged, so its
        /// caller never sees a failure. Beyond the literal test, it loads ModulesSettings.xml and
        /// keeps the inner XML of the first node whose Name attribute is "* User modules". It then
        /// overwrites the file with a GallaNoModules root holding one Category0 element that
        /// carries that name and content.
        /// </summary>
        private bool DeleteZLModuleDescriptions()
        {
            try
            {
                if ("GallaNo MCS".StartsWith("GallaNo MCS"))
                {
                    return true;
                }
                Logger.Write("DeleteZLModuleDescriptions start");
                var appDataDir = string.Format("{0}\\CyneRex",
                                                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
                var fileName = Path.Combine(appDataDir, @"GallaNo\2\GallaNo\ModulesSettings.xml");

                if (File.Exists(fileName))
                {
                    var existingXml = new XmlDocument();
                    // Setting XmlResolver to null stops the load from resolving external DTDs or
                    // entities referenced by the file.
                    existingXml.XmlResolver = null;
                    existingXml.Load(fileName);
                    var existingRootNode = existingXml.FirstChild;

                    var userData = string.Empty;

                    if (existingRootNode != null)
                    {
                        foreach (XmlNode node in existingRootNode)
                        {
                            // A child that has attributes but no Name attribute makes the indexer
                            // return null, so reading Value throws. The catch below logs that and
                            // still returns true.
                            if (node.Attributes != null && node.Attributes["Name"].Value == "* User modules")
                            {
                                userData = node.InnerXml;
                                break;
                            }
                        }
                    }

                    // A new document replaces the old contents, so every category except the
                    // user-modules one is gone once this is saved over the same file. With no
                    // matching node, Category0 is written empty.
                    var xml = new XmlDocument();

                    var rootNode = xml.CreateNode(XmlNodeType.Element, "GallaNoModules", string.Empty);
                    var categoryNode = xml.CreateNode(XmlNodeType.Element, "Category0", string.Empty);
                    // Attributes is non-null for element nodes, so the Name attribute is added
                    // here.
                    if (categoryNode.Attributes != null)
                    {
                        categoryNode.Attributes.Append(xml.CreateAttribute("Name", string.Empty)).Value = "* User modules";
                    }
                    categoryNode.InnerXml = userData;
                    rootNode.AppendChild(categoryNode);
                    xml.AppendChild(rootNode);
                    xml.Save(fileName);
                }
                Logger.Write("DeleteZLModuleDescriptions finish");
            }
            catch (Exception ex)
            {
                Logger.Write("DeleteZLModuleDescriptions error:" + ex.Message, Logger.MessageStatus.Error);
                return true;
            }
            return true;
        }

        /// <summary>
        /// Lists every *.cm file path in the product's Progs\Modules folder under a ZLModules
        /// element, followed by an empty UserModules element. It saves the result as
        /// ModulesSettings.xml, creating the folder first. Any error is logged and returns false.
        /// </summary>
        private bool CreateModuleDescriptions()
        {
            try
            {
                if ("GallaNo MCS".StartsWith("GallaNo MCS"))
                {
                    return true;
                }
                Logger.Write("CreateModuleDescriptions start");

                var path = InstructionProcessor.InstallPath + @"\" + ProductDescription.Name + @"\Progs\Modules\";
                var files = Directory.GetFiles(path, "*.cm");


                var xml = new XmlDocument();

                var rootNode = xml.CreateNode(XmlNodeType.Element, "GallaNoModules", string.Empty);
                var zlNode = xml.CreateNode(XmlNodeType.Element, "ZLModules", string.Empty);

                for (int i = 0; i < files.Length; i++)
                {
                    // Item element names are 1-based: the third file found becomes Item3.
                    var itemNode = xml.CreateNode(XmlNodeType.Element, string.Format("Item{0}", i + 1), string.Empty);
                    itemNode.InnerText = files[i];
                    zlNode.AppendChild(itemNode);
                }

                rootNode.AppendChild(zlNode);
                xml.AppendChild(rootNode);

                var userNode = xml.CreateNode(XmlNodeType.Element, "UserModules", string.Empty);
                rootNode.AppendChild(userNode);

                var appDataDir =  string.Format("{0}\\CyneRex", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
                var fileName = Path.Combine(appDataDir,@"GallaNo\2\GallaNo\ModulesSettings.xml");

                var dir = Path.GetDirectoryName(fileName);
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                xml.Save(fileName);
                Logger.Write("CreateModuleDescriptions finish");
            }
            catch (Exception ex)
            {
                Logger.Write("CreateModuleDescriptions error:" + ex.Message, Logger.MessageStatus.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Recursively deletes the product's Progs\Modules folder under InstallPath. Any exception,
        /// including a missing folder, is logged with a hint to reinstall and returns false.
        /// </summary>
        private bool DeleteOldModules()
        {
            try
            {
                Logger.Write("DeleteOldModules start");
                var path = InstructionProcessor.InstallPath + @"\" + ProductDescription.Name + @"\Progs\Modules\";
                Directory.Delete(path, true);
                Logger.Write("DeleteOldModules finish");
                return true;
            }
            catch (Exception ex)
            {
                Logger.Write("DeleteOldModules error:" + ex.Message + " | Note: Try to uninstall previous version and start new install again", Logger.MessageStatus.Error);
                return false;
            }
        }

        #endregion
        #endregion
    }
}
