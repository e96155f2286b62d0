/*
 * ShowShortcuts fills the checked list from InstalledProduct. CreateSelectedShortcuts hands the
 * ticked items to ProductShortcut.CreateShortcuts together with that product's instruction
 * processor. InstalledProduct must be set before either call.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using InstInterface;

namespace InstHost
{
	/// <summary>
	/// The shortcuts page: the installed product's shortcuts, all ticked at first; the ticked ones
	/// are created when the wizard leaves the page.
	/// </summary>
	public class ShortcutsControl : XtraUserControl
	{
		private LabelControl labelHeader;
		private CheckedListBoxControl listShortcuts;

		public ShortcutsControl()
		{
			InitializeComponent();
		}

		public IProductInstallInstruction InstalledProduct { get; set; }

		public List<IProductInstallInstruction> InstalledProducts { get; set; }

		public string HeaderText
		{
			get { return labelHeader.Text; }
			set { labelHeader.Text = value; }
		}

		/// <summary>
		/// Sets the header the host shows for the product.
		/// </summary>
		public void HostSettings(string header)
		{
			HeaderText = header;
		}

		public void ShowShortcuts()
		{
			// Clearing first keeps repeated calls, such as RefreshShortcuts, from duplicating
			// entries. It also re-ticks any item the user had unticked.
			listShortcuts.Items.Clear();
			foreach (ProductShortcut shortcut in InstalledProduct.ProductShortcuts)
				listShortcuts.Items.Add(shortcut, shortcut.Name, CheckState.Checked, true);
		}

		public void RefreshShortcuts()
		{
			ShowShortcuts();
		}

		public void CreateSelectedShortcuts()
		{
			List<ProductShortcut> selected = new List<ProductShortcut>();
			// Each item's Value is the ProductShortcut object stored by ShowShortcuts, so the cast
			// returns the same object.
			foreach (DevExpress.XtraEditors.Controls.CheckedListBoxItem item in listShortcuts.CheckedItems)
				selected.Add((ProductShortcut)item.Value);
			ProductShortcut.CreateShortcuts(InstalledProduct, InstalledProduct.InstructionProcessor, selected);
		}

		private void InitializeComponent()
		{
			this.labelHeader = new LabelControl();
			this.listShortcuts = new CheckedListBoxControl();
			this.SuspendLayout();
			// 
			// labelHeader
			// 
			this.labelHeader.Appearance.Font = new Font("Tahoma", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
			this.labelHeader.Dock = DockStyle.Top;
			this.labelHeader.Name = "labelHeader";
			this.labelHeader.Padding = new Padding(0, 10, 0, 10);
			// 
			// listShortcuts
			// 
			this.listShortcuts.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.listShortcuts.CheckOnClick = true;
			this.listShortcuts.Dock = DockStyle.Fill;
			this.listShortcuts.ItemHeight = 24;
			this.listShortcuts.Name = "listShortcuts";
			// 
			// ShortcutsControl
			// 
			this.Controls.Add(this.listShortcuts);
			this.Controls.Add(this.labelHeader);
			this.Name = "ShortcutsControl";
			this.Size = new Size(514, 240);
			this.ResumeLayout(false);
		}
	}
}
