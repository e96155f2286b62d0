using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Instructions;
using DevExpress.XtraEditors;
using DevExpress.Skins;
using InstInterface;
using DevExpress.XtraWizard;
using DevExpress.LookAndFeel;
using SupportLib;

namespace InstHost
{
    public partial class InstallerWizardForm : DevExpress.XtraEditors.XtraForm, IProductInstallInstructionProcessor
    {
        /// <summary>
        /// Wizard step order comes from the Pages.AddRange list, not the Controls.Add order; layout
        /// is suspended until every page is configured.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InstallerWizardForm));
            this.WizControl = new InstHost.MyWizardControl();
            this.completionWizardPage1 = new DevExpress.XtraWizard.CompletionWizardPage();
            this.finalReportControl = new InstHost.FinalReportControl();
            this.requirementsPage = new DevExpress.XtraWizard.WizardPage();
            this.requirementsControl = new RequirementsControl();
            this.welcomePage1 = new DevExpress.XtraWizard.WelcomeWizardPage();
            this.panelControlLogo = new DevExpress.XtraEditors.PanelControl();
            this.welcomeTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.productMessage = new DevExpress.XtraEditors.LabelControl();
            this.welcomeLogoText = new DevExpress.XtraEditors.LabelControl();
            this.supportPage = new DevExpress.XtraWizard.WizardPage();
            this.supportControl = new SupportLib.MainSupportControl();
            this.selProductsWizardPage = new DevExpress.XtraWizard.WizardPage();
            this.productListControl = new InstHost.ProductListControl();
            this.choosePathPage = new DevExpress.XtraWizard.WizardPage();
            this.choosePathControl = new InstHost.ChoosePathControl();
            this.productsDownloadPage = new DevExpress.XtraWizard.WizardPage();
            this.filesOperationsControl = new InstHost.FilesOperationsControl();
            this.createShortcutsPage = new DevExpress.XtraWizard.WizardPage();
            this.shortcutsControl = new InstHost.ShortcutsControl();
            this.termsOfLicencesPage1 = new DevExpress.XtraWizard.WizardPage();
            this.runAfterPage = new DevExpress.XtraWizard.WizardPage();
            this.runAfterControl = new InstHost.RunAfterControl();
            this.selectSkinPage = new DevExpress.XtraWizard.WizardPage();
            this.selectSkinControl = new SelectSkinControl();
            this.testInstalledSoftwarePage = new DevExpress.XtraWizard.WizardPage();
            this.testInstalledSoftwareControl = new InstHost.TestInstalledSoftwareControl();
            this.uninstallBuiltItemsPage = new DevExpress.XtraWizard.WizardPage();
            this.uninstalDetailsControl = new InstHost.UninstalDetailsControl();
            this.termsOfServicesPage = new DevExpress.XtraWizard.WizardPage();
            this.termsOfServicesControl = new InstHost.TermsOfServicesControl();
            this.defaultLookAndFeel1 = new DevExpress.LookAndFeel.DefaultLookAndFeel(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.WizControl)).BeginInit();
            this.WizControl.SuspendLayout();
            this.completionWizardPage1.SuspendLayout();
            this.requirementsPage.SuspendLayout();
            this.welcomePage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControlLogo)).BeginInit();
            this.panelControlLogo.SuspendLayout();
            this.welcomeTableLayoutPanel.SuspendLayout();
            this.supportPage.SuspendLayout();
            this.selProductsWizardPage.SuspendLayout();
            this.choosePathPage.SuspendLayout();
            this.productsDownloadPage.SuspendLayout();
            this.createShortcutsPage.SuspendLayout();
            this.runAfterPage.SuspendLayout();
            this.selectSkinPage.SuspendLayout();
            this.testInstalledSoftwarePage.SuspendLayout();
            this.uninstallBuiltItemsPage.SuspendLayout();
            this.termsOfServicesPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // WizControl
            // 
            this.WizControl.AnimationInterval = 500;
            this.WizControl.CancelText = "Cancel";
            this.WizControl.Controls.Add(this.completionWizardPage1);
            this.WizControl.Controls.Add(this.requirementsPage);
            this.WizControl.Controls.Add(this.welcomePage1);
            this.WizControl.Controls.Add(this.supportPage);
            this.WizControl.Controls.Add(this.selProductsWizardPage);
            this.WizControl.Controls.Add(this.choosePathPage);
            this.WizControl.Controls.Add(this.productsDownloadPage);
            this.WizControl.Controls.Add(this.createShortcutsPage);
            this.WizControl.Controls.Add(this.termsOfLicencesPage1);
            this.WizControl.Controls.Add(this.runAfterPage);
            this.WizControl.Controls.Add(this.selectSkinPage);
            this.WizControl.Controls.Add(this.testInstalledSoftwarePage);
            this.WizControl.Controls.Add(this.uninstallBuiltItemsPage);
            this.WizControl.Controls.Add(this.termsOfServicesPage);
            this.WizControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.WizControl.FinishText = "Finish";
            this.WizControl.Location = new System.Drawing.Point(0, 0);
            this.WizControl.Name = "WizControl";
            this.WizControl.NextText = "Next";
            this.WizControl.Pages.AddRange(new DevExpress.XtraWizard.BaseWizardPage[] {
            this.welcomePage1,
            this.selProductsWizardPage,
            this.termsOfServicesPage,
            this.uninstallBuiltItemsPage,
            this.requirementsPage,
            this.choosePathPage,
            this.supportPage,
            this.productsDownloadPage,
            this.termsOfLicencesPage1,
            this.createShortcutsPage,
            this.selectSkinPage,
            this.runAfterPage,
            this.testInstalledSoftwarePage,
            this.completionWizardPage1});
            this.WizControl.PreviousText = "Back";
            this.WizControl.Size = new System.Drawing.Size(594, 402);
            this.WizControl.Text = "";
            this.WizControl.WizardStyle = DevExpress.XtraWizard.WizardStyle.WizardAero;
            // 
            // completionWizardPage1
            // 
            this.completionWizardPage1.Controls.Add(this.finalReportControl);
            this.completionWizardPage1.Name = "FinalPage";
            this.completionWizardPage1.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.completionWizardPage1.Size = new System.Drawing.Size(534, 240);
            this.completionWizardPage1.Text = "Thank you for using our application";
            // 
            // finalReportControl
            // 
            this.finalReportControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.finalReportControl.Location = new System.Drawing.Point(10, 0);
            this.finalReportControl.Name = "finalReportControl";
            this.finalReportControl.ProductsInstalled = null;
            this.finalReportControl.ProductsLoaded = null;
            this.finalReportControl.ProductsRemoved = null;
            this.finalReportControl.ProductsSelected = null;
            this.finalReportControl.ProductsUpdated = null;
            this.finalReportControl.Size = new System.Drawing.Size(514, 240);
            this.finalReportControl.TabIndex = 1;
            // 
            // requirementsPage
            // 
            this.requirementsPage.Controls.Add(this.requirementsControl);
            this.requirementsPage.Name = "requirementsPage";
            this.requirementsPage.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.requirementsPage.Size = new System.Drawing.Size(534, 240);
            this.requirementsPage.Text = "Requirements";
            // 
            // requirementsControl
            // 
            this.requirementsControl.Appearance.ForeColor = System.Drawing.Color.FromArgb(32, 32, 32);
            this.requirementsControl.Appearance.Options.UseForeColor = true;
            this.requirementsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.requirementsControl.Location = new System.Drawing.Point(10, 0);
            this.requirementsControl.Name = "requirementsControl";
            this.requirementsControl.ReadOnly = false;
            this.requirementsControl.Size = new System.Drawing.Size(514, 240);
            this.requirementsControl.Soft = null;
            this.requirementsControl.TabIndex = 0;
            // 
            // welcomePage1
            // 
            this.welcomePage1.AllowBack = false;
            this.welcomePage1.Controls.Add(this.panelControlLogo);
            this.welcomePage1.IntroductionText = "";
            this.welcomePage1.Name = "welcomePage1";
            this.welcomePage1.Size = new System.Drawing.Size(534, 240);
            this.welcomePage1.Text = "Welcome";
            // 
            // panelControlLogo
            // 
            this.panelControlLogo.Appearance.BackColor = System.Drawing.Color.White;
            this.panelControlLogo.Appearance.BackColor2 = System.Drawing.Color.White;
            this.panelControlLogo.Appearance.ForeColor = System.Drawing.Color.Black;
            this.panelControlLogo.Appearance.Options.UseBackColor = true;
            this.panelControlLogo.Appearance.Options.UseForeColor = true;
            this.panelControlLogo.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControlLogo.ContentImage = global::InstHost.Media.Default_logo1;
            this.panelControlLogo.ContentImageAlignment = System.Drawing.ContentAlignment.BottomRight;
            this.panelControlLogo.Controls.Add(this.welcomeTableLayoutPanel);
            this.panelControlLogo.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelControlLogo.Location = new System.Drawing.Point(0, 0);
            this.panelControlLogo.Name = "panelControlLogo";
            this.panelControlLogo.Padding = new System.Windows.Forms.Padding(10, 60, 250, 10);
            this.panelControlLogo.Size = new System.Drawing.Size(521, 240);
            this.panelControlLogo.TabIndex = 2;
            // 
            // welcomeTableLayoutPanel
            // 
            this.welcomeTableLayoutPanel.BackColor = System.Drawing.Color.White;
            this.welcomeTableLayoutPanel.ColumnCount = 1;
            this.welcomeTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.welcomeTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.welcomeTableLayoutPanel.Controls.Add(this.productMessage, 0, 0);
            this.welcomeTableLayoutPanel.Controls.Add(this.welcomeLogoText, 0, 1);
            this.welcomeTableLayoutPanel.Location = new System.Drawing.Point(10, 65);
            this.welcomeTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.welcomeTableLayoutPanel.Name = "welcomeTableLayoutPanel";
            this.welcomeTableLayoutPanel.RowCount = 2;
            this.welcomeTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 67F));
            this.welcomeTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.welcomeTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.welcomeTableLayoutPanel.Size = new System.Drawing.Size(250, 147);
            this.welcomeTableLayoutPanel.TabIndex = 2;
            // 
            // productMessage
            // 
            this.productMessage.Appearance.BackColor = System.Drawing.Color.White;
            this.productMessage.Appearance.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.productMessage.Appearance.ForeColor = System.Drawing.Color.FromArgb(32, 32, 32);
            this.productMessage.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.productMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.productMessage.Location = new System.Drawing.Point(3, 3);
            this.productMessage.Name = "productMessage";
            this.productMessage.Size = new System.Drawing.Size(244, 48);
            this.productMessage.TabIndex = 0;
            this.productMessage.Text = "Installer";
            // 
            // welcomeLogoText
            // 
            this.welcomeLogoText.Appearance.BackColor = System.Drawing.Color.White;
            this.welcomeLogoText.Appearance.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.welcomeLogoText.Appearance.ForeColor = System.Drawing.Color.FromArgb(32, 32, 32);
            this.welcomeLogoText.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.welcomeLogoText.Location = new System.Drawing.Point(3, 70);
            this.welcomeLogoText.Name = "welcomeLogoText";
            this.welcomeLogoText.Size = new System.Drawing.Size(221, 32);
            this.welcomeLogoText.TabIndex = 1;
            this.welcomeLogoText.Text = "Please accept the license terms to continue the installation";
            // 
            // supportPage
            // 
            this.supportPage.Controls.Add(this.supportControl);
            this.supportPage.Name = "supportPage";
            this.supportPage.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.supportPage.Size = new System.Drawing.Size(534, 240);
            this.supportPage.Text = "Support";
            // 
            // supportControl
            // 
            this.supportControl.Appearance.BackColor = System.Drawing.Color.White;
            this.supportControl.Appearance.Options.UseBackColor = true;
            this.supportControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.supportControl.HeaderText = "Installed products";
            this.supportControl.InstalledProducts = null;
            this.supportControl.Location = new System.Drawing.Point(10, 0);
            this.supportControl.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.supportControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.supportControl.Name = "supportControl";
            this.supportControl.ProductName = "Support";
            this.supportControl.Size = new System.Drawing.Size(514, 240);
            this.supportControl.TabIndex = 0;
            // 
            // selProductsWizardPage
            // 
            this.selProductsWizardPage.Controls.Add(this.productListControl);
            this.selProductsWizardPage.Name = "SelProductsWizardPage";
            this.selProductsWizardPage.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.selProductsWizardPage.Size = new System.Drawing.Size(534, 240);
            this.selProductsWizardPage.Text = "Available products";
            // 
            // productListControl
            // 
            this.productListControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.productListControl.Location = new System.Drawing.Point(10, 0);
            this.productListControl.Name = "productListControl";
            this.productListControl.OtherProducts = null;
            this.productListControl.ProductLoaded = null;
            this.productListControl.Size = new System.Drawing.Size(514, 240);
            this.productListControl.TabIndex = 0;
            // 
            // choosePathPage
            // 
            this.choosePathPage.Controls.Add(this.choosePathControl);
            this.choosePathPage.Name = "choosePathPage";
            this.choosePathPage.Size = new System.Drawing.Size(534, 240);
            this.choosePathPage.Text = "Select country";
            // 
            // choosePathControl
            // 
            this.choosePathControl.Appearance.BackColor = System.Drawing.Color.White;
            this.choosePathControl.Appearance.Options.UseBackColor = true;
            this.choosePathControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.choosePathControl.Location = new System.Drawing.Point(0, 0);
            this.choosePathControl.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.choosePathControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.choosePathControl.Name = "choosePathControl";
            this.choosePathControl.Size = new System.Drawing.Size(534, 240);
            this.choosePathControl.TabIndex = 0;
            // 
            // productsDownloadPage
            // 
            this.productsDownloadPage.Controls.Add(this.filesOperationsControl);
            this.productsDownloadPage.Name = "ProductsDownloadPage";
            this.productsDownloadPage.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.productsDownloadPage.Size = new System.Drawing.Size(534, 240);
            this.productsDownloadPage.Text = "Files operations";
            // 
            // filesOperationsControl
            // 
            this.filesOperationsControl.Appearance.BackColor = System.Drawing.Color.White;
            this.filesOperationsControl.Appearance.Options.UseBackColor = true;
            this.filesOperationsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.filesOperationsControl.HeaderText = "Files operations";
            this.filesOperationsControl.Location = new System.Drawing.Point(10, 0);
            this.filesOperationsControl.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.filesOperationsControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.filesOperationsControl.Name = "filesOperationsControl";
            this.filesOperationsControl.OperationText = "";
            this.filesOperationsControl.ProgressPercent = 0;
            this.filesOperationsControl.Size = new System.Drawing.Size(514, 240);
            this.filesOperationsControl.TabIndex = 0;
            // 
            // createShortcutsPage
            // 
            this.createShortcutsPage.Controls.Add(this.shortcutsControl);
            this.createShortcutsPage.Name = "CreateShortcutsPage";
            this.createShortcutsPage.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.createShortcutsPage.Size = new System.Drawing.Size(534, 240);
            this.createShortcutsPage.Text = "Select shortcuts";
            // 
            // shortcutsControl
            // 
            this.shortcutsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.shortcutsControl.HeaderText = "Installed products";
            this.shortcutsControl.InstalledProducts = null;
            this.shortcutsControl.Location = new System.Drawing.Point(10, 0);
            this.shortcutsControl.Name = "shortcutsControl";
            this.shortcutsControl.Size = new System.Drawing.Size(514, 240);
            this.shortcutsControl.TabIndex = 0;
            // 
            // termsOfLicencesPage1
            // 
            this.termsOfLicencesPage1.Name = "TermsOfLicencesPage1";
            this.termsOfLicencesPage1.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.termsOfLicencesPage1.Size = new System.Drawing.Size(534, 240);
            this.termsOfLicencesPage1.Text = "Terms of license";
            // 
            // runAfterPage
            // 
            this.runAfterPage.Controls.Add(this.runAfterControl);
            this.runAfterPage.Name = "RunAfterPage";
            this.runAfterPage.Size = new System.Drawing.Size(534, 240);
            this.runAfterPage.Text = "Run after installation";
            // 
            // runAfterControl
            // 
            this.runAfterControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.runAfterControl.InstalledProducts = null;
            this.runAfterControl.Location = new System.Drawing.Point(0, 0);
            this.runAfterControl.Name = "runAfterControl";
            this.runAfterControl.Size = new System.Drawing.Size(534, 240);
            this.runAfterControl.TabIndex = 0;
            // 
            // selectSkinPage
            // 
            this.selectSkinPage.Controls.Add(this.selectSkinControl);
            this.selectSkinPage.Name = "selectSkinPage";
            this.selectSkinPage.Size = new System.Drawing.Size(534, 240);
            this.selectSkinPage.Text = "Select skin";
            this.selectSkinPage.Visible = false;
            // 
            // selectSkinControl
            // 
            this.selectSkinControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.selectSkinControl.Location = new System.Drawing.Point(0, 0);
            this.selectSkinControl.Name = "selectSkinControl";
            this.selectSkinControl.Padding = new System.Windows.Forms.Padding(10);
            this.selectSkinControl.Size = new System.Drawing.Size(534, 240);
            this.selectSkinControl.TabIndex = 0;
            // 
            // testInstalledSoftwarePage
            // 
            this.testInstalledSoftwarePage.Controls.Add(this.testInstalledSoftwareControl);
            this.testInstalledSoftwarePage.Name = "TestInstalledSoftware";
            this.testInstalledSoftwarePage.Size = new System.Drawing.Size(534, 240);
            this.testInstalledSoftwarePage.Text = "Test installed software";
            // 
            // testInstalledSoftwareControl
            // 
            this.testInstalledSoftwareControl.Appearance.BackColor = System.Drawing.Color.White;
            this.testInstalledSoftwareControl.Appearance.Options.UseBackColor = true;
            this.testInstalledSoftwareControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.testInstalledSoftwareControl.HeaderText = "Test installed software";
            this.testInstalledSoftwareControl.IsReadOnly = true;
            this.testInstalledSoftwareControl.Location = new System.Drawing.Point(0, 0);
            this.testInstalledSoftwareControl.Name = "testInstalledSoftwareControl";
            this.testInstalledSoftwareControl.OperationText = "";
            this.testInstalledSoftwareControl.Progress = 50;
            this.testInstalledSoftwareControl.Size = new System.Drawing.Size(534, 240);
            this.testInstalledSoftwareControl.TabIndex = 0;
            // 
            // uninstallBuiltItemsPage
            // 
            this.uninstallBuiltItemsPage.Controls.Add(this.uninstalDetailsControl);
            this.uninstallBuiltItemsPage.Name = "UninstallBuiltItemsPage";
            this.uninstallBuiltItemsPage.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.uninstallBuiltItemsPage.Size = new System.Drawing.Size(534, 240);
            this.uninstallBuiltItemsPage.Text = "Uninstall details";
            // 
            // uninstalDetailsControl
            // 
            this.uninstalDetailsControl.AutoScroll = false;
            this.uninstalDetailsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uninstalDetailsControl.Location = new System.Drawing.Point(10, 0);
            this.uninstalDetailsControl.Name = "uninstalDetailsControl";
            this.uninstalDetailsControl.ReadOnly = false;
            this.uninstalDetailsControl.Size = new System.Drawing.Size(514, 240);
            this.uninstalDetailsControl.TabIndex = 19;
            // 
            // termsOfServicesPage
            // 
            this.termsOfServicesPage.Controls.Add(this.termsOfServicesControl);
            this.termsOfServicesPage.Name = "TermsOfServicesPage";
            this.termsOfServicesPage.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.termsOfServicesPage.Size = new System.Drawing.Size(534, 240);
            this.termsOfServicesPage.Text = "Terms of service";
            // 
            // termsOfServicesControl
            // 
            this.termsOfServicesControl.Appearance.BackColor = System.Drawing.Color.White;
            this.termsOfServicesControl.Appearance.Options.UseBackColor = true;
            this.termsOfServicesControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.termsOfServicesControl.Location = new System.Drawing.Point(10, 0);
            this.termsOfServicesControl.Name = "termsOfServicesControl";
            this.termsOfServicesControl.Size = new System.Drawing.Size(514, 240);
            this.termsOfServicesControl.TabIndex = 0;
            // 
            // defaultLookAndFeel1
            // 
            this.defaultLookAndFeel1.LookAndFeel.SkinName = "Blue";
            // 
            // InstallerWizardForm
            // 
            this.Appearance.BackColor = System.Drawing.Color.White;
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(594, 402);
            this.Controls.Add(this.WizControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = (System.Drawing.Icon)(resources.GetObject("$this.Icon"));
            this.MaximizeBox = false;
            this.Name = "InstallerWizardForm";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Installer";
            this.Load += new System.EventHandler(this.InstallerWizardForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.WizControl)).EndInit();
            this.WizControl.ResumeLayout(false);
            this.completionWizardPage1.ResumeLayout(false);
            this.requirementsPage.ResumeLayout(false);
            this.welcomePage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControlLogo)).EndInit();
            this.panelControlLogo.ResumeLayout(false);
            this.welcomeTableLayoutPanel.ResumeLayout(false);
            this.supportPage.ResumeLayout(false);
            this.selProductsWizardPage.ResumeLayout(false);
            this.choosePathPage.ResumeLayout(false);
            this.productsDownloadPage.ResumeLayout(false);
            this.createShortcutsPage.ResumeLayout(false);
            this.runAfterPage.ResumeLayout(false);
            this.selectSkinPage.ResumeLayout(false);
            this.testInstalledSoftwarePage.ResumeLayout(false);
            this.uninstallBuiltItemsPage.ResumeLayout(false);
            this.termsOfServicesPage.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
