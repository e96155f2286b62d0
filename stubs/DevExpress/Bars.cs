// Stands in for DevExpress WinForms XtraBars and Ribbon: bar items with their shortcuts, and the ribbon's view-info hooks.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraBars.Ribbon.ViewInfo;

namespace DevExpress.XtraBars
{
	/// <summary>
	/// A key combination; IsExist is false for the empty one.
	/// </summary>
	public partial class BarShortcut
	{
		public BarShortcut() : this(Keys.None)
		{
		}

		public BarShortcut(Keys key)
		{
			Key = key;
		}

		public Keys Key { get; private set; }

		public bool IsExist
		{
			get { return Key != Keys.None; }
		}

		/// <summary>
		/// "Ctrl+Shift+Alt+K" style: the modifiers present, then the key's name.
		/// </summary>
		public override string ToString()
		{
			if (!IsExist)
				return string.Empty;
			return ((Key & Keys.Control) != 0 ? "Ctrl+" : "") + ((Key & Keys.Shift) != 0 ? "Shift+" : "") + ((Key & Keys.Alt) != 0 ? "Alt+" : "") + (Key & Keys.KeyCode);
		}
	}

	public partial class BarItem : Component
	{
		public BarItem()
		{
			Caption = string.Empty;
			Description = string.Empty;
			Enabled = true;
			ItemShortcut = new BarShortcut();
		}

		public string Caption { get; set; }

		public string Description { get; set; }

		public bool Enabled { get; set; }

		public BarShortcut ItemShortcut { get; set; }
	}

	public partial class BarItems : Collection<BarItem>
	{
	}

	public partial class BarManager : Component
	{
		public BarManager()
		{
			Items = new BarItems();
		}

		public BarItems Items { get; private set; }
	}
}

namespace DevExpress.XtraBars.Ribbon
{
	/// <summary>
	/// Holds bar items; its view info comes from CreateViewInfo, which a derived ribbon may replace.
	/// </summary>
	public partial class RibbonControl : Control
	{
		private RibbonViewInfo viewInfo;

		public RibbonControl()
		{
			Items = new BarItems();
			Dock = DockStyle.Top;
		}

		public BarItems Items { get; private set; }

		public RibbonViewInfo ViewInfo
		{
			get { return viewInfo ?? (viewInfo = CreateViewInfo()); }
		}

		protected virtual RibbonViewInfo CreateViewInfo()
		{
			return new RibbonViewInfo(this);
		}
	}
}

namespace DevExpress.XtraBars.Ribbon.ViewInfo
{
	public partial class RibbonViewInfo
	{
		private RibbonPageHeaderViewInfo header;

		public RibbonViewInfo(RibbonControl ribbon)
		{
			Ribbon = ribbon;
		}

		public RibbonControl Ribbon { get; private set; }

		public RibbonPageHeaderViewInfo Header
		{
			get { return header ?? (header = CreateHeaderInfo()); }
		}

		protected virtual RibbonPageHeaderViewInfo CreateHeaderInfo()
		{
			return new RibbonPageHeaderViewInfo(this);
		}
	}

	public partial class RibbonPageHeaderViewInfo
	{
		public RibbonPageHeaderViewInfo(RibbonViewInfo viewInfo)
		{
			ViewInfo = viewInfo;
		}

		public RibbonViewInfo ViewInfo { get; private set; }
	}
}

namespace DevExpress.XtraBars.Ribbon.Drawing
{
	/// <summary>
	/// Named by a using only; no member is called.
	/// </summary>
	public partial class RibbonPainter
	{
	}
}
