/*
 * Replaces the DevExpress wizard's Aero layout so that it hides the Back button and puts the Next
 * button just left of the OK button. MyWizardViewInfo returns MyWizardAeroModel only for the
 * WizardAero style. That model runs the base button layout first, then reads the base view info's
 * private button fields by reflection and moves Next.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using DevExpress.XtraWizard;
using DevExpress.Skins;

using System.Runtime.CompilerServices;

namespace InstHost {
	#region MyWizardViewInfo
	public class MyWizardViewInfo : WizardViewInfo {
		public MyWizardViewInfo(WizardControl wizardControl) : base(wizardControl) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]protected override WizardModelBase CreateWizardModelCore(WizardStyle style) {
			if (style == WizardStyle.WizardAero) return new MyWizardAeroModel(this);

			return base.CreateWizardModelCore(style);
		}
	}
	#endregion

	#region MyWizardAeroModel
	public class MyWizardAeroModel : WizardViewInfo.WizardAeroModel {
		public MyWizardAeroModel(WizardViewInfo viewInfo) : base(viewInfo) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]public override Rectangle GetBackButtonBounds() {
			return Rectangle.Empty;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]public override void UpdateButtonsLocation() {
			base.UpdateButtonsLocation();
			ButtonInfo nextButton = (ButtonInfo)typeof(WizardViewInfo).GetField("nextButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this.ViewInfo);
			ButtonInfo okButton = (ButtonInfo)typeof(WizardViewInfo).GetField("okButton", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this.ViewInfo);
			// This runs after the base layout so that this position takes effect, leaving a
			// 4-pixel gap: OK at X 500 and Next 75 wide gives Next X 421.
			nextButton.Location = new Point(okButton.Location.X - nextButton.Size.Width - 4, GetButtonsTop(nextButton));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]private int GetButtonsTop(ButtonInfo nextButton) {
			return ViewInfo.GetClientRect().Bottom - 22 - nextButton.Size.Height/2;
		}
	}
	#endregion
}
