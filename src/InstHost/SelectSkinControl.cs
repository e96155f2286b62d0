using DevExpress.XtraEditors;

namespace InstHost
{
	/// <summary>
	/// The control of the select-skin page, which the wizard keeps hidden.
	/// </summary>
	public class SelectSkinControl : XtraUserControl
	{
	}
}
