/*
 * Controls the installer wizard's page flow. WizardPageChanging runs on every page change and can
 * prepare the target page, redirect e.Page or cancel the move. Install mode and uninstall mode
 * take separate branches, chosen by AppSettings.Instance.Uninstall. The field _productsSelected
 * keeps a copy of the product list's selection. SelectFirstProduct sets _currentProduct, and
 * GetProductPage then chooses between the support page and StartInstallProcess. Some pages are
 * entered with Back and Next disabled, and callbacks such as ApplyRequirementsCheck and
 * OnLicenseReceived are handed to their controls.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Web.Security;
using DevExpress.XtraWizard;
using DevExpress.XtraEditors;
using System.Text.RegularExpressions;
using System.IO;
using Q5syj98qjGwvs2yANs;
using System.Threading;
using InstInterface;
using SupportLib;
using SupportLib.Services;

#endregion Using directives


namespace InstHost
{
    public partial class InstallerWizardForm : XtraForm, IProductInstallInstructionProcessor
    {
        #region Methods

        #region Event Handlers

        /// <summary>
        /// The blocks below run in sequence, and each one sees e.Page as earlier blocks left it.
        /// For example, the redirect from the terms page to requirementsPage must come before the
        /// block that sets up the requirements page, or that setup would never match.
        /// </summary>
        private void WizardPageChanging(object sender, WizardPageChangingEventArgs e)
        {
            Logger.Write(string.Concat(WUaftGTUlt46sJERFj.dCqW0GhO6j(11410), e.Page.Name));
            if (e.Page == completionWizardPage1)
            {
                Logger.Write(WUaftGTUlt46sJERFj.dCqW0GhO6j(11456));
                finalReportControl.RefreshResult();
            }
            // The completion-page refresh above runs even while an abort is pending. Every
            // redirect and check after this point is skipped until GetProductPage clears the flag.
            if (AbortPending) return;
            if (!AppSettings.Instance.Uninstall)
            {
                if (e.Page == selProductsWizardPage)
                {
                    // Plain assignment replaces any earlier callback, so entering this page again
                    // does not stack handlers.
                    productListControl.ProductSelectChanged = new DotNet4Replacement.Action(UpdateProductsPageAllowNext);
                    productListControl.RefreshList();
                }
                if (e.Page == termsOfServicesPage)
                {
                    // Only the first selected product is examined, so at least one product must be
                    // selected. The question appears for an installed product with no
                    // UpdatedProduct when only an old-style update exists, or whenever
                    // ImportOldSettings is set.
                    if ((productListControl.ProductsSelected[0].Status == ProductInstructionStatusEnum.Installed
                            && productListControl.ProductsSelected[0].UpdatedProduct == null
                            && productListControl.OnlyOldInstallerStyleUpdate)
                        || productListControl.ProductsSelected[0].ImportOldSettings)
                    {
                        // The default button is No. Only a Yes answer links OldInstallerProduct as
                        // the product being updated; any other answer leaves UpdatedProduct
                        // unchanged.
                        if (XtraMessageBox.Show(string.Format(WUaftGTUlt46sJERFj.dCqW0GhO6j(11524), productListControl.OldInstallerStyleUpdateVersion), WUaftGTUlt46sJERFj.dCqW0GhO6j(11624), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                            productListControl.ProductsSelected[0].UpdatedProduct = productListControl.OldInstallerProduct;
                    }
                    // Next depends on the control's current agreement state, so an agreement given
                    // on an earlier visit still counts when the user returns.
                    e.Page.AllowNext = termsOfServicesControl.IsAgree;
                    // On a test system, the service's executed command is reset to None each time
                    // the terms page is entered.
                    if (Program.TestSystem)
                        InstallerService.Instance.ExecutedCommand = SupportLib.Services.InstallerServiceCommand.None;
                }
                // The order of the checks gives requirements first, then path choice, then the
                // product itself. In the last case the selection is copied here, because neither
                // the requirements block nor the path block will copy it.
                if (e.PrevPage == termsOfServicesPage && e.Direction == Direction.Forward)
                {
                    if (HasRequirements())
                        e.Page = requirementsPage;
                    else if (HasProductsToInstall())
                        e.Page = choosePathPage;
                    else
                    {
                        _productsSelected.Clear();
                        _productsSelected.AddRange(productListControl.ProductsSelected);
                        e.Page = SelectFirstProduct();
                    }
                }
                // _productsSelected holds the selection last shown on the requirements page. The page is
                // rebuilt and its buttons disabled only when the flag is set or the selection has
                // changed since then.
                if (e.Page == requirementsPage && e.PrevPage == termsOfServicesPage
                    && (_isStarting || !InstInterface.Utils.Compare<IProductInstallInstruction>(_productsSelected, productListControl.ProductsSelected)))
                {
                    _productsSelected.Clear();
                    _productsSelected.AddRange(productListControl.ProductsSelected);
                    requirementsPage.AllowBack = false;
                    requirementsPage.AllowNext = false;
                    requirementsControl.Soft = _productsSelected;
                    Logger.Write(WUaftGTUlt46sJERFj.dCqW0GhO6j(11666));
                    // The callback is assigned before Define is called, so it is already in place
                    // when the check reports back.
                    requirementsControl.Defined = new DotNet4Replacement.Action(ApplyRequirementsCheck);
                    requirementsControl.Define();
                }
                // Back always returns to the terms page. Next makes the same path-or-product
                // choice as leaving the terms page, with requirements already handled.
                if (e.PrevPage == requirementsPage)
                {
                    if (e.Direction != Direction.Forward)
                        e.Page = termsOfServicesPage;
                    else if (HasProductsToInstall())
                        e.Page = choosePathPage;
                    else
                        e.Page = SelectFirstProduct();
                }
                // The selection is copied only when the path page is reached straight from the
                // terms page. Coming from requirements, the copy was already made there.
                if (e.Page == choosePathPage && e.PrevPage == termsOfServicesPage)
                {
                    _productsSelected.Clear();
                    _productsSelected.AddRange(productListControl.ProductsSelected);
                }
                // Back from the path page always goes to the terms page, even when the
                // requirements page came in between.
                if (e.PrevPage == choosePathPage && e.Direction == Direction.Backward)
                    e.Page = termsOfServicesPage;
                if (e.PrevPage == choosePathPage && e.Direction == Direction.Forward)
                {
                    string path = choosePathControl.ChosenPath;
                    Exception error = null;
                    Regex regex = new Regex(WUaftGTUlt46sJERFj.dCqW0GhO6j(11734));
                    bool isWritable = false;
                    // The folder check runs only for a rooted path of at least 3 characters that
                    // the regex does not match. Otherwise isWritable stays false and error
                    // stays null, so the message shows an empty detail text.
                    if (path.Length >= 3 && Path.IsPathRooted(path) && !regex.IsMatch(path))
                    {
                        try
                        {
                            // The drive part is the first non-empty piece of the path, split on a
                            // fixed separator string.
                            string driveLetter = path.Split(new string[] { WUaftGTUlt46sJERFj.dCqW0GhO6j(11846) }, StringSplitOptions.RemoveEmptyEntries)[0];
                            // Free bytes are divided by 1048576 (1024 × 1024) to get megabytes, so
                            // ProductSize is compared as a number of megabytes. Because the test
                            // is <=, 500 MB free against a size of 500 is rejected, while 501 MB
                            // passes.
                            if (ChoosePathControl.VolumeOf(driveLetter).AvailableFreeSpace / 1048576L <= productListControl.ProductsSelected[0].ProductDescription.ProductSize)
                            {
                                XtraMessageBox.Show(string.Format(WUaftGTUlt46sJERFj.dCqW0GhO6j(11852), driveLetter), WUaftGTUlt46sJERFj.dCqW0GhO6j(11996), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                                // Cancelling and returning keeps the wizard on the path page and
                                // skips the write check.
                                e.Cancel = true;
                                return;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failed free-space query does not stop the step. The write check
                            // below still runs, and if it succeeds, isWritable becomes true and this
                            // error is never shown.
                            error = ex;
                        }
                        try
                        {
                            // A missing folder is created and counts as writable without a probe.
                            // An existing folder is tested by writing a probe file and then
                            // deleting it. The probe name is the path, a fixed string and a random
                            // number from 0 to 999998, since the upper bound of Next is exclusive.
                            if (!Directory.Exists(path))
                                System.IO.Directory.CreateDirectory(path);
                            else
                            {
                                string probeFile = string.Concat(path, WUaftGTUlt46sJERFj.dCqW0GhO6j(12058), new Random().Next(0, 999999));
                                using (StreamWriter sw = new StreamWriter(probeFile))
                                    sw.Write(WUaftGTUlt46sJERFj.dCqW0GhO6j(9556));
                                System.Threading.Thread.Sleep(100);
                                File.Delete(probeFile);
                            }
                            isWritable = true;
                        }
                        catch (Exception ex)
                        {
                            error = ex;
                            isWritable = false;
                        }
                    }
                    // On success, the path is stored in ChosenPath and the first product's page
                    // follows. On failure the step is cancelled, the user stays on the path page
                    // and an error box is shown.
                    if (isWritable)
                    {
                        Logger.Write(string.Concat(WUaftGTUlt46sJERFj.dCqW0GhO6j(12150), choosePathControl.ChosenPath));
                        ChosenPath = path;
                        e.Page = SelectFirstProduct();
                    }
                    else
                    {
                        e.Cancel = true;
                        XtraMessageBox.Show(string.Format(WUaftGTUlt46sJERFj.dCqW0GhO6j(12080), error != null ? error.Message : ""), WUaftGTUlt46sJERFj.dCqW0GhO6j(11996), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                if (e.PrevPage == supportPage && e.Direction == Direction.Forward)
                {
                    // The license built from the support control is added before installation
                    // starts, and each forward pass through this page adds another one.
                    _currentProduct.Licenses.Add((ILicense)GetSupportProductLicense(supportControl));
                    e.Page = StartInstallProcess();
                }
                if (e.PrevPage == createShortcutsPage && e.Direction == Direction.Forward)
                {
                    Logger.Write(WUaftGTUlt46sJERFj.dCqW0GhO6j(12200));
                    CreateSelectedShortcuts(shortcutsControl);
                    // After the chosen shortcuts are created, a custom parameter of the current
                    // product is compared with a fixed string. A match leads to the
                    // installed-software test page; anything else leads to the run-after page.
                    e.Page = (string)GetInstructionCustomParam(_currentProduct, WUaftGTUlt46sJERFj.dCqW0GhO6j(12260)) == WUaftGTUlt46sJERFj.dCqW0GhO6j(12284) ? GetTestInstalledSoftwarePage() : GetRunAfterPage();
                    if (Program.TestSystem)
                        InstallerService.Instance.ExecutedCommand = SupportLib.Services.InstallerServiceCommand.None;
                }
                // After the run-after page, the next product's page, from GetNextProductPage,
                // takes over.
                if (e.PrevPage == runAfterPage && e.Direction == Direction.Forward)
                    e.Page = GetNextProductPage();
            }
            // The install branch above falls through to here and ends. The uninstall branch below
            // runs only in uninstall mode.
            if (!AppSettings.Instance.Uninstall)
                return;
            if (e.Page == selProductsWizardPage)
            {
                // Uninstall mode uses its own callback, and it takes the selection snapshot when
                // the page is entered, not when the user leaves it.
                productListControl.ProductSelectChanged = new DotNet4Replacement.Action(RefreshProductsPageAllowNext);
                productListControl.RefreshList();
                _productsSelected.Clear();
                _productsSelected.AddRange(productListControl.ProductsSelected);
            }
            // Next from the product list goes to the uninstall details page, with both of its
            // options reset by ShowUninstallDetails.
            if (e.PrevPage == selProductsWizardPage && e.Direction == Direction.Forward)
                e.Page = ShowUninstallDetails();
            // From the details page, Next starts with the first selected product and Back returns
            // to the product list.
            if (e.PrevPage == uninstallBuiltItemsPage)
                e.Page = e.Direction == Direction.Forward ? SelectFirstProduct() : selProductsWizardPage;
        }

        #endregion Event Handlers

        #region Private methods

        #region Work Methods

        /// <summary>
        /// Requirements from every selected product go into one list only so they can be counted.
        /// An empty selection returns false.
        /// </summary>
        private bool HasRequirements()
        {
            System.Collections.Generic.List<InstInterface.Requirements.ProductRequirement> requirements = new System.Collections.Generic.List<InstInterface.Requirements.ProductRequirement>();
            foreach (InstInterface.IProductInstallInstruction instruction in productListControl.ProductsSelected)
            {
                requirements.AddRange(instruction.GetRequirements());
            }
            return requirements.Count > 0;
        }

        private bool HasProductsToInstall()
        {
            // True when at least one selected product has the Install status.
            return productListControl.ProductsSelected.FindAll(x => x.Status == ProductInstructionStatusEnum.Install).Count > 0;
        }

        /// <summary>
        /// Both uninstall options are set to false before the details page is shown, so each visit
        /// starts with both cleared.
        /// </summary>
        private WizardPage ShowUninstallDetails()
        {
            SetUninstallProgramFiles(uninstalDetailsControl, false);
            SetUninstallAppData(uninstalDetailsControl, false);
            return uninstallBuiltItemsPage;
        }

        /// <summary>
        /// Makes the first selected product current, so the selection must not be empty. The two
        /// values from uninstalDetailsControl are applied to that product before its page is chosen.
        /// </summary>
        private WizardPage SelectFirstProduct()
        {
            _currentProduct = productListControl.ProductsSelected[0];
            // Install mode also calls this method, so the values come from whatever
            // uninstalDetailsControl holds at the time.
            SetDeleteFromProgramFiles(_currentProduct, GetUninstallProgramFiles(uninstalDetailsControl));
            SetDeleteFromAppData(_currentProduct, GetUninstallAppData(uninstalDetailsControl));
            return GetProductPage();
        }

        private WizardPage GetProductPage()
        {
            // Clearing the flag here lets WizardPageChanging go back to normal navigation for the
            // product that is starting.
            AbortPending = false;
            if (AppSettings.Instance.Uninstall)
            {
                // In uninstall mode every product skips the support page, whatever its type.
                Logger.Write(string.Format(WUaftGTUlt46sJERFj.dCqW0GhO6j(12362), _currentProduct.ProductDescription.Name));
                return StartInstallProcess();
            }
            Logger.Write(string.Format(WUaftGTUlt46sJERFj.dCqW0GhO6j(12296), _currentProduct.ProductDescription.Name));
            // Only commercial products go through the support page. Every other type goes straight
            // to StartInstallProcess.
            if (_currentProduct.ProductDescription.ProductType != ProductTypeEnum.Commercial)
                return StartInstallProcess();
            return PrepareSupportPage();
        }

        private WizardPage PrepareSupportPage()
        {
            Logger.Write(WUaftGTUlt46sJERFj.dCqW0GhO6j(12426));
            // The same custom parameter is read here and again on the next line. When it equals
            // the fixed string, the control is initialised with true.
            if ((string)GetInstructionCustomParam(_currentProduct, WUaftGTUlt46sJERFj.dCqW0GhO6j(12492)) == WUaftGTUlt46sJERFj.dCqW0GhO6j(12284))
                Logger.Write(WUaftGTUlt46sJERFj.dCqW0GhO6j(12530));
            InitSupportControl(supportControl, _currentProduct, (string)GetInstructionCustomParam(_currentProduct, WUaftGTUlt46sJERFj.dCqW0GhO6j(12492)) == WUaftGTUlt46sJERFj.dCqW0GhO6j(12284));
            // Both buttons start disabled. The control is given OnLicenseReceived as its license
            // callback, and leaving this page forward adds the license to the product.
            supportPage.AllowBack = false;
            supportPage.AllowNext = false;
            // The format receives the ProductDescription object itself, not its Name, so the
            // object's string conversion appears in the header.
            SetSupportHeaderText(supportControl, string.Format(WUaftGTUlt46sJERFj.dCqW0GhO6j(12580), _currentProduct.ProductDescription));
            SetLicenseReceivedHandler(supportControl, new DotNet4Replacement.Action(OnLicenseReceived));
            // On a test system, WaitForSupportInitialized runs on a separate thread while the
            // support page is returned at once.
            if (Program.TestSystem)
                new System.Threading.Thread(new ThreadStart(WaitForSupportInitialized)).Start();
            return supportPage;
        }

        #endregion Work Methods

        #endregion Private methods

        #endregion Methods
    }
}
