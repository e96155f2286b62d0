using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace SupportLib
{
	/// <summary>
	/// Message box of the support page; also called from worker threads.
	/// </summary>
	public static class InfoMessage
	{
		public static void Show(ErrCode errCode, string caption, MessageBoxIcon icon)
		{
			Show(errCode.ToMessage(), caption, icon);
		}

		public static void Show(string text, string caption, MessageBoxIcon icon)
		{
			XtraMessageBox.Show(text, caption, MessageBoxButtons.OK, icon);
		}
	}
}
