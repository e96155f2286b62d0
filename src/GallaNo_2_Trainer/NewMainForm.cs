/*
 * Main trainer window: one full-size table cell fills the client area and holds the wizard, docked
 * to fill that cell.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Global.SpecialForms;

namespace GallaNo_2_Trainer {
    /// <summary>
    /// The trainer's main window: the wizard fills a double-buffered table. Closes the loading
    /// form once it is shown.
    /// </summary>
    public class NewMainForm : XtraForm {
        private DoubleBufferedTableLayoutPanel tableLayoutPanel;
        private MyWizardControl wizardControl;

        public NewMainForm() {
            InitializeComponent();
        }

        private void InitializeComponent() {
            tableLayoutPanel = new DoubleBufferedTableLayoutPanel();
            wizardControl = new MyWizardControl();
            tableLayoutPanel.SuspendLayout();
            SuspendLayout();
            //
            // wizardControl
            //
            wizardControl.Dock = DockStyle.Fill;
            wizardControl.Name = "wizardControl";
            //
            // tableLayoutPanel
            //
            tableLayoutPanel.ColumnCount = 1;
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel.RowCount = 1;
            tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel.Controls.Add(wizardControl, 0, 0);
            tableLayoutPanel.Dock = DockStyle.Fill;
            tableLayoutPanel.Name = "tableLayoutPanel";
            //
            // NewMainForm
            //
            ClientSize = new Size(800, 600);
            Controls.Add(tableLayoutPanel);
            Name = "NewMainForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = @"GallaNo 2 Trainer";
            Shown += OnShown;
            tableLayoutPanel.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// If the loading form was already closed, the LoadingForm getter builds a new one, which
        /// is then closed at once.
        /// </summary>
        private void OnShown(object sender, EventArgs e) {
            Splash.LoadingForm.Close();
        }
    }
}
