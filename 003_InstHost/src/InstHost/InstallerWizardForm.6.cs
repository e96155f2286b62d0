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

    private void termsOfServecesControl_IsAgreeChanged(object sender, EventArgs e)
    {
      // SelectedPage can be null when no page is active, so the guard avoids a
      // NullReferenceException.
      if (IU1TYrOC8c.SelectedPage != null)
        IU1TYrOC8c.SelectedPage.AllowNext = WKZv1Ij4Cc.IsAgree;
    }

    private void RefreshCurrentPage()
    {
      MAjTrcw02l(null, null);
    }

    private void UpdateProductsPageAllowNext()
    {
      H4hTzqNXre.AllowNext = YojvvM9oOT.ProductsSelected.Count > 0;
    }

    private void ApplyRequirementsCheck()
    {
      UgGTh9ZIdF.AllowBack = true;
      UgGTh9ZIdF.AllowNext = !J76fWyNDt1Oon4O1Nio(jECvLdupAH);
      // The wizard jumps ahead and logs only when this check returns false, and Next stays
      // disabled in the same case where the check is true.
      if (J76fWyNDt1Oon4O1Nio(jECvLdupAH))
        return;

      WizardPage page = c9fT87p0uO() ? Fuvv8GDluE : RvvTqPa2UE();
      ST17OaSMsrtDcYCLLES(IU1TYrOC8c, page);
      Logger.Write(GetString(18212) + (!jECvLdupAH.ContainsMissing ? GetString(18340) : GetString(18330)),
        J76fWyNDt1Oon4O1Nio(jECvLdupAH) ? Logger.MessageStatus.Warning : Logger.MessageStatus.Good);
    }

    private void RefreshProductsPageAllowNext()
    {
      H4hTzqNXre.AllowNext = oV6bqlS6qC91uAHafSi(YojvvM9oOT.ProductsSelected) > 0;
    }

    private void PrepareSupportPage()
    {
      jGQTQ9bSSF.AllowBack = true;
      jGQTQ9bSSF.AllowNext = jiV99jS9sU7TWwH6X5B(Nw4vKXJGqq) != null;
      if (Program.TestSystem)
      {
        InstallerService.Instance.ExecutedCommand = InstallerServiceCommand.None;
        pjFcN6NBEPr4I5qjes1(InstallerService.Instance, true);
      }
    }

    private void WaitForSupportInitialized()
    {
      // Polls every 200 ms with no timeout, blocking the calling thread until Initialized becomes
      // true.
      while (Nw4vKXJGqq.Initialized == false)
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
