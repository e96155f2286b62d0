using System;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.Utils;

namespace InstHost
{
    partial class TermsOfServicesControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.labelControlLink = new DevExpress.XtraEditors.LabelControl();
            this.checkEditIsAgree = new DevExpress.XtraEditors.CheckEdit();
            this.labelControlWebsite = new DevExpress.XtraEditors.LabelControl();
            this.memoEditSitesTermsOfUsage = new DevExpress.XtraEditors.TextEdit();
            this.tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditIsAgree.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditSitesTermsOfUsage.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.labelControlLink, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.checkEditIsAgree, 0, 3);
            this.tableLayoutPanel.Controls.Add(this.labelControlWebsite, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.memoEditSitesTermsOfUsage, 0, 2);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 4;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 90F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(463, 252);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // labelControlLink
            // 
            this.labelControlLink.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.labelControlLink.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.labelControlLink.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(31)))), ((int)(((byte)(71)))), ((int)(((byte)(163)))));
            this.labelControlLink.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelControlLink.Location = new System.Drawing.Point(154, 73);
            this.labelControlLink.Name = "labelControlLink";
            this.labelControlLink.Size = new System.Drawing.Size(154, 14);
            this.labelControlLink.TabIndex = 0;
            this.labelControlLink.Text = "https://www.terms.example/";
            this.labelControlLink.Click += new System.EventHandler(this.linkLabelTermsOfSites_Click);
            // 
            // checkEditIsAgree
            // 
            this.checkEditIsAgree.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.checkEditIsAgree.Location = new System.Drawing.Point(196, 151);
            this.checkEditIsAgree.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this.checkEditIsAgree.Name = "checkEditIsAgree";
            this.checkEditIsAgree.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.checkEditIsAgree.Properties.Appearance.Options.UseFont = true;
            this.checkEditIsAgree.Properties.AutoWidth = true;
            this.checkEditIsAgree.Properties.Caption = "Agreed";
            this.checkEditIsAgree.Size = new System.Drawing.Size(71, 19);
            this.checkEditIsAgree.TabIndex = 1;
            // 
            // labelControlWebsite
            // 
            this.labelControlWebsite.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.labelControlWebsite.Location = new System.Drawing.Point(46, 98);
            this.labelControlWebsite.Margin = new System.Windows.Forms.Padding(3, 8, 3, 8);
            this.labelControlWebsite.Name = "labelControlWebsite";
            this.labelControlWebsite.Size = new System.Drawing.Size(371, 13);
            this.labelControlWebsite.TabIndex = 2;
            this.labelControlWebsite.Text = "Please view the terms and conditions and/or privacy policy of this software:";
            this.labelControlWebsite.Visible = false;
            // 
            // memoEditSitesTermsOfUsage
            // 
            this.memoEditSitesTermsOfUsage.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.memoEditSitesTermsOfUsage.EditValue = "https://www.terms.example/";
            this.memoEditSitesTermsOfUsage.Location = new System.Drawing.Point(131, 122);
            this.memoEditSitesTermsOfUsage.Name = "memoEditSitesTermsOfUsage";
            this.memoEditSitesTermsOfUsage.Properties.Appearance.BackColor = System.Drawing.Color.White;
            this.memoEditSitesTermsOfUsage.Properties.Appearance.Options.UseBackColor = true;
            this.memoEditSitesTermsOfUsage.Properties.Appearance.Options.UseTextOptions = true;
            this.memoEditSitesTermsOfUsage.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.memoEditSitesTermsOfUsage.Properties.ReadOnly = true;
            this.memoEditSitesTermsOfUsage.Size = new System.Drawing.Size(200, 20);
            this.memoEditSitesTermsOfUsage.TabIndex = 3;
            this.memoEditSitesTermsOfUsage.Visible = false;
            // 
            // TermsOfServicesControl
            // 
            this.Appearance.BackColor = System.Drawing.Color.White;
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "TermsOfServicesControl";
            this.Size = new System.Drawing.Size(463, 252);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditIsAgree.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.memoEditSitesTermsOfUsage.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private TableLayoutPanel tableLayoutPanel;
        private DevExpress.XtraEditors.LabelControl labelControlLink;
        private DevExpress.XtraEditors.CheckEdit checkEditIsAgree;
        private DevExpress.XtraEditors.LabelControl labelControlWebsite;
        private DevExpress.XtraEditors.TextEdit memoEditSitesTermsOfUsage;
    }
}
