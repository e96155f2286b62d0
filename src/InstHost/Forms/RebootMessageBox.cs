using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace InstHost.Forms
{
	public static class RebootMessageBox
	{
		/// <summary>
		/// Asks whether to restart the computer now; Yes lets the caller start the reboot.
		/// </summary>
		public static DialogResult Show()
		{
			return XtraMessageBox.Show("Для продолжения установки нужно перезагрузить компьютер. Перезагрузить сейчас?", "Перезагрузка", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
		}
	}
}
