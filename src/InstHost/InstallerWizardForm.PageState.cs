/*
 * Helpers for the installer wizard form that keep each page's Back and Next flags in step with its
 * controls: accepting the terms, selecting products and passing the requirements check each unlock
 * moving forward. The requirements check either blocks Next or jumps straight to the folder page.
 * Support-page helpers enable Next once a license is present and, under the test system, reset the
 * installer service's command and flag the license as received.
 */
using System;
using System.Threading;
using DevExpress.XtraEditors;
using DevExpress.XtraWizard;
using InstInterface;
using SupportLib;
using SupportLib.Services;
using Logger = InstInterface.Logger;

namespace InstHost
{
  public partial class InstallerWizardForm : XtraForm, IProductInstallInstructionProcessor
  {
    #region Private routines

    private void termsOfServicesControl_IsAgreeChanged(object sender, EventArgs e)
    {
      // SelectedPage can be null before any page is shown, so the flag is only set when a page is
      // current.
      if (WizControl.SelectedPage != null)
        WizControl.SelectedPage.AllowNext = termsOfServicesControl.IsAgree;
    }

    private void RefreshCurrentPage()
    {
      // Reruns the form's Shown handler with null arguments to rebuild the current page's state.
      InstallerWizardForm_Shown(null, null);
    }

    private void UpdateProductsPageAllowNext()
    {
      // Counts selected products, while RefreshProductsPageAllowNext counts the instructions
      // derived from them.
      selProductsWizardPage.AllowNext = productListControl.ProductsSelected.Count > 0;
    }

    private void ApplyRequirementsCheck()
    {
      requirementsPage.AllowBack = true;
      // Missing requirements keep the user on this page, with Back still allowed.
      requirementsPage.AllowNext = !requirementsControl.ContainsMissing;
      if (requirementsControl.ContainsMissing)
        return;

      // Leaving the requirements page forward, the page-changing handler picks the folder page or
      // the first product's page, so the product is made current (and its install started) once.
      SetSelectedPage(WizControl, choosePathPage);
      Logger.Write(GetString(18212) + (!requirementsControl.ContainsMissing ? GetString(18340) : GetString(18330)),
        requirementsControl.ContainsMissing ? Logger.MessageStatus.Warning : Logger.MessageStatus.Good);
    }

    private void RefreshProductsPageAllowNext()
    {
      selProductsWizardPage.AllowNext = GetInstructionsCount(productListControl.ProductsSelected) > 0;
    }

    private void OnLicenseReceived()
    {
      supportPage.AllowBack = true;
      // Next stays disabled until a support product license can be read from the control.
      supportPage.AllowNext = GetSupportProductLicense(supportControl) != null;
      if (Program.TestSystem)
      {
        InstallerService.Instance.ExecutedCommand = InstallerServiceCommand.None;
        InstallerService.Instance.LicenseReceived = true;
      }
    }

    private void WaitForSupportInitialized()
    {
      // Polls every 200 ms with no timeout, blocking the caller until the control reports it is
      // initialized.
      while (supportControl.Initialized == false)
      {
        Thread.Sleep(200);
      }
      InstallerService.Instance.ExecutedCommand = InstallerServiceCommand.None;
    }

    private static string GetString(int id)
    {
      return Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(id);
    }

    #endregion
  }
}
