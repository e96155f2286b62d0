/*
 * Wizard control whose overridden view-info creation returns the base class result unchanged.
 */
using DevExpress.XtraWizard;

namespace GallaNo_2_Trainer {
    public class MyWizardControl : WizardControl
    {
        protected override WizardViewInfo CreateViewInfo()
        {
            return base.CreateViewInfo();
        }
    }
}
