/*
 * Shows the signed-in user's login and a licence button; a click is passed on to whatever delegate
 * the owner assigns to ClickGetLicense.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SupportLib
{
	/// <summary>
	/// Shown once a user is signed in; its button starts the licence request.
	/// </summary>
	public class LoggedInControl : DevExpress.XtraEditors.XtraUserControl
	{
		public DotNet4Replacement.Action ClickGetLicense;
		private User _loggedUser;

		private DevExpress.XtraEditors.LabelControl LabelUser;
		private DevExpress.XtraEditors.SimpleButton BtnGetLicense;

		public LoggedInControl()
		{
			InitializeComponent();
		}

		public User LoggedUser
		{
			get { return _loggedUser; }
			set
			{
				_loggedUser = value;
				// A null user clears the label instead of throwing.
				LabelUser.Text = value != null ? value.Login : "";
			}
		}

		/// <summary>
		/// Set once the hardware file of a licence request has been made.
		/// </summary>
		public bool ClickGetLicenseDone { get; set; }

		private void BtnGetLicense_Click(object sender, EventArgs e)
		{
			// With no handler assigned, a click does nothing.
			if (ClickGetLicense != null)
				ClickGetLicense();
		}

		private void InitializeComponent()
		{
			this.LabelUser = new DevExpress.XtraEditors.LabelControl();
			this.BtnGetLicense = new DevExpress.XtraEditors.SimpleButton();
			this.SuspendLayout();
			// 
			// LabelUser
			// 
			this.LabelUser.Location = new Point(109, 46);
			this.LabelUser.Name = "LabelUser";
			this.LabelUser.Size = new Size(203, 13);
			this.LabelUser.TabIndex = 0;
			// 
			// BtnGetLicense
			// 
			this.BtnGetLicense.Location = new Point(109, 70);
			this.BtnGetLicense.Name = "BtnGetLicense";
			this.BtnGetLicense.Size = new Size(114, 24);
			this.BtnGetLicense.TabIndex = 1;
			this.BtnGetLicense.Text = "Get licence";
			this.BtnGetLicense.Click += new EventHandler(this.BtnGetLicense_Click);
			// 
			// LoggedInControl
			// 
			this.Appearance.BackColor = Color.White;
			this.Appearance.Options.UseBackColor = true;
			this.Controls.Add(this.LabelUser);
			this.Controls.Add(this.BtnGetLicense);
			this.Name = "LoggedInControl";
			this.Size = new Size(453, 256);
			this.ResumeLayout(false);
		}
	}
}
