/*
 * Finds the product installer type in a loaded assembly, picks whether its instruction should
 * install, update, uninstall or be skipped, and sets the wizard's captions for install or
 * uninstall mode. Search creates each matching type but handles only the first, and stores the
 * result in the form fields _productInstruction and _otherProducts. The chosen status depends on
 * the product registration check, developer mode and CompareVersions, which orders dotted versions
 * that may carry a dash suffix. SelectCase chooses captions from the AppSettings uninstall flag
 * and then shows the welcome page.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraWizard;
using InstInterface;
using SupportLib;
using static SupportLib.UserAreaFunctions;
using Logger=InstInterface.Logger;

namespace InstHost
{
    public partial class InstallerWizardForm : XtraForm, IProductInstallInstructionProcessor
    {
        /// <summary>
        /// Walks every type in the assembly, takes the first one that implements the named
        /// interface and sits directly in nameSpace, and sets its Status from the registration
        /// check. The versions of other registered copies that the check returns are collected into
        /// _otherProducts.
        /// </summary>
        private void Search(Assembly instructionsAssembly, string nameSpace,
                            string interfaceName)
        {
            ProductDescription registeredCopy;
            List<ProductDescription> otherVersions;
            bool isInstalled;

            foreach (Type t in instructionsAssembly.GetTypes())
            {
                // Both tests are needed: the interface is looked up by its full name, and the
                // namespace must match exactly, so types in nested namespaces are skipped.
                if (t.GetInterface(nameSpace + "." + interfaceName) == null ||
                    !t.Namespace.Equals(nameSpace)) continue;
                IProductInstallInstruction i = (IProductInstallInstruction)Activator.CreateInstance(t);
                // _productInstruction is only assigned at the end of the loop body, so the first
                // matching type gets processed. Later matches are still instantiated, so their
                // constructors run, but they are then skipped.
                if (_productInstruction != null) continue;

                // The first product's locale seeds the localization only when none has been chosen
                // yet.
                if (string.IsNullOrEmpty(UserAreaLocalization.Localization))
                    UserAreaLocalization.Localization = i.ProductDescription.Locale;
                // Gives the instruction a way back into this form, which the uninstall branch uses
                // to set ChosenPath.
                i.InstructionProcessor = this;

                Logger.Write(string.Format("Found product installer - {0} ({1}) {2}", 
                    i.ProductDescription.Name, i.ProductDescription.Locale, i.ProductDescription.BuildDate.ToShortDateString()));

                // registeredCopy and otherVersions are filled as out values even when the product is
                // not registered; otherVersions is read after every branch.
                isInstalled = SupportLib.Utils.CheckProductRegistration(i.ProductDescription.Manufacturer, 
                    i.ProductDescription.Locale, i.ProductDescription.Name, i.ProductDescription.Version, out registeredCopy,
                                                             out otherVersions);

                // In developer mode the only possible outcomes are Uninstall and Disabled; Install
                // and Update are never chosen here.
                if (DSGlobals.Options.DeveloperMode)
                {
                    if (isInstalled)
                    {
                        Logger.Write(string.Format("Found complex product installer - {0} ({1}) {2}", 
                            registeredCopy.Name, registeredCopy.Locale, registeredCopy.BuildDate.ToShortDateString()));

                        // Uninstall is chosen only when the versions are equal and the
                        // packaged build date is strictly later than the registered one. An equal
                        // or older date falls through to Disabled.
                        if (CompareVersions(i.ProductDescription.Version, registeredCopy.Version) == 0 &&
                            i.ProductDescription.BuildDate > registeredCopy.BuildDate)
                        {
                            // The install directory is cut at the "\<locale>" segment and the text
                            // before it is kept. For example, "C:\Apps\Prod\en\bin" with locale
                            // "en" gives "C:\Apps\Prod".
                            var installDir = registeredCopy.InstallDir.Split(new[]
                                                                       {
                                                                           "\\" +
                                                                           registeredCopy.
                                                                               Locale
                                                                       },
                                                                   StringSplitOptions
                                                                       .
                                                                       RemoveEmptyEntries);
                            // ChosenPath is set through the instruction's processor, which is this
                            // form, so the path ends up on the form.
                            i.InstructionProcessor.ChosenPath = installDir[0];
                            ChangeInstructionStatus(i,
                                                    ProductInstructionStatusEnum.
                                                        Uninstall);
                            Logger.Write("Set uninstaller for " + i.ProductDescription.Name );
                        }
                        else
                        {
                            ChangeInstructionStatus(i,
                                                    ProductInstructionStatusEnum.
                                                        Disabled);
                            Logger.Write("Skip cause I'm latest version. " + i.ProductDescription.Name);
                        }
                    }
                    else
                    {
                        ChangeInstructionStatus(i,
                                                ProductInstructionStatusEnum.
                                                    Disabled);
                        Logger.Write("Skip cause I'm latest version. " + i.ProductDescription.Name);
                    }
                }
                else if (isInstalled)
                {
                    Logger.Write(string.Format("Found complex product installer - {0} ({1}) {2}", 
                        registeredCopy.Name, registeredCopy.Locale, registeredCopy.BuildDate.ToShortDateString()));
                    // Outside developer mode, any registered copy disables the instruction,
                    // whatever its version or build date.
                    ChangeInstructionStatus(i,
                                            ProductInstructionStatusEnum.
                                                Disabled);
                    Logger.Write("Skip cause I'm latest version. " + i.ProductDescription.Name);
                }
                else if (otherVersions.Count > 0)
                {
                    // Update is chosen when this version is not registered but the check reported
                    // other versions of the product.
                    ChangeInstructionStatus(i,
                                            ProductInstructionStatusEnum.
                                                Update);
                    Logger.Write("Skip cause I'm not installed with latest version. Check partners version. " + i.ProductDescription.Name);
                }
                else
                {
                    // Install is chosen only when there is no registered copy and no other
                    // versions were found.
                    ChangeInstructionStatus(i,
                                            ProductInstructionStatusEnum
                                                .Install);
                    Logger.Write("Will install latest version " + i.ProductDescription.Name);
                }

                // Runs after every branch, so other versions are gathered whatever the chosen
                // status.
                _otherProducts.AddRange(otherVersions);
                // Marks the search as done, so the skip at the top of the loop applies to every
                // later matching type.
                _productInstruction = i;
            }
        }

        private static void ChangeInstructionStatus(IProductInstallInstruction instruction, ProductInstructionStatusEnum status)
        {
            instruction.Status = status;
        }

        /// <summary>
        /// Returns a negative, zero or positive value. The numeric part before the first dash
        /// decides first, and the suffix after it only breaks ties. For example, "1.2-b" vs "1.2-a"
        /// compares the suffixes "b" and "a" and gives a positive result.
        /// </summary>
        private static int CompareVersions(string installed, string available)
        {
            if (installed == available)
            {
                return 0;
            }

            string version1 = installed;
            string version2 = available;
            string suffix1, suffix2;
            // Only the first dash splits the string, so "1.0-rc-2" gives the version "1.0" and the
            // suffix "rc-2".
            if(installed.Contains("-"))
            {
                version1 = installed.Substring(0, installed.IndexOf("-"));
                suffix1 = installed.Substring(installed.IndexOf("-") + 1, installed.Length - installed.IndexOf("-") - 1);
            }
            else
            {
                suffix1 = "";
            }
            
            if (available.Contains("-"))
            {
                version2 = available.Substring(0, available.IndexOf("-"));
                suffix2 = available.Substring(available.IndexOf("-") + 1,
                                             available.Length -
                                             available.IndexOf("-") - 1);
            }
            else
            {
                suffix2 = "";
            }

            // System.Version needs two to four numeric components, so a part before the dash such
            // as "1" or "1.x" throws here.
            Version v1 = new Version(version1);
            Version v2 = new Version(version2);

            // Version treats missing components as lower than zero, so "1.2.0" compares greater
            // than "1.2".
            if(v1 != v2)
            {
                return v1.CompareTo(v2);
            }
            
            if (suffix1 == "" && suffix2 == "")
            {
                return 0;
            }
            // A version without a suffix ranks below the same version with one: "1.2" vs
            // "1.2-beta" gives -1.
            if (suffix1 == "" && suffix2 != "") return -1;
            if (suffix1 != "" && suffix2 == "") return 1;
            return string.Compare(suffix1, suffix2);
        }

        /// <summary>
        /// Switches the product, welcome and completion page captions between installer and
        /// uninstaller text, then moves the wizard to the welcome page.
        /// </summary>
        public void SelectCase()
        {
            if (AppSettings.Instance.Uninstall)
            {
                selProductsWizardPage.Text = ArtmoneyMainStrings.Uninstaller;
                welcomeLogoText.Text = ArtmoneyMainStrings.UninstallDescription;
                completionWizardPage1.Text = ArtmoneyMainStrings.UninstallerComplete;
            }
            else
            {
                selProductsWizardPage.Text = ArtmoneyMainStrings.Installer;
                welcomeLogoText.Text = ArtmoneyMainStrings.InstallDescription;
                completionWizardPage1.Text = ArtmoneyMainStrings.InstallerComplete;
            }
            

            WizControl.SelectedPage = welcomePage1;
        }
    }
}
