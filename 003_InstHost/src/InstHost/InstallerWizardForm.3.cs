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

        private void WizardPageChanging(object sender, WizardPageChangingEventArgs e)
        {
            Logger.Write(string.Concat(WUaftGTUlt46sJERFj.dCqW0GhO6j(11410), wl232S6KRyyuN85f5I6(e.Page)));
            if (e.Page == UoHT25QRA5)
            {
                Logger.Write(WUaftGTUlt46sJERFj.dCqW0GhO6j(11456));
                qSDf7n673bljbXckme9(VAcvaUoTWu);
            }
            // When this flag is set, no page redirection happens at all, including the uninstall
            // handling further down.
            if (CuST5lEDAb) return;
            if (!hciF5S60LQU2lenTtYy(fPPMMC6A4Fx0BpmnG0U()))
            {
                if (e.Page == H4hTzqNXre)
                {
                    YojvvM9oOT.ProductSelectChanged = new DotNet4Replacement.Action(e1LTIbfleW);
                    aNmwJ76OGZMhTkYuAlv(YojvvM9oOT);
                }
                if (e.Page == zaJvm9uxsY)
                {
                    // ProductsSelected[0] requires at least one selected product, and an empty
                    // selection throws here. Only the first product decides whether the reinstall
                    // question is asked.
                    if ((HiYC176x4nibyuO1IQu(YojvvM9oOT.ProductsSelected[0]) == ProductInstructionStatusEnum.Installed
                            && YxHg9l6lOxss7nF6avV(YojvvM9oOT.ProductsSelected[0]) == null
                            && t44sHW6RVTgqeURbYq7(YojvvM9oOT))
                        || wyqlw86aL31rUsY41VJ(YojvvM9oOT.ProductsSelected[0]))
                    {
                        if (t57VEs6CZ6xBmXRNGuV(string.Format(WUaftGTUlt46sJERFj.dCqW0GhO6j(11524), YYcMkE68dipuvdjx4Kq(YojvvM9oOT)), WUaftGTUlt46sJERFj.dCqW0GhO6j(11624), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                            sQLihS637bxNQyVaDIP(YojvvM9oOT.ProductsSelected[0], YojvvM9oOT.OldInstallerProduct);
                    }
                    RmLCduoafkUV1NB5dUg(e.Page, G3aYwj6Qnw9vQoFGjAR(WKZv1Ij4Cc));
                    if (WQHheb6LXEGSLXXURiX())
                        lCW4mu6utVxjcno5QaA(gVMyUj6jdBNpblnBm6l(), SupportLib.Services.InstallerServiceCommand.None);
                }
                // Going forward from this page, the requirements page comes first, then the folder
                // page, and with neither, the first product's page directly. The cached selection
                // is refreshed before that jump, because the folder-page branch below will not
                // run.
                if (e.PrevPage == zaJvm9uxsY && e.Direction == Direction.Forward)
                {
                    if (HasRequirements())
                        e.Page = UgGTh9ZIdF;
                    else if (HasMatchingProducts())
                        e.Page = Fuvv8GDluE;
                    else
                    {
                        ysLT6mJ6Gl.Clear();
                        ysLT6mJ6Gl.AddRange(YojvvM9oOT.ProductsSelected);
                        e.Page = SelectFirstProduct();
                    }
                }
                // ysLT6mJ6Gl holds the selection last shown on the requirements page. The page is
                // rebuilt and its buttons disabled only when the flag is set or the selection has
                // changed since then.
                if (e.Page == UgGTh9ZIdF && e.PrevPage == zaJvm9uxsY
                    && (a0NTpTW3FL || !InstInterface.Utils.Compare<IProductInstallInstruction>(ysLT6mJ6Gl, YojvvM9oOT.ProductsSelected)))
                {
                    ysLT6mJ6Gl.Clear();
                    ysLT6mJ6Gl.AddRange(YojvvM9oOT.ProductsSelected);
                    kIodMuo88LRNgSDTyYl(UgGTh9ZIdF, false);
                    RmLCduoafkUV1NB5dUg(UgGTh9ZIdF, false);
                    jECvLdupAH.Soft = ysLT6mJ6Gl;
                    Logger.Write(WUaftGTUlt46sJERFj.dCqW0GhO6j(11666));
                    jECvLdupAH.Defined = new DotNet4Replacement.Action(hgbTboio59);
                    b9eKTv6qiKOFfqgYb6L(jECvLdupAH);
                }
                // Going back from requirements always returns to the selection page, whatever page
                // the wizard proposed.
                if (e.PrevPage == UgGTh9ZIdF)
                {
                    if (e.Direction != Direction.Forward)
                        e.Page = zaJvm9uxsY;
                    else if (HasMatchingProducts())
                        e.Page = Fuvv8GDluE;
                    else
                        e.Page = SelectFirstProduct();
                }
                if (e.Page == Fuvv8GDluE && e.PrevPage == zaJvm9uxsY)
                {
                    ysLT6mJ6Gl.Clear();
                    ysLT6mJ6Gl.AddRange(YojvvM9oOT.ProductsSelected);
                }
                // Going back from the folder page skips the requirements page and returns straight
                // to the selection page.
                if (e.PrevPage == Fuvv8GDluE && e.Direction == Direction.Backward)
                    e.Page = zaJvm9uxsY;
                if (e.PrevPage == Fuvv8GDluE && e.Direction == Direction.Forward)
                {
                    string path = (string)RATUNy6z28AqpiNEkf4(nT8vwMwvdQ);
                    Exception error = null;
                    Regex regex = new Regex(WUaftGTUlt46sJERFj.dCqW0GhO6j(11734));
                    bool res = false;
                    // The folder check runs only for a path of at least 3 characters with ':' at
                    // index 1 that the regex does not match. Otherwise res stays false and error
                    // stays null, so the message shows an empty detail text.
                    if (path.Length >= 3 && path[1] == ':' && !regex.IsMatch(path))
                    {
                        try
                        {
                            string driveLetter = path.Split(new string[] { WUaftGTUlt46sJERFj.dCqW0GhO6j(11846) }, StringSplitOptions.RemoveEmptyEntries)[0];
                            // Free bytes divided by 1048576 gives whole MiB, compared against
                            // ProductSize. For example, 524288000 free bytes is 500, and a
                            // ProductSize of 500 is still rejected, because equal counts as too
                            // small.
                            if (ORJY4WSjbO9MWdEgog8(new DriveInfo(driveLetter)) / 1048576L <= YojvvM9oOT.ProductsSelected[0].ProductDescription.ProductSize)
                            {
                                XtraMessageBox.Show(string.Format(WUaftGTUlt46sJERFj.dCqW0GhO6j(11852), NRp8GySufK8IqCRdC2N(driveLetter)), WUaftGTUlt46sJERFj.dCqW0GhO6j(11996), MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                                e.Cancel = true;
                                return;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failed free-space query does not stop the step. The write check
                            // below still runs, and if it succeeds, res becomes true and this
                            // error is never shown.
                            error = ex;
                        }
                        try
                        {
                            // A missing folder counts as writable once CreateDirectory succeeds.
                            // An existing folder is probed by writing and then deleting a file
                            // whose name ends in a random number from 0 to 999998.
                            if (!Directory.Exists(path))
                                System.IO.Directory.CreateDirectory(path);
                            else
                            {
                                string s = string.Concat(path, WUaftGTUlt46sJERFj.dCqW0GhO6j(12058), new Random().Next(0, 999999));
                                using (StreamWriter sw = new StreamWriter(s))
                                    sw.Write(WUaftGTUlt46sJERFj.dCqW0GhO6j(9556));
                                // The probe file is deleted only after this 100 ms pause. Any
                                // exception here or in the delete makes the folder invalid.
                                System.Threading.Thread.Sleep(100);
                                File.Delete(s);
                            }
                            res = true;
                        }
                        catch (Exception ex)
                        {
                            error = ex;
                            res = false;
                        }
                    }
                    if (res)
                    {
                        Logger.Write(string.Concat(WUaftGTUlt46sJERFj.dCqW0GhO6j(12150), RATUNy6z28AqpiNEkf4(nT8vwMwvdQ)));
                        e.Page = SelectFirstProduct();
                    }
                    else
                    {
                        e.Cancel = true;
                        XtraMessageBox.Show(string.Format(WUaftGTUlt46sJERFj.dCqW0GhO6j(12080), error != null ? error.Message : ""), WUaftGTUlt46sJERFj.dCqW0GhO6j(11996), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                // Each forward pass from this page appends one more license to the current
                // product's list.
                if (e.PrevPage == jGQTQ9bSSF && e.Direction == Direction.Forward)
                {
                    iYcTR9i7ho.Licenses.Add((ILicense)jiV99jS9sU7TWwH6X5B(Nw4vKXJGqq));
                    e.Page = qG4TLEXF28();
                }
                if (e.PrevPage == BHxvqhYSQ9 && e.Direction == Direction.Forward)
                {
                    Logger.Write(WUaftGTUlt46sJERFj.dCqW0GhO6j(12200));
                    YYDDboSTYdA7PiMhOeg(JfyvWxYO01);
                    e.Page = (string)JBl0viSp1R0Klsov16Q(iYcTR9i7ho, WUaftGTUlt46sJERFj.dCqW0GhO6j(12260)) == WUaftGTUlt46sJERFj.dCqW0GhO6j(12284) ? o00TkXBDxw() : npCTdKhgbg();
                    if (WQHheb6LXEGSLXXURiX())
                        lCW4mu6utVxjcno5QaA(gVMyUj6jdBNpblnBm6l(), SupportLib.Services.InstallerServiceCommand.None);
                }
            }
            // Everything below applies only in uninstall mode. It also runs after the install
            // branch above when both conditions hold.
            if (!((AppSettings)fPPMMC6A4Fx0BpmnG0U()).Uninstall)
                return;
            // Entering the selection page rebinds the change handler, refreshes the list and
            // re-caches the current selection.
            if (e.Page == H4hTzqNXre)
            {
                YojvvM9oOT.ProductSelectChanged = new DotNet4Replacement.Action(DNmTgbNhlk);
                YojvvM9oOT.RefreshList();
                ysLT6mJ6Gl.Clear();
                ysLT6mJ6Gl.AddRange(YojvvM9oOT.ProductsSelected);
            }
            if (e.PrevPage == H4hTzqNXre && e.Direction == Direction.Forward)
                e.Page = ShowUninstallDetails();
            // From the uninstall details page, forward moves to the first selected product and
            // back returns to the selection page.
            if (e.PrevPage == qXFvew3mqN)
                e.Page = e.Direction == Direction.Forward ? SelectFirstProduct() : H4hTzqNXre;
        }

        #endregion Event Handlers

        #region Private methods

        #region Work Methods

        /// <summary>
        /// Collects every requirement of every selected product only to test whether there is at
        /// least one. An empty selection returns false.
        /// </summary>
        private bool HasRequirements()
        {
            System.Collections.Generic.List<InstInterface.Requirements.ProductRequirement> requirements = new System.Collections.Generic.List<InstInterface.Requirements.ProductRequirement>();
            foreach (InstInterface.IProductInstallInstruction instruction in YojvvM9oOT.ProductsSelected)
            {
                requirements.AddRange(instruction.GetRequirements());
            }
            return requirements.Count > 0;
        }

        private bool HasMatchingProducts()
        {
            // True when at least one selected product passes the j.cg.cl filter.
            return YojvvM9oOT.ProductsSelected.FindAll(j.cg.cl).Count > 0;
        }

        private WizardPage ShowUninstallDetails()
        {
            // The details page opens with both of these settings turned off before it is shown.
            Lt9xJLSSI73AOqSrpWY(Dg6vJiZcbb, false);
            c45JrMSZahjSbFGVVLq(Dg6vJiZcbb, false);
            return qXFvew3mqN;
        }

        /// <summary>
        /// Makes the first selected product current, so the selection must not be empty. The two
        /// values from Dg6vJiZcbb are applied to that product before its page is chosen.
        /// </summary>
        private WizardPage SelectFirstProduct()
        {
            iYcTR9i7ho = YojvvM9oOT.ProductsSelected[0];
            e6tumISWTG35O9khwY1(iYcTR9i7ho, ItFq7gSNdlPJ71djtxs(Dg6vJiZcbb));
            yCP1XCSdof24nhhcSKb(iYcTR9i7ho, hJJZTbSVdL4AwfnslIg(Dg6vJiZcbb));
            return GetProductPage();
        }

        private WizardPage GetProductPage()
        {
            // Cleared each time a product page is chosen, so a pending abort does not carry over
            // to the next product.
            AbortPending = false;
            if (hciF5S60LQU2lenTtYy(fPPMMC6A4Fx0BpmnG0U()))
            {
                Logger.Write(string.Format(WUaftGTUlt46sJERFj.dCqW0GhO6j(12362), iYcTR9i7ho.ProductDescription.Name));
                return qG4TLEXF28();
            }
            Logger.Write(string.Format(WUaftGTUlt46sJERFj.dCqW0GhO6j(12296), YuTnMm6FpKQnFI1Ha5t(iYcTR9i7ho.ProductDescription)));
            // Only commercial products go through the support page. Every other type goes straight
            // to qG4TLEXF28.
            if (iYcTR9i7ho.ProductDescription.ProductType != ProductTypeEnum.Commercial)
                return qG4TLEXF28();
            return PrepareSupportPage();
        }

        private WizardPage PrepareSupportPage()
        {
            Logger.Write(WUaftGTUlt46sJERFj.dCqW0GhO6j(12426));
            if ((string)JBl0viSp1R0Klsov16Q(iYcTR9i7ho, WUaftGTUlt46sJERFj.dCqW0GhO6j(12492)) == WUaftGTUlt46sJERFj.dCqW0GhO6j(12284))
                Logger.Write(WUaftGTUlt46sJERFj.dCqW0GhO6j(12530));
            // The same comparison is logged above and then passed on as the flag, so the log
            // matches what the page receives.
            Kx1mcySPNICKrk4MI5b(Nw4vKXJGqq, iYcTR9i7ho, (string)JBl0viSp1R0Klsov16Q(iYcTR9i7ho, WUaftGTUlt46sJERFj.dCqW0GhO6j(12492)) == WUaftGTUlt46sJERFj.dCqW0GhO6j(12284));
            kIodMuo88LRNgSDTyYl(jGQTQ9bSSF, false);
            RmLCduoafkUV1NB5dUg(jGQTQ9bSSF, false);
            ELS45ASyayyVCsi8b6X(Nw4vKXJGqq, string.Format(WUaftGTUlt46sJERFj.dCqW0GhO6j(12580), iYcTR9i7ho.ProductDescription));
            y9B4ACSF2mbglmtV3EY(Nw4vKXJGqq, new DotNet4Replacement.Action(U2DTBefi9F));
            // The worker thread is started without waiting and keeps running while the support
            // page is displayed.
            if (WQHheb6LXEGSLXXURiX())
                new System.Threading.Thread(new ThreadStart(WyhTxATWfy)).Start();
            return jGQTQ9bSSF;
        }

        #endregion Work Methods

        #endregion Private methods

        #endregion Methods
    }
}
