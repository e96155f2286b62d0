using System.ComponentModel;
using System.Windows.Forms;

namespace InstHost
{
    partial class FinalReportControl
    {
        private IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
			this.components = new System.ComponentModel.Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(FinalReportControl));
			this.imageListBoxControl1 = new DevExpress.XtraEditors.ImageListBoxControl();
			this.imageCollection1 = new DevExpress.Utils.ImageCollection(this.components);
			this.lblNothingInstalled = new DevExpress.XtraEditors.LabelControl();
			((System.ComponentModel.ISupportInitialize)(this.imageListBoxControl1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).BeginInit();
			this.SuspendLayout();
			// 
			// imageListBoxControl1
			// 
			this.imageListBoxControl1.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.imageListBoxControl1.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
			this.imageListBoxControl1.Appearance.Options.UseFont = true;
			this.imageListBoxControl1.Appearance.Options.UseForeColor = true;
			this.imageListBoxControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.imageListBoxControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.imageListBoxControl1.ImageList = this.imageCollection1;
			this.imageListBoxControl1.ItemHeight = 24;
			this.imageListBoxControl1.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageListBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageListBoxItem("Execute Programme", 1),
            new DevExpress.XtraEditors.Controls.ImageListBoxItem("Install Programme", 0),
            new DevExpress.XtraEditors.Controls.ImageListBoxItem(null, 3),
            new DevExpress.XtraEditors.Controls.ImageListBoxItem(null, 2)});
			this.imageListBoxControl1.Location = new System.Drawing.Point(0, 0);
			this.imageListBoxControl1.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
			this.imageListBoxControl1.LookAndFeel.UseDefaultLookAndFeel = false;
			this.imageListBoxControl1.Margin = new System.Windows.Forms.Padding(0);
			this.imageListBoxControl1.Name = "imageListBoxControl1";
			this.imageListBoxControl1.SelectionMode = System.Windows.Forms.SelectionMode.None;
			this.imageListBoxControl1.Size = new System.Drawing.Size(398, 241);
			this.imageListBoxControl1.TabIndex = 3;
			// 
			// imageCollection1
			// 
			this.imageCollection1.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection1.ImageStream")));
			this.imageCollection1.Images.SetKeyName(0, "product_stop.png");
			this.imageCollection1.Images.SetKeyName(1, "product_accept.png");
			this.imageCollection1.Images.SetKeyName(2, "product_delete.png");
			this.imageCollection1.Images.SetKeyName(3, "product.png");
			// 
			// lblNothingInstalled
			// 
			this.lblNothingInstalled.Appearance.BackColor = System.Drawing.Color.White;
			this.lblNothingInstalled.Appearance.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lblNothingInstalled.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32)))));
			this.lblNothingInstalled.Location = new System.Drawing.Point(0, 0);
			this.lblNothingInstalled.Margin = new System.Windows.Forms.Padding(0);
			this.lblNothingInstalled.Name = "lblNothingInstalled";
			this.lblNothingInstalled.Size = new System.Drawing.Size(120, 16);
			this.lblNothingInstalled.TabIndex = 6;
			this.lblNothingInstalled.Text = "Nothing was installed.";
			// 
			// FinalReportControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lblNothingInstalled);
			this.Controls.Add(this.imageListBoxControl1);
			this.Name = "FinalReportControl";
			this.Size = new System.Drawing.Size(398, 241);
			((System.ComponentModel.ISupportInitialize)(this.imageListBoxControl1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

        }
        #endregion Component Designer generated code

		private DevExpress.XtraEditors.ImageListBoxControl imageListBoxControl1;
		private DevExpress.Utils.ImageCollection imageCollection1;
		private DevExpress.XtraEditors.LabelControl lblNothingInstalled;
    }
}
