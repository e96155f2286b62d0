using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using InstHost;
using SupportLib;

namespace UserAuth
{
	/// <summary>
	/// The activation helper's sign-in dialog: the login and password hash entered are stored as
	/// the product's credentials, where the helper reads them back.
	/// </summary>
	public class GetAuthCredentials : XtraForm
	{
		private readonly string _locale;
		private readonly string _name;
		private readonly AuthorizationControl authorizationControl;

		public GetAuthCredentials(string locale, string name)
		{
			_locale = locale;
			_name = name;
			authorizationControl = new AuthorizationControl();
			authorizationControl.Dock = DockStyle.Fill;
			authorizationControl.Locale = locale;
			authorizationControl.ClickAuthorize = OnAuthorize;
			Controls.Add(authorizationControl);
			ClientSize = new Size(420, 200);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			Text = name;
		}

		private void OnAuthorize()
		{
			string password = authorizationControl.IsHash ? authorizationControl.Password : Utils.HashString(authorizationControl.Password);
			UserAuthInfo.StoreAuthInfoToRegistry(Products.MultimediaPlatform, _locale, _name, authorizationControl.Login, password);
			DialogResult = DialogResult.OK;
		}
	}
}
