using DevExpress.XtraWizard;

namespace InstHost
{
	public class MyWizardControl : WizardControl
	{
		/// <summary>
		/// Hands the wizard the view info that hides the back button in the Aero layout.
		/// </summary>
		protected override WizardViewInfo CreateViewInfo()
		{
			return new MyWizardViewInfo(this);
		}
	}
}
