/*
 * A login panel with email and password editors, an enter button and a registration link that
 * starts hidden, arranged in nested table layouts. Clicking the button, or an Authorize command
 * from the installer service, calls the ClickAuthorize callback, and the host then reads Login and
 * Password. The installer service's static OnCommand event can also fill in the email and password
 * fields. Each handled command is marshalled onto the UI thread with Invoke, after which the
 * service's ExecutedCommand is reset to None. The subscription made in the constructor is removed
 * in Dispose.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using SupportLib.Services;
using InstInterface;
using DotNet4Replacement;

namespace SupportLib
{
    public class AuthorizationControl : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// Called by BtnEnter_Click; while it is null, a click does nothing.
        /// </summary>
        public DotNet4Replacement.Action ClickAuthorize;
        private string _locale;

        private IContainer components;
        private TableLayoutPanel tableLayoutPanelMain;
        private TableLayoutPanel tableLayoutPanelFields;
        private Label LabelPassword;
        private Label LabelEmail;
        private DevExpress.XtraEditors.SimpleButton BtnEnter;
        private DevExpress.XtraEditors.TextEdit FEmail;
        private DevExpress.XtraEditors.TextEdit FPassword;
        private LinkLabel LinkRegister;

        public string Login
        {
            get { return this.FEmail.Text.Trim().ToLower(); }
            set { this.FEmail.Text = value; }
        }

        public string Password
        {
            get { return this.FPassword.Text; }
            set { this.FPassword.Text = value; }
        }

        public bool ShowRegLink
        {
            get { return this.LinkRegister.Visible; }
            set { this.LinkRegister.Visible = value; }
        }

        public string Locale
        {
            // Inserted between two fixed pieces of the address opened by LinkRegister_LinkClicked;
            // a null value adds nothing there.
            get { return _locale; }
            set { _locale = value; }
        }

        /// <summary>
        /// Состояние поля Password в зависимости от загрузки страницы
        /// </summary>
        private bool is_hash = false;
        /// <summary>
        /// Any edit of the password editor sets this back to false through PasswordChanged.
        /// </summary>
        public bool IsHash
        {
            get { return is_hash; }
            set { is_hash = value; }
        }

        public AuthorizationControl()
        {
            InitializeComponent();
            // Hooked only after InitializeComponent, because FPassword does not exist before it.
            this.FPassword.EditValueChanged += new EventHandler(this.PasswordChanged);
            // A static event: the service keeps a reference to this control until Dispose
            // unsubscribes.
            InstallerService.OnCommand += new EventHandler<ServiceCommandArgs>(this.InstallerService_OnCommand);
        }

        #region Event Handlers
        private void InstallerService_OnCommand(object sender, ServiceCommandArgs e)
        {

            // Commands other than these three are ignored here.
            switch (e.Command)
            {
                case InstallerServiceCommand.InsertEmail:
                    try
                    {
                        // Without a window handle Invoke cannot marshal, so the command is skipped
                        // and ExecutedCommand keeps its value.
                        if (this.IsHandleCreated)
                        {
                            // Invoke blocks until the UI thread has applied the value; if it
                            // throws, the reset below is skipped and the error is logged.
                            this.Invoke((MethodInvoker)(() => Login = e.Argument));
                            InstallerService.Instance.ExecutedCommand = InstallerServiceCommand.None;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.WriteE(string.Format(Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(20800), ex));
                    }
                    break;

                #region InstallerServiceCommand.InsertPassword
                case InstallerServiceCommand.InsertPassword:
                    try
                    {
                        if (this.IsHandleCreated)
                        {
                            this.Invoke((MethodInvoker)(() => Password = e.Argument));
                            InstallerService.Instance.ExecutedCommand = InstallerServiceCommand.None;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.WriteE(string.Format(Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(20934), ex));
                    }
                    break;
                #endregion

                #region InstallerServiceCommand.Authorize
                case InstallerServiceCommand.Authorize:
                    try
                    {
                        if (this.IsHandleCreated)
                        {
                            // Reuses the button's click path, so ClickAuthorize runs on the UI
                            // thread.
                            this.Invoke((MethodInvoker)(() => this.BtnEnter_Click(sender, EventArgs.Empty)));
                            InstallerService.Instance.ExecutedCommand = InstallerServiceCommand.None;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.WriteE(string.Format(Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(21074), ex));
                    }
                    break;
                #endregion
            }
        }

        private void PasswordChanged(object sender, EventArgs e)
        {
            this.IsHash = false;
        }

        private void BtnEnter_Click(object sender, EventArgs e)
        {
            if (ClickAuthorize != null)
                ClickAuthorize();
        }
        #endregion

        private void LinkRegister_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The shell opens the address built from the two fixed pieces with Locale between
            // them.
            Process.Start(Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(21204) + Locale + Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(21268));
        }

        protected override void Dispose(bool disposing)
        {
            // Runs whether or not disposing is true; a newly built delegate still removes the
            // handler because delegates compare equal by method and target.
            InstallerService.OnCommand -= new EventHandler<ServiceCommandArgs>(this.InstallerService_OnCommand);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// The main table has three rows: the fields table takes the remaining height, and the
        /// button and link get 30 pixels each.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanelMain = new TableLayoutPanel();
            this.tableLayoutPanelFields = new TableLayoutPanel();
            this.FPassword = new DevExpress.XtraEditors.TextEdit();
            this.LabelPassword = new Label();
            this.LabelEmail = new Label();
            this.FEmail = new DevExpress.XtraEditors.TextEdit();
            this.BtnEnter = new DevExpress.XtraEditors.SimpleButton();
            this.LinkRegister = new LinkLabel();
            this.tableLayoutPanelMain.SuspendLayout();
            this.tableLayoutPanelFields.SuspendLayout();
            ((ISupportInitialize)(this.FPassword.Properties)).BeginInit();
            ((ISupportInitialize)(this.FEmail.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanelMain
            // 
            this.tableLayoutPanelMain.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.tableLayoutPanelMain.ColumnCount = 1;
            this.tableLayoutPanelMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelFields, 0, 0);
            this.tableLayoutPanelMain.Controls.Add(this.BtnEnter, 0, 1);
            this.tableLayoutPanelMain.Controls.Add(this.LinkRegister, 0, 2);
            this.tableLayoutPanelMain.Location = new Point(109, 46);
            this.tableLayoutPanelMain.Name = Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(2610);
            this.tableLayoutPanelMain.RowCount = 3;
            this.tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tableLayoutPanelMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            this.tableLayoutPanelMain.Size = new Size(203, 121);
            this.tableLayoutPanelMain.TabIndex = 4;
            // 
            // tableLayoutPanelFields
            // 
            this.tableLayoutPanelFields.BackColor = Color.Transparent;
            this.tableLayoutPanelFields.ColumnCount = 2;
            this.tableLayoutPanelFields.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanelFields.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanelFields.Controls.Add(this.FPassword, 1, 1);
            this.tableLayoutPanelFields.Controls.Add(this.LabelPassword, 0, 1);
            this.tableLayoutPanelFields.Controls.Add(this.LabelEmail, 0, 0);
            this.tableLayoutPanelFields.Controls.Add(this.FEmail, 1, 0);
            this.tableLayoutPanelFields.Dock = DockStyle.Fill;
            this.tableLayoutPanelFields.Location = new Point(3, 3);
            this.tableLayoutPanelFields.Name = Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(21308);
            this.tableLayoutPanelFields.RowCount = 2;
            this.tableLayoutPanelFields.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelFields.RowStyles.Add(new RowStyle());
            this.tableLayoutPanelFields.Size = new Size(197, 55);
            this.tableLayoutPanelFields.TabIndex = 4;
            // 
            // FPassword
            // 
            this.FPassword.Dock = DockStyle.Fill;
            this.FPassword.EditValue = "";
            this.FPassword.Location = new Point(89, 29);
            this.FPassword.Name = Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(21340);
            this.FPassword.Properties.Appearance.Font = new Font(Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(888), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.FPassword.Properties.Appearance.ForeColor = Color.FromArgb(50, 50, 50);
            this.FPassword.Properties.Appearance.Options.UseFont = true;
            this.FPassword.Properties.Appearance.Options.UseForeColor = true;
            this.FPassword.Properties.PasswordChar = '●';
            this.FPassword.Size = new Size(105, 20);
            this.FPassword.TabIndex = 3;
            // 
            // LabelPassword
            // 
            this.LabelPassword.AutoSize = true;
            this.LabelPassword.Dock = DockStyle.Top;
            this.LabelPassword.Font = new Font(Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(888), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.LabelPassword.ForeColor = Color.FromArgb(50, 50, 50);
            this.LabelPassword.Location = new Point(3, 32);
            this.LabelPassword.Margin = new Padding(3, 6, 3, 0);
            this.LabelPassword.Name = Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(21374);
            this.LabelPassword.Size = new Size(80, 13);
            this.LabelPassword.TabIndex = 1;
            this.LabelPassword.Text = Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(21390);
            this.LabelPassword.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // LabelEmail
            // 
            this.LabelEmail.AutoSize = true;
            this.LabelEmail.Dock = DockStyle.Top;
            this.LabelEmail.Font = new Font(Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(888), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.LabelEmail.ForeColor = Color.FromArgb(50, 50, 50);
            this.LabelEmail.Location = new Point(3, 6);
            this.LabelEmail.Margin = new Padding(3, 6, 3, 0);
            this.LabelEmail.Name = Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(19258);
            this.LabelEmail.Size = new Size(80, 13);
            this.LabelEmail.TabIndex = 0;
            this.LabelEmail.Text = Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(21406);
            this.LabelEmail.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // FEmail
            // 
            this.FEmail.Dock = DockStyle.Fill;
            this.FEmail.EditValue = "";
            this.FEmail.Location = new Point(89, 3);
            this.FEmail.Name = Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(21434);
            this.FEmail.Properties.Appearance.Font = new Font(Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(888), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.FEmail.Properties.Appearance.ForeColor = Color.FromArgb(50, 50, 50);
            this.FEmail.Properties.Appearance.Options.UseFont = true;
            this.FEmail.Properties.Appearance.Options.UseForeColor = true;
            this.FEmail.Size = new Size(105, 20);
            this.FEmail.TabIndex = 2;
            // 
            // BtnEnter
            // 
            this.BtnEnter.Anchor = AnchorStyles.Top;
            this.BtnEnter.Appearance.Font = new Font(Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(888), 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.BtnEnter.Appearance.Options.UseFont = true;
            this.BtnEnter.Location = new Point(44, 64);
            this.BtnEnter.Name = Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(21462);
            this.BtnEnter.Size = new Size(114, 24);
            this.BtnEnter.TabIndex = 5;
            this.BtnEnter.Text = Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(21500);
            this.BtnEnter.Click += new EventHandler(this.BtnEnter_Click);
            // 
            // LinkRegister
            // 
            this.LinkRegister.Anchor = AnchorStyles.Top;
            this.LinkRegister.AutoSize = true;
            this.LinkRegister.Location = new Point(29, 99);
            this.LinkRegister.Margin = new Padding(3, 8, 3, 0);
            this.LinkRegister.Name = Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(21526);
            this.LinkRegister.Size = new Size(144, 13);
            this.LinkRegister.TabIndex = 6;
            this.LinkRegister.TabStop = true;
            this.LinkRegister.Text = Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(21550);
            this.LinkRegister.Visible = false;
            this.LinkRegister.LinkClicked += new LinkLabelLinkClickedEventHandler(this.LinkRegister_LinkClicked);
            // 
            // AuthorizationControl
            // 
            this.Appearance.BackColor = Color.White;
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanelMain);
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.Name = Q5syj98qjGwvs2yANs.WUaftGTUlt46sJERFj.dCqW0GhO6j(21604);
            this.Size = new Size(453, 256);
            this.tableLayoutPanelMain.ResumeLayout(false);
            this.tableLayoutPanelMain.PerformLayout();
            this.tableLayoutPanelFields.ResumeLayout(false);
            this.tableLayoutPanelFields.PerformLayout();
            ((ISupportInitialize)(this.FPassword.Properties)).EndInit();
            ((ISupportInitialize)(this.FEmail.Properties)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
