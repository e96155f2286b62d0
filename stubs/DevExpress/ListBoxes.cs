// Stands in for DevExpress WinForms list boxes (ListBoxControl, CheckedListBoxControl, ImageListBoxControl), owner-drawn WinForms ListBoxes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors
{
	public partial class ListBoxDrawItemEventArgs : EventArgs
	{
		public ListBoxDrawItemEventArgs(GraphicsCache cache, AppearanceObject appearance, Rectangle bounds, object item, int index, DrawItemState state)
		{
			Cache = cache;
			Appearance = appearance;
			Bounds = bounds;
			Item = item;
			Index = index;
			State = state;
		}

		public GraphicsCache Cache { get; private set; }

		public Graphics Graphics
		{
			get { return Cache.Graphics; }
		}

		public AppearanceObject Appearance { get; private set; }

		public Rectangle Bounds { get; private set; }

		public object Item { get; private set; }

		public int Index { get; private set; }

		public DrawItemState State { get; private set; }

		public bool Handled { get; set; }
	}

	public delegate void ListBoxDrawItemEventHandler(object sender, ListBoxDrawItemEventArgs e);

	public enum HotTrackSelectMode { SelectItemOnHotTrack, SelectItemOnHotTrackEx, SelectItemOnClick }

	/// <summary>
	/// An owner-drawn ListBox: every item is drawn through DrawItem, which a handler may take over by setting Handled.
	/// </summary>
	public partial class ListBoxControl : ListBox, ISupportInitialize
	{
		private object dataSource;
		private BorderStyles borderStyle = BorderStyles.Default;

		/// <summary>
		/// This stub is an owner-drawn WinForms ListBox. The DevExpress ListBoxControl does not
		/// derive from ListBox, so ListBox members reachable through the stub are not part of the
		/// real control.
		/// </summary>
		public ListBoxControl()
		{
			Appearance = new AppearanceObject(this);
			LookAndFeel = new UserLookAndFeel();
			DrawMode = DrawMode.OwnerDrawFixed;
			IntegralHeight = false;
			BackColor = SystemColors.Window;
		}

		public AppearanceObject Appearance { get; private set; }

		public UserLookAndFeel LookAndFeel { get; private set; }

		public new event ListBoxDrawItemEventHandler DrawItem;

		internal ObjectCollection InnerItems
		{
			get { return base.Items; }
		}

		public new BorderStyles BorderStyle
		{
			get { return borderStyle; }
			set
			{
				borderStyle = value;
				base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.Fixed3D;
			}
		}

		/// <summary>
		/// A list whose elements become the items; Refresh reads it again, and the first item is selected when none is.
		/// </summary>
		public new object DataSource
		{
			get { return dataSource; }
			set
			{
				dataSource = value;
				base.Items.Clear();
				LoadDataSource();
			}
		}

		public override void Refresh()
		{
			LoadDataSource();
			base.Refresh();
		}

		private void LoadDataSource()
		{
			IEnumerable list = dataSource as IEnumerable;
			if (list == null)
				return;
			object selected = SelectedItem;
			BeginUpdate();
			base.Items.Clear();
			foreach (object item in list)
				base.Items.Add(item);
			EndUpdate();
			if (selected != null && base.Items.Contains(selected))
				SelectedItem = selected;
			else if (base.Items.Count > 0 && SelectionMode != SelectionMode.None)
				SelectedIndex = 0;
		}

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			if (e.Index < 0 || e.Index >= base.Items.Count)
				return;
			bool selected = (e.State & DrawItemState.Selected) != 0;
			AppearanceObject appearance = new AppearanceObject();
			appearance.Font = Appearance.Font;
			appearance.ForeColor = Appearance.ForeColor;
			appearance.BackColor = selected ? SkinColor.Selection : BackColor;
			using (GraphicsCache cache = new GraphicsCache(e.Graphics))
			{
				e.Graphics.FillRectangle(cache.GetSolidBrush(BackColor), e.Bounds);
				ListBoxDrawItemEventArgs args = new ListBoxDrawItemEventArgs(cache, appearance, e.Bounds, base.Items[e.Index], e.Index, e.State);
				if (DrawItem != null)
					DrawItem(this, args);
				if (!args.Handled)
					DrawItemCore(args);
			}
		}

		/// <summary>
		/// Default drawing: the background and the item's text.
		/// </summary>
		protected virtual void DrawItemCore(ListBoxDrawItemEventArgs e)
		{
			e.Graphics.FillRectangle(e.Appearance.GetBackBrush(e.Cache), e.Bounds);
			DrawItemText(e, e.Bounds);
		}

		protected void DrawItemText(ListBoxDrawItemEventArgs e, Rectangle bounds)
		{
			TextRenderer.DrawText(e.Graphics, GetItemText(e.Item), e.Appearance.Font, bounds, e.Appearance.ForeColor,
				TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
		}

		void ISupportInitialize.BeginInit()
		{
		}

		void ISupportInitialize.EndInit()
		{
		}
	}

	public partial class ImageListBoxControl : ListBoxControl
	{
		public ImageCollection ImageList { get; set; }

		protected override void DrawItemCore(ListBoxDrawItemEventArgs e)
		{
			e.Graphics.FillRectangle(e.Appearance.GetBackBrush(e.Cache), e.Bounds);
			Rectangle text = e.Bounds;
			ImageListBoxItem item = e.Item as ImageListBoxItem;
			if (item != null && ImageList != null && item.ImageIndex >= 0 && item.ImageIndex < ImageList.Images.Count)
			{
				Image image = ImageList.Images[item.ImageIndex];
				e.Graphics.DrawImage(image, new Rectangle(e.Bounds.X + 2, e.Bounds.Y + (e.Bounds.Height - image.Height) / 2, image.Width, image.Height));
				text = new Rectangle(e.Bounds.X + image.Width + 6, e.Bounds.Y, Math.Max(0, e.Bounds.Width - image.Width - 6), e.Bounds.Height);
			}
			DrawItemText(e, text);
		}
	}

	/// <summary>
	/// A list box whose items carry a check box; a click on the box, or anywhere with CheckOnClick, toggles it.
	/// </summary>
	public partial class BaseCheckedListBoxControl : ListBoxControl
	{
		private const int CheckSize = 13;

		public BaseCheckedListBoxControl()
		{
			Items = new CheckedListBoxItemCollection(this);
		}

		public new CheckedListBoxItemCollection Items { get; private set; }

		public bool CheckOnClick { get; set; }

		public bool HotTrackItems { get; set; }

		public HotTrackSelectMode HotTrackSelectMode { get; set; }

		public List<CheckedListBoxItem> CheckedItems
		{
			get
			{
				List<CheckedListBoxItem> list = new List<CheckedListBoxItem>();
				foreach (CheckedListBoxItem item in Items)
				{
					if (item.CheckState == CheckState.Checked)
						list.Add(item);
				}
				return list;
			}
		}

		protected override void DrawItemCore(ListBoxDrawItemEventArgs e)
		{
			e.Graphics.FillRectangle(e.Appearance.GetBackBrush(e.Cache), e.Bounds);
			CheckedListBoxItem item = e.Item as CheckedListBoxItem;
			ButtonState state = ButtonState.Normal;
			if (item != null && item.CheckState != CheckState.Unchecked)
				state |= ButtonState.Checked;
			if (item != null && !item.Enabled)
				state |= ButtonState.Inactive;
			ControlPaint.DrawCheckBox(e.Graphics, e.Bounds.X + 2, e.Bounds.Y + (e.Bounds.Height - CheckSize) / 2, CheckSize, CheckSize, state);
			DrawItemText(e, new Rectangle(e.Bounds.X + CheckSize + 6, e.Bounds.Y, Math.Max(0, e.Bounds.Width - CheckSize - 6), e.Bounds.Height));
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			int index = IndexFromPoint(e.Location);
			if (index < 0 || index >= Items.Count)
				return;
			CheckedListBoxItem item = Items[index];
			if (item.Enabled && (CheckOnClick || e.X < GetItemRectangle(index).X + CheckSize + 4))
				item.CheckState = item.CheckState == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked;
		}
	}

	public partial class CheckedListBoxControl : BaseCheckedListBoxControl
	{
	}

	public partial class CheckedListBoxItemCollection : IEnumerable
	{
		private readonly BaseCheckedListBoxControl owner;

		internal CheckedListBoxItemCollection(BaseCheckedListBoxControl owner)
		{
			this.owner = owner;
		}

		public int Count
		{
			get { return owner.InnerItems.Count; }
		}

		public CheckedListBoxItem this[int index]
		{
			get { return (CheckedListBoxItem)owner.InnerItems[index]; }
		}

		public int Add(object value, string description, CheckState checkState, bool enabled)
		{
			CheckedListBoxItem item = new CheckedListBoxItem(value, description, checkState, enabled);
			item.Owner = owner;
			return owner.InnerItems.Add(item);
		}

		public void Clear()
		{
			owner.InnerItems.Clear();
		}

		public IEnumerator GetEnumerator()
		{
			return owner.InnerItems.GetEnumerator();
		}
	}
}

namespace DevExpress.XtraEditors.Controls
{
	public partial class ListBoxItem
	{
		public ListBoxItem(object value)
		{
			Value = value;
		}

		public object Value { get; set; }

		public override string ToString()
		{
			return Value == null ? string.Empty : Value.ToString();
		}
	}

	public partial class ImageListBoxItem : ListBoxItem
	{
		public ImageListBoxItem(object value, int imageIndex) : base(value)
		{
			ImageIndex = imageIndex;
		}

		public int ImageIndex { get; set; }
	}

	public partial class CheckedListBoxItem : ListBoxItem
	{
		private CheckState checkState;

		public CheckedListBoxItem(object value, string description, CheckState checkState, bool enabled) : base(value)
		{
			Description = description;
			this.checkState = checkState;
			Enabled = enabled;
		}

		internal Control Owner { get; set; }

		public string Description { get; set; }

		public bool Enabled { get; set; }

		public CheckState CheckState
		{
			get { return checkState; }
			set
			{
				// Setting the state here only repaints the owning list. DevExpress also raises the
				// checked list box's ItemChecking and ItemCheck events when an item's check state
				// changes.
				checkState = value;
				if (Owner != null)
					Owner.Invalidate();
			}
		}

		public override string ToString()
		{
			return Description ?? base.ToString();
		}
	}
}
