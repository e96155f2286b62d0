using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using InstInterface;
using SupportLib.Services;

namespace InstHost
{
	/// <summary>
	/// The choose-path page: the folder to install into, typed or picked with Browse.
	/// </summary>
	public class ChoosePathControl : XtraUserControl
	{
		private LabelControl labelHeader;
		private TextEdit textPath;
		private SimpleButton buttonBrowse;

		public ChoosePathControl()
		{
			InitializeComponent();
			ChosenPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
			InstallerService.OnCommand += new EventHandler<ServiceCommandArgs>(OnInstallerCommand);
		}

		/// <summary>
		/// The installer service's InsertPath types its argument in as the folder to install into.
		/// </summary>
		private void OnInstallerCommand(object sender, ServiceCommandArgs e)
		{
			if (e.Command != InstallerServiceCommand.InsertPath || !IsHandleCreated)
				return;
			try
			{
				Invoke((MethodInvoker)(() => ChosenPath = e.Argument));
				InstallerService.Instance.ExecutedCommand = InstallerServiceCommand.None;
			}
			catch (Exception ex)
			{
				Logger.WriteE(ex.ToString());
			}
		}

		protected override void Dispose(bool disposing)
		{
			InstallerService.OnCommand -= new EventHandler<ServiceCommandArgs>(OnInstallerCommand);
			base.Dispose(disposing);
		}

		public string ChosenPath
		{
			get { return (string)textPath.EditValue ?? ""; }
			set { textPath.EditValue = value; }
		}

		/// <summary>
		/// The mounted volume holding the path: the drive whose root is the longest start of the
		/// full path, so it is found for "C:\..." and "/home/..." alike (DriveInfo itself takes only
		/// a root). Null when no drive holds it.
		/// </summary>
		public static DriveInfo VolumeOf(string path)
		{
			char separator = Path.DirectorySeparatorChar;
			string fullPath = Path.GetFullPath(path).TrimEnd(separator) + separator;
			DriveInfo volume = null;
			int rootLength = 0;
			foreach (DriveInfo drive in DriveInfo.GetDrives())
			{
				string root = drive.Name.TrimEnd(separator) + separator;
				if (fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase) && root.Length > rootLength)
				{
					volume = drive;
					rootLength = root.Length;
				}
			}
			return volume;
		}

		private void buttonBrowse_Click(object sender, EventArgs e)
		{
			using (FolderBrowserDialog dialog = new FolderBrowserDialog())
			{
				dialog.SelectedPath = ChosenPath;
				if (dialog.ShowDialog(this) == DialogResult.OK)
					ChosenPath = dialog.SelectedPath;
			}
		}

		private void InitializeComponent()
		{
			this.labelHeader = new LabelControl();
			this.textPath = new TextEdit();
			this.buttonBrowse = new SimpleButton();
			this.SuspendLayout();
			// 
			// labelHeader
			// 
			this.labelHeader.Appearance.Font = new Font("Tahoma", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
			this.labelHeader.Location = new Point(20, 30);
			this.labelHeader.Name = "labelHeader";
			this.labelHeader.Text = "Папка установки:";
			// 
			// textPath
			// 
			this.textPath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.textPath.Location = new Point(20, 55);
			this.textPath.Name = "textPath";
			this.textPath.Size = new Size(400, 20);
			// 
			// buttonBrowse
			// 
			this.buttonBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.buttonBrowse.Location = new Point(430, 53);
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.Size = new Size(84, 24);
			this.buttonBrowse.Text = "Обзор...";
			this.buttonBrowse.Click += new EventHandler(this.buttonBrowse_Click);
			// 
			// ChoosePathControl
			// 
			this.Controls.Add(this.buttonBrowse);
			this.Controls.Add(this.textPath);
			this.Controls.Add(this.labelHeader);
			this.Name = "ChoosePathControl";
			this.Size = new Size(534, 240);
			this.ResumeLayout(false);
		}
	}
}
