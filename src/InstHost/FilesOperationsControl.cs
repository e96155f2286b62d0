/*
 * Progress page of the install wizard. Its properties read and write the header text, the
 * operation text and the bar position directly, with no checks of their own.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace InstHost
{
	/// <summary>
	/// The files-operations page: a header, the current operation and the progress of the
	/// product's actions.
	/// </summary>
	public class FilesOperationsControl : XtraUserControl
	{
		private LabelControl labelHeader;
		private LabelControl labelOperation;
		private ProgressBarControl progressBar;

		public FilesOperationsControl()
		{
			InitializeComponent();
		}

		public string HeaderText
		{
			get { return labelHeader.Text; }
			set { labelHeader.Text = value; }
		}

		public string OperationText
		{
			get { return labelOperation.Text; }
			set { labelOperation.Text = value; }
		}

		/// <summary>
		/// Passes straight to the bar's Position, so the bar's own limits apply.
		/// </summary>
		public int ProgressPercent
		{
			get { return progressBar.Position; }
			set { progressBar.Position = value; }
		}

		/// <summary>
		/// Controls are added bar first. With Top docking the last one added sits highest, so the
		/// order from the top is header, operation text, then the bar.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelHeader = new LabelControl();
			this.labelOperation = new LabelControl();
			this.progressBar = new ProgressBarControl();
			this.SuspendLayout();
			// 
			// labelHeader
			// 
			this.labelHeader.Appearance.Font = new Font("Tahoma", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
			this.labelHeader.Dock = DockStyle.Top;
			this.labelHeader.Name = "labelHeader";
			this.labelHeader.Padding = new Padding(0, 20, 0, 20);
			// 
			// labelOperation
			// 
			this.labelOperation.Appearance.ForeColor = Color.FromArgb(32, 32, 32);
			this.labelOperation.Dock = DockStyle.Top;
			this.labelOperation.Name = "labelOperation";
			// 
			// progressBar
			// 
			this.progressBar.Dock = DockStyle.Top;
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new Size(514, 24);
			// 
			// FilesOperationsControl
			// 
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.labelOperation);
			this.Controls.Add(this.labelHeader);
			this.Name = "FilesOperationsControl";
			this.Size = new Size(514, 240);
			this.ResumeLayout(false);
		}
	}
}
