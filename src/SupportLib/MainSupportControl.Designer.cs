namespace SupportLib
{
	partial class MainSupportControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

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


		private DevExpress.Utils.ImageCollection imageCollection1;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainSupportControl));
			this.imageCollection1 = new DevExpress.Utils.ImageCollection();
			this.label1 = new System.Windows.Forms.Label();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.panelControls = new DevExpress.XtraEditors.PanelControl();
			this.labelHeader = new DevExpress.XtraEditors.LabelControl();
			this.labelOperation = new DevExpress.XtraEditors.LabelControl();
			this.pbWavesLogo = new DevExpress.XtraEditors.PictureEdit();
			((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).BeginInit();
			this.tableLayoutPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.panelControls)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbWavesLogo.Properties)).BeginInit();
			this.SuspendLayout();
			//
			// imageCollection1
			//
			this.imageCollection1.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection1.ImageStream")));
			this.imageCollection1.Images.SetKeyName(0, "AddressBarHS.png");
			this.imageCollection1.Images.SetKeyName(1, "Image.ico");
			//
			// label1
			//
			this.label1.AutoSize = true;
			this.label1.Dock = System.Windows.Forms.DockStyle.Top;
			this.label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.label1.ForeColor = System.Drawing.Color.FromArgb(50, 50, 50);
			this.label1.Location = new System.Drawing.Point(3, 6);
			this.label1.Margin = new System.Windows.Forms.Padding(3, 6, 3, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(212, 13);
			this.label1.TabIndex = 3;
			this.label1.Text = "label1";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			//
			// tableLayoutPanel1
			//
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this.panelControls, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.labelHeader, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.labelOperation, 0, 1);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 3;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(405, 268);
			this.tableLayoutPanel1.TabIndex = 0;
			this.tableLayoutPanel1.Visible = false;
			//
			// panelControls
			//
			this.panelControls.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.panelControls.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelControls.Location = new System.Drawing.Point(0, 38);
			this.panelControls.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
			this.panelControls.LookAndFeel.UseDefaultLookAndFeel = false;
			this.panelControls.Margin = new System.Windows.Forms.Padding(0);
			this.panelControls.Name = "panelControls";
			this.panelControls.Size = new System.Drawing.Size(405, 230);
			this.panelControls.TabIndex = 1;
			//
			// labelHeader
			//
			this.labelHeader.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.labelHeader.Appearance.ForeColor = System.Drawing.Color.Maroon;
			this.labelHeader.Location = new System.Drawing.Point(3, 3);
			this.labelHeader.Name = "labelHeader";
			this.labelHeader.Size = new System.Drawing.Size(57, 13);
			this.labelHeader.TabIndex = 0;
			this.labelHeader.Text = "labelHeader";
			//
			// labelOperation
			//
			this.labelOperation.Appearance.ForeColor = System.Drawing.Color.DimGray;
			this.labelOperation.Location = new System.Drawing.Point(3, 22);
			this.labelOperation.Name = "labelOperation";
			this.labelOperation.Size = new System.Drawing.Size(63, 13);
			this.labelOperation.TabIndex = 2;
			this.labelOperation.Text = "Operation";
			//
			// pbWavesLogo
			//
			this.pbWavesLogo.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.pbWavesLogo.EditValue = global::SupportLib.Properties.Resources.logo;
			this.pbWavesLogo.Location = new System.Drawing.Point(99, 44);
			this.pbWavesLogo.Name = "pbWavesLogo";
			this.pbWavesLogo.Properties.AllowFocused = false;
			this.pbWavesLogo.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.pbWavesLogo.Properties.ShowMenu = false;
			this.pbWavesLogo.Size = new System.Drawing.Size(206, 100);
			this.pbWavesLogo.TabIndex = 5;
			//
			// MainSupportControl
			//
			this.Appearance.BackColor = System.Drawing.Color.White;
			this.Appearance.Options.UseBackColor = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.pbWavesLogo);
			this.Controls.Add(this.tableLayoutPanel1);
			this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
			this.LookAndFeel.UseDefaultLookAndFeel = false;
			this.Name = "MainSupportControl";
			this.Size = new System.Drawing.Size(405, 268);
			((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).EndInit();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.panelControls)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbWavesLogo.Properties)).EndInit();
			this.ResumeLayout(false);
		}


        #endregion

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private DevExpress.XtraEditors.LabelControl labelHeader;
		private DevExpress.XtraEditors.PanelControl panelControls;
		private DevExpress.XtraEditors.LabelControl labelOperation;
		private DevExpress.XtraEditors.PictureEdit pbWavesLogo;

	}
}
