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
            this.Next9_commandControl = new InstHost.FinalReportControl();
            this.requirementsPage = new DevExpress.XtraWizard.WizardPage();
            this.requirementsControl = new RequirementsControl();
            this.welcomePage1 = new DevExpress.XtraWizard.WelcomeWizardPage();
            this.Next0_panelControlLogo = new DevExpress.XtraEditors.PanelControl();
            this.Main_tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.Main_productMessage = new DevExpress.XtraEditors.LabelControl();
            this.Next0_welcomeLogoText = new DevExpress.XtraEditors.LabelControl();
            this.supportPage = new DevExpress.XtraWizard.WizardPage();
            this.Next10_SupportControl = new SupportLib.MainSupportControl();
            this.selProductsWizardPage = new DevExpress.XtraWizard.WizardPage();
            this.Next2_productList = new InstHost.ProductListControl();
            this.Next1_countryChooser1 = new DevExpress.XtraWizard.WizardPage();
            this.Next1_productChooser1 = new InstHost.ChoosePathControl();
            this.productsDownloadPage = new DevExpress.XtraWizard.WizardPage();
            this.Next5_productsStatusList = new InstHost.FilesOperationsControl();
            this.wizardPage2 = new DevExpress.XtraWizard.WizardPage();
            this.Next12_shortcuts = new InstHost.ShortcutsControl();
            this.termsOfLicencesPage1 = new DevExpress.XtraWizard.WizardPage();
            this.runAfterPage = new DevExpress.XtraWizard.WizardPage();
            this.Next4_progressMessage = new InstHost.RunAfterControl();
            this.selectSkinPage = new DevExpress.XtraWizard.WizardPage();
            this.selectSkinControl = new SelectSkinControl();
            this.testInstalledSoftwarePage = new DevExpress.XtraWizard.WizardPage();
            this.Next11_tester = new InstHost.TestInstalledSoftwareControl();
            this.uninstallBuiltItemsPage = new DevExpress.XtraWizard.WizardPage();
            this.uninstalDetailsControl = new InstHost.UninstalDetailsControl();
            this.wizardPage1 = new DevExpress.XtraWizard.WizardPage();
            this.Next3_bottomHorzFlex = new InstHost.TermsOfServicesControl();
            this.defaultLookAndFeel1 = new DevExpress.LookAndFeel.DefaultLookAndFeel(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.WizControl)).BeginInit();
            this.WizControl.SuspendLayout();
            this.completionWizardPage1.SuspendLayout();
            this.requirementsPage.SuspendLayout();
            this.welcomePage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Next0_panelControlLogo)).BeginInit();
            this.Next0_panelControlLogo.SuspendLayout();
            this.Main_tableLayoutPanel.SuspendLayout();
            this.supportPage.SuspendLayout();
            this.selProductsWizardPage.SuspendLayout();
            this.Next1_countryChooser1.SuspendLayout();
            this.productsDownloadPage.SuspendLayout();
            this.wizardPage2.SuspendLayout();
            this.runAfterPage.SuspendLayout();
            this.selectSkinPage.SuspendLayout();
            this.testInstalledSoftwarePage.SuspendLayout();
            this.uninstallBuiltItemsPage.SuspendLayout();
            this.wizardPage1.SuspendLayout();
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
            this.WizControl.Controls.Add(this.Next1_countryChooser1);
            this.WizControl.Controls.Add(this.productsDownloadPage);
            this.WizControl.Controls.Add(this.wizardPage2);
            this.WizControl.Controls.Add(this.termsOfLicencesPage1);
            this.WizControl.Controls.Add(this.runAfterPage);
            this.WizControl.Controls.Add(this.selectSkinPage);
            this.WizControl.Controls.Add(this.testInstalledSoftwarePage);
            this.WizControl.Controls.Add(this.uninstallBuiltItemsPage);
            this.WizControl.Controls.Add(this.wizardPage1);
            this.WizControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.WizControl.FinishText = "Finish";
            this.WizControl.Location = new System.Drawing.Point(0, 0);
            this.WizControl.Name = "WizControl";
            this.WizControl.NextText = "Next";
            this.WizControl.Pages.AddRange(new DevExpress.XtraWizard.BaseWizardPage[] {
            this.welcomePage1,
            this.selProductsWizardPage,
            this.wizardPage1,
            this.uninstallBuiltItemsPage,
            this.requirementsPage,
            this.Next1_countryChooser1,
            this.supportPage,
            this.productsDownloadPage,
            this.termsOfLicencesPage1,
            this.wizardPage2,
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
            this.completionWizardPage1.Controls.Add(this.Next9_commandControl);
            this.completionWizardPage1.Name = "FinalPage";
            this.completionWizardPage1.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.completionWizardPage1.Size = new System.Drawing.Size(534, 240);
            this.completionWizardPage1.Text = "Thank you for using our application";
            // 
            // Next9_commandControl
            // 
            this.Next9_commandControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Next9_commandControl.Location = new System.Drawing.Point(10, 0);
            this.Next9_commandControl.Name = "Next9_commandControl";
            this.Next9_commandControl.ProductsInstalled = null;
            this.Next9_commandControl.ProductsLoaded = null;
            this.Next9_commandControl.ProductsRemoved = null;
            this.Next9_commandControl.ProductsSelected = null;
            this.Next9_commandControl.ProductsUpdated = null;
            this.Next9_commandControl.Size = new System.Drawing.Size(514, 240);
            this.Next9_commandControl.TabIndex = 1;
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
            this.welcomePage1.Controls.Add(this.Next0_panelControlLogo);
            this.welcomePage1.IntroductionText = "";
            this.welcomePage1.Name = "welcomePage1";
            this.welcomePage1.Size = new System.Drawing.Size(534, 240);
            this.welcomePage1.Text = "Welcome";
            // 
            // Next0_panelControlLogo
            // 
            this.Next0_panelControlLogo.Appearance.BackColor = System.Drawing.Color.White;
            this.Next0_panelControlLogo.Appearance.BackColor2 = System.Drawing.Color.White;
            this.Next0_panelControlLogo.Appearance.ForeColor = System.Drawing.Color.Black;
            this.Next0_panelControlLogo.Appearance.Options.UseBackColor = true;
            this.Next0_panelControlLogo.Appearance.Options.UseForeColor = true;
            this.Next0_panelControlLogo.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.Next0_panelControlLogo.ContentImage = global::InstHost.Media.Default_logo1;
            this.Next0_panelControlLogo.ContentImageAlignment = System.Drawing.ContentAlignment.BottomRight;
            this.Next0_panelControlLogo.Controls.Add(this.Main_tableLayoutPanel);
            this.Next0_panelControlLogo.Dock = System.Windows.Forms.DockStyle.Left;
            this.Next0_panelControlLogo.Location = new System.Drawing.Point(0, 0);
            this.Next0_panelControlLogo.Name = "Next0_panelControlLogo";
            this.Next0_panelControlLogo.Padding = new System.Windows.Forms.Padding(10, 60, 250, 10);
            this.Next0_panelControlLogo.Size = new System.Drawing.Size(521, 240);
            this.Next0_panelControlLogo.TabIndex = 2;
            // 
            // Main_tableLayoutPanel
            // 
            this.Main_tableLayoutPanel.BackColor = System.Drawing.Color.White;
            this.Main_tableLayoutPanel.ColumnCount = 1;
            this.Main_tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.Main_tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.Main_tableLayoutPanel.Controls.Add(this.Main_productMessage, 0, 0);
            this.Main_tableLayoutPanel.Controls.Add(this.Next0_welcomeLogoText, 0, 1);
            this.Main_tableLayoutPanel.Location = new System.Drawing.Point(10, 65);
            this.Main_tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.Main_tableLayoutPanel.Name = "Main_tableLayoutPanel";
            this.Main_tableLayoutPanel.RowCount = 2;
            this.Main_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 67F));
            this.Main_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.Main_tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.Main_tableLayoutPanel.Size = new System.Drawing.Size(250, 147);
            this.Main_tableLayoutPanel.TabIndex = 2;
            // 
            // Main_productMessage
            // 
            this.Main_productMessage.Appearance.BackColor = System.Drawing.Color.White;
            this.Main_productMessage.Appearance.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Main_productMessage.Appearance.ForeColor = System.Drawing.Color.FromArgb(32, 32, 32);
            this.Main_productMessage.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.Main_productMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Main_productMessage.Location = new System.Drawing.Point(3, 3);
            this.Main_productMessage.Name = "Main_productMessage";
            this.Main_productMessage.Size = new System.Drawing.Size(244, 48);
            this.Main_productMessage.TabIndex = 0;
            this.Main_productMessage.Text = "Installer";
            // 
            // Next0_welcomeLogoText
            // 
            this.Next0_welcomeLogoText.Appearance.BackColor = System.Drawing.Color.White;
            this.Next0_welcomeLogoText.Appearance.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Next0_welcomeLogoText.Appearance.ForeColor = System.Drawing.Color.FromArgb(32, 32, 32);
            this.Next0_welcomeLogoText.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.Next0_welcomeLogoText.Location = new System.Drawing.Point(3, 70);
            this.Next0_welcomeLogoText.Name = "Next0_welcomeLogoText";
            this.Next0_welcomeLogoText.Size = new System.Drawing.Size(221, 32);
            this.Next0_welcomeLogoText.TabIndex = 1;
            this.Next0_welcomeLogoText.Text = "Please accept the license terms to continue the installation";
            // 
            // supportPage
            // 
            this.supportPage.Controls.Add(this.Next10_SupportControl);
            this.supportPage.Name = "supportPage";
            this.supportPage.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.supportPage.Size = new System.Drawing.Size(534, 240);
            this.supportPage.Text = "Support";
            // 
            // Next10_SupportControl
            // 
            this.Next10_SupportControl.Appearance.BackColor = System.Drawing.Color.White;
            this.Next10_SupportControl.Appearance.Options.UseBackColor = true;
            this.Next10_SupportControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Next10_SupportControl.HeaderText = "Installed products";
            this.Next10_SupportControl.InstalledProducts = null;
            this.Next10_SupportControl.Location = new System.Drawing.Point(10, 0);
            this.Next10_SupportControl.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.Next10_SupportControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.Next10_SupportControl.Name = "Next10_SupportControl";
            this.Next10_SupportControl.ProductName = "Support";
            this.Next10_SupportControl.Size = new System.Drawing.Size(514, 240);
            this.Next10_SupportControl.TabIndex = 0;
            // 
            // selProductsWizardPage
            // 
            this.selProductsWizardPage.Controls.Add(this.Next2_productList);
            this.selProductsWizardPage.Name = "SelProductsWizardPage";
            this.selProductsWizardPage.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.selProductsWizardPage.Size = new System.Drawing.Size(534, 240);
            this.selProductsWizardPage.Text = "Available products";
            // 
            // Next2_productList
            // 
            this.Next2_productList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Next2_productList.Location = new System.Drawing.Point(10, 0);
            this.Next2_productList.Name = "Next2_productList";
            this.Next2_productList.OtherProducts = null;
            this.Next2_productList.ProductLoaded = null;
            this.Next2_productList.Size = new System.Drawing.Size(514, 240);
            this.Next2_productList.TabIndex = 0;
            // 
            // Next1_countryChooser1
            // 
            this.Next1_countryChooser1.Controls.Add(this.Next1_productChooser1);
            this.Next1_countryChooser1.Name = "Next1_countryChooser1";
            this.Next1_countryChooser1.Size = new System.Drawing.Size(534, 240);
            this.Next1_countryChooser1.Text = "Select country";
            // 
            // Next1_productChooser1
            // 
            this.Next1_productChooser1.Appearance.BackColor = System.Drawing.Color.White;
            this.Next1_productChooser1.Appearance.Options.UseBackColor = true;
            this.Next1_productChooser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Next1_productChooser1.Location = new System.Drawing.Point(0, 0);
            this.Next1_productChooser1.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.Next1_productChooser1.LookAndFeel.UseDefaultLookAndFeel = false;
            this.Next1_productChooser1.Name = "Next1_productChooser1";
            this.Next1_productChooser1.Size = new System.Drawing.Size(534, 240);
            this.Next1_productChooser1.TabIndex = 0;
            // 
            // productsDownloadPage
            // 
            this.productsDownloadPage.Controls.Add(this.Next5_productsStatusList);
            this.productsDownloadPage.Name = "Next5_ProductsDownload";
            this.productsDownloadPage.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.productsDownloadPage.Size = new System.Drawing.Size(534, 240);
            this.productsDownloadPage.Text = "Files operations";
            // 
            // Next5_productsStatusList
            // 
            this.Next5_productsStatusList.Appearance.BackColor = System.Drawing.Color.White;
            this.Next5_productsStatusList.Appearance.Options.UseBackColor = true;
            this.Next5_productsStatusList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Next5_productsStatusList.HeaderText = "Files operations";
            this.Next5_productsStatusList.Location = new System.Drawing.Point(10, 0);
            this.Next5_productsStatusList.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.Next5_productsStatusList.LookAndFeel.UseDefaultLookAndFeel = false;
            this.Next5_productsStatusList.Name = "Next5_productsStatusList";
            this.Next5_productsStatusList.OperationText = "";
            this.Next5_productsStatusList.ProgressPercent = 0;
            this.Next5_productsStatusList.Size = new System.Drawing.Size(514, 240);
            this.Next5_productsStatusList.TabIndex = 0;
            // 
            // wizardPage2
            // 
            this.wizardPage2.Controls.Add(this.Next12_shortcuts);
            this.wizardPage2.Name = "CreateShortcutsPage";
            this.wizardPage2.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.wizardPage2.Size = new System.Drawing.Size(534, 240);
            this.wizardPage2.Text = "Select shortcuts";
            // 
            // Next12_shortcuts
            // 
            this.Next12_shortcuts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Next12_shortcuts.HeaderText = "Installed products";
            this.Next12_shortcuts.InstalledProducts = null;
            this.Next12_shortcuts.Location = new System.Drawing.Point(10, 0);
            this.Next12_shortcuts.Name = "Next12_shortcuts";
            this.Next12_shortcuts.Size = new System.Drawing.Size(514, 240);
            this.Next12_shortcuts.TabIndex = 0;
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
            this.runAfterPage.Controls.Add(this.Next4_progressMessage);
            this.runAfterPage.Name = "RunAfterPage";
            this.runAfterPage.Size = new System.Drawing.Size(534, 240);
            this.runAfterPage.Text = "Run after installation";
            // 
            // Next4_progressMessage
            // 
            this.Next4_progressMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Next4_progressMessage.InstalledProducts = null;
            this.Next4_progressMessage.Location = new System.Drawing.Point(0, 0);
            this.Next4_progressMessage.Name = "Next4_progressMessage";
            this.Next4_progressMessage.Size = new System.Drawing.Size(534, 240);
            this.Next4_progressMessage.TabIndex = 0;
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
            this.testInstalledSoftwarePage.Controls.Add(this.Next11_tester);
            this.testInstalledSoftwarePage.Name = "TestInstalledSoftware";
            this.testInstalledSoftwarePage.Size = new System.Drawing.Size(534, 240);
            this.testInstalledSoftwarePage.Text = "Test installed software";
            // 
            // Next11_tester
            // 
            this.Next11_tester.Appearance.BackColor = System.Drawing.Color.White;
            this.Next11_tester.Appearance.Options.UseBackColor = true;
            this.Next11_tester.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Next11_tester.HeaderText = "Test installed software";
            this.Next11_tester.IsReadOnly = true;
            this.Next11_tester.Location = new System.Drawing.Point(0, 0);
            this.Next11_tester.Name = "Next11_tester";
            this.Next11_tester.OperationText = "";
            this.Next11_tester.Progress = 50;
            this.Next11_tester.Size = new System.Drawing.Size(534, 240);
            this.Next11_tester.TabIndex = 0;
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
            this.uninstalDetailsControl.Name = "Next13_RunStandardUninstallersPage";
            this.uninstalDetailsControl.ReadOnly = false;
            this.uninstalDetailsControl.Size = new System.Drawing.Size(514, 240);
            this.uninstalDetailsControl.TabIndex = 19;
            // 
            // wizardPage1
            // 
            this.wizardPage1.Controls.Add(this.Next3_bottomHorzFlex);
            this.wizardPage1.Name = "Next3_BottomHorzFlex";
            this.wizardPage1.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            this.wizardPage1.Size = new System.Drawing.Size(534, 240);
            this.wizardPage1.Text = "Terms of service";
            // 
            // Next3_bottomHorzFlex
            // 
            this.Next3_bottomHorzFlex.Appearance.BackColor = System.Drawing.Color.White;
            this.Next3_bottomHorzFlex.Appearance.Options.UseBackColor = true;
            this.Next3_bottomHorzFlex.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Next3_bottomHorzFlex.Location = new System.Drawing.Point(10, 0);
            this.Next3_bottomHorzFlex.Name = "Next3_bottomHorzFlex";
            this.Next3_bottomHorzFlex.Size = new System.Drawing.Size(514, 240);
            this.Next3_bottomHorzFlex.TabIndex = 0;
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
            ((System.ComponentModel.ISupportInitialize)(this.Next0_panelControlLogo)).EndInit();
            this.Next0_panelControlLogo.ResumeLayout(false);
            this.Main_tableLayoutPanel.ResumeLayout(false);
            this.supportPage.ResumeLayout(false);
            this.selProductsWizardPage.ResumeLayout(false);
            this.Next1_countryChooser1.ResumeLayout(false);
            this.productsDownloadPage.ResumeLayout(false);
            this.wizardPage2.ResumeLayout(false);
            this.runAfterPage.ResumeLayout(false);
            this.selectSkinPage.ResumeLayout(false);
            this.testInstalledSoftwarePage.ResumeLayout(false);
            this.uninstallBuiltItemsPage.ResumeLayout(false);
            this.wizardPage1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
