using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace InstHost.DiddenForm
{
	public static class FormManager
	{
		public static void ShowError(string message)
		{
			XtraMessageBox.Show(message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// Registers the skins the wizard's look-and-feel names ("Blue" is one of the Office skins).
		/// </summary>
		public static void RegisterSkins()
		{
			DevExpress.UserSkins.OfficeSkins.Register();
		}

		public static Form CreateMainForm()
		{
			return new InstallerWizardForm();
		}
	}
}
