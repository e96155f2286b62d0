namespace InstHost
{
    public class UninstalDetailsControl : DevExpress.XtraEditors.XtraUserControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private DevExpress.XtraEditors.CheckEdit checkProgramFiles;
        private DevExpress.XtraEditors.CheckEdit checkAppData;
        private DevExpress.XtraEditors.LabelControl labelStatistics;
        private DevExpress.XtraEditors.LabelControl labelDescription;

        public bool ProgramFiles { get => checkProgramFiles.Checked; set => checkProgramFiles.Checked = value; }
        public bool AppData { get => checkAppData.Checked; set => checkAppData.Checked = value; }
        /// <summary>
        /// Read-only keeps both choices as they are set.
        /// </summary>
        public bool ReadOnly { get => !tableLayoutPanel.Enabled; set => tableLayoutPanel.Enabled = !value; }
        public UninstalDetailsControl()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            labelDescription = new DevExpress.XtraEditors.LabelControl();
            checkProgramFiles = new DevExpress.XtraEditors.CheckEdit();
            checkAppData = new DevExpress.XtraEditors.CheckEdit();
            labelStatistics = new DevExpress.XtraEditors.LabelControl();
            tableLayoutPanel.SuspendLayout();
            checkProgramFiles.Properties.BeginInit();
            checkAppData.Properties.BeginInit();
            SuspendLayout();
            checkAppData.Properties.AllowFocused = false;
            checkAppData.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 9f, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, (byte)204);
            checkAppData.Properties.Appearance.Options.UseFont = true;
            checkAppData.Anchor = System.Windows.Forms.AnchorStyles.Left;
            checkAppData.Properties.AutoWidth = true;
            checkAppData.Properties.Caption = "Application data";
            checkAppData.Location = new System.Drawing.Point(1, 66);
            checkAppData.Margin = new System.Windows.Forms.Padding(1, 2, 1, 3);
            checkAppData.Name = "checkAppData";
            checkAppData.Size = new System.Drawing.Size(283, 19);
            checkAppData.TabIndex = 1;
            checkProgramFiles.Properties.AllowFocused = false;
            checkProgramFiles.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 9f, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, (byte)204);
            checkProgramFiles.Properties.Appearance.Options.UseFont = true;
            checkProgramFiles.Anchor = System.Windows.Forms.AnchorStyles.Left;
            checkProgramFiles.Properties.AutoWidth = true;
            checkProgramFiles.Properties.Caption = "Program files";
            checkProgramFiles.Location = new System.Drawing.Point(1, 2);
            checkProgramFiles.Margin = new System.Windows.Forms.Padding(1, 2, 1, 3);
            checkProgramFiles.Name = "checkProgramFiles";
            checkProgramFiles.Size = new System.Drawing.Size(292, 19);
            checkProgramFiles.TabIndex = 0;
            labelStatistics.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            labelStatistics.Dock = System.Windows.Forms.DockStyle.Fill;
            labelStatistics.Location = new System.Drawing.Point(23, 27);
            labelStatistics.Margin = new System.Windows.Forms.Padding(23, 3, 3, 3);
            labelStatistics.Name = "labelStatistics";
            labelStatistics.Size = new System.Drawing.Size(398, 34);
            labelStatistics.TabIndex = 2;
            labelStatistics.Text = "Statistics:\r\nEntries: \r\nFiles: \r\nFolders: \r\nShared: \r\nLast installed:";
            labelStatistics.Appearance.ForeColor = System.Drawing.Color.Gray;
            labelStatistics.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            labelStatistics.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            labelDescription.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            labelDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            labelDescription.Location = new System.Drawing.Point(23, 91);
            labelDescription.Margin = new System.Windows.Forms.Padding(23, 3, 3, 3);
            labelDescription.Name = "labelDescription";
            labelDescription.Size = new System.Drawing.Size(398, 34);
            labelDescription.TabIndex = 3;
            labelDescription.Text =
                "Revert all changes that have been done by KMPlayer, for example return default the file extension association. This is especially useful, if you move the installation to another location. You should uninstall from the old location which breaks connections to programs and adapts shortcuts.";
            labelDescription.Appearance.ForeColor = System.Drawing.Color.Gray;
            labelDescription.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
            labelDescription.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            tableLayoutPanel.ColumnCount = 1;
            tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
            tableLayoutPanel.Controls.Add(labelDescription, 0, 3);
            tableLayoutPanel.Controls.Add(checkProgramFiles, 0, 0);
            tableLayoutPanel.Controls.Add(checkAppData, 0, 2);
            tableLayoutPanel.Controls.Add(labelStatistics, 0, 1);
            tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            tableLayoutPanel.Name = "tableLayoutPanel";
            tableLayoutPanel.RowCount = 5;
            tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24f));
            tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40f));
            tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24f));
            tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40f));
            tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100f));
            tableLayoutPanel.Size = new System.Drawing.Size(424, 182);
            tableLayoutPanel.TabIndex = 0;
            Appearance.BackColor = System.Drawing.Color.White;
            Appearance.Options.UseBackColor = true;
            AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel);
            Name = "UninstalDetailsControl";
            Size = new System.Drawing.Size(424, 182);
            tableLayoutPanel.ResumeLayout(false);
            tableLayoutPanel.PerformLayout();
            checkProgramFiles.Properties.EndInit();
            checkAppData.Properties.EndInit();
            ResumeLayout(false);
        }
    }
}
