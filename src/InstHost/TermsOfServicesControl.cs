/*
 * Shows a terms-of-service panel with an agreement checkbox, exposing its state as IsAgree and
 * relaying each change through IsAgreeChanged. Clicking the link label asks the shell to open the
 * terms address; a failed launch, or the third click, reveals the hidden label and read-only
 * address box.
 */
using System;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using InstInterface;

namespace InstHost
{
    public partial class TermsOfServicesControl : XtraUserControl
    {
        /// <summary>
        /// Never reset, so from the third click onward every click reveals the fallback text.
        /// </summary>
        int linkClickCount = 0;

        #region -- Public events --

			public event EventHandler IsAgreeChanged;

		#endregion /Public events

		#region -- Public properties --

		public bool IsAgree
		{
			get { return checkEditIsAgree.Checked; }
		}

		#endregion /Public properties

		#region -- Construction / Destruction --

		public TermsOfServicesControl()
		{
			InitializeComponent();

			checkEditIsAgree.CheckedChanged += new EventHandler(checkEditIsAgree_CheckedChanged);
		}

		#endregion /Construction / Destruction

		#region -- Private methods --

		private void checkEditIsAgree_CheckedChanged(object sender, EventArgs e)
		{
			// Raised with this control as sender, not the checkbox; the null check skips raising
			// when nothing is subscribed.
			if (null != IsAgreeChanged)
				IsAgreeChanged(this, new EventArgs());
		}

		#endregion /Private methods

		#region -- Event handlers --

		private void linkLabelTermsOfSites_Click(object sender, EventArgs e)
		{
			try
			{
				System.Diagnostics.Process.Start("https://www.terms.example/");
			}
			catch (Exception ex)
			{
				Logger.Write("TermsOfServicesControl.linkLabelTermsOfSites_Click: " + ex.ToString());
				// The failure is logged and the address is shown as text, while the click still
				// counts below.
				ShowTermsOfSitesText();
			}

			linkClickCount++;

			// Reached even when the launch succeeded, e.g. on the third click.
			if (linkClickCount >= 3)
				ShowTermsOfSitesText();
		}

		#endregion /Event handlers

        private void ShowTermsOfSitesText()
        {
            labelControlWebsite.Visible = memoEditSitesTermsOfUsage.Visible = true;
        }
	}
}
