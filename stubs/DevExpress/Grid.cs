// Stands in for DevExpress WinForms XtraGrid: a WinForms control that draws the data source rows by columns and raises the cell events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid
{
	/// <summary>
	/// Hosts the main view, which draws the rows; a scroll bar appears when they do not fit.
	/// </summary>
	public partial class GridControl : Control, ISupportInitialize
	{
		private readonly VScrollBar scrollBar = new VScrollBar { Dock = DockStyle.Right, Visible = false };
		private object dataSource;
		private BaseView mainView;

		public GridControl()
		{
			RepositoryItems = new List<RepositoryItem>();
			ViewCollection = new List<BaseView>();
			SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
			BackColor = SystemColors.Window;
			scrollBar.ValueChanged += delegate { Invalidate(); };
			Controls.Add(scrollBar);
		}

		public List<RepositoryItem> RepositoryItems { get; private set; }

		public List<BaseView> ViewCollection { get; private set; }

		public BaseView MainView
		{
			get { return mainView; }
			set
			{
				mainView = value;
				GridView view = value as GridView;
				if (view != null)
					view.GridControl = this;
			}
		}

		public object DataSource
		{
			get { return dataSource; }
			set
			{
				dataSource = value;
				RefreshDataSource();
			}
		}

		public void RefreshDataSource()
		{
			scrollBar.Value = 0;
			Invalidate();
		}

		internal IList GetRows()
		{
			IListSource source = dataSource as IListSource;
			IList list = source != null ? source.GetList() : dataSource as IList;
			if (list == null && dataSource is IEnumerable)
				list = new ArrayList(new List<object>(CastObjects((IEnumerable)dataSource)));
			return list ?? new object[0];
		}

		private static IEnumerable<object> CastObjects(IEnumerable items)
		{
			foreach (object item in items)
				yield return item;
		}

		internal int ScrollOffset
		{
			get { return scrollBar.Visible ? scrollBar.Value : 0; }
		}

		internal int ContentWidth
		{
			get { return ClientSize.Width - (scrollBar.Visible ? scrollBar.Width : 0); }
		}

		internal void SetContentHeight(int height)
		{
			bool needed = height > ClientSize.Height;
			if (needed)
			{
				scrollBar.Maximum = height;
				scrollBar.LargeChange = Math.Max(1, ClientSize.Height);
				scrollBar.SmallChange = 20;
			}
			if (scrollBar.Visible != needed)
				scrollBar.Visible = needed;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			GridView view = mainView as GridView;
			if (view != null)
				view.Draw(e.Graphics);
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			GridView view = mainView as GridView;
			if (view != null)
				view.OnMouseClick(e);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			if (scrollBar.Visible)
				scrollBar.Value = Math.Max(0, Math.Min(scrollBar.Maximum - scrollBar.LargeChange + 1, scrollBar.Value - e.Delta / 4));
		}

		void ISupportInitialize.BeginInit()
		{
		}

		void ISupportInitialize.EndInit()
		{
		}
	}
}

namespace DevExpress.XtraGrid.Columns
{
	public partial class OptionsColumn
	{
		public OptionsColumn()
		{
			AllowEdit = AllowFocus = AllowIncrementalSearch = AllowMove = AllowShowHide = AllowSize = ShowCaption = ShowInCustomizationForm = ShowInExpressionEditor = true;
		}

		public bool AllowEdit { get; set; }
		public bool AllowFocus { get; set; }
		public DefaultBoolean AllowGroup { get; set; }
		public bool AllowIncrementalSearch { get; set; }
		public DefaultBoolean AllowMerge { get; set; }
		public bool AllowMove { get; set; }
		public bool AllowShowHide { get; set; }
		public bool AllowSize { get; set; }
		public DefaultBoolean AllowSort { get; set; }
		public bool ReadOnly { get; set; }
		public bool ShowCaption { get; set; }
		public bool ShowInCustomizationForm { get; set; }
		public bool ShowInExpressionEditor { get; set; }
	}

	public partial class GridColumn
	{
		public GridColumn()
		{
			AppearanceCell = new AppearanceObject();
			OptionsColumn = new OptionsColumn();
			Width = 75;
			VisibleIndex = -1;
		}

		public string Name { get; set; }

		public string Caption { get; set; }

		public string FieldName { get; set; }

		public AppearanceObject AppearanceCell { get; private set; }

		public OptionsColumn OptionsColumn { get; private set; }

		public RepositoryItem ColumnEdit { get; set; }

		public UnboundColumnType UnboundType { get; set; }

		public int Width { get; set; }

		public int MinWidth { get; set; }

		public int MaxWidth { get; set; }

		public bool Visible { get; set; }

		/// <summary>
		/// Visible and VisibleIndex are independent in this stub, and only Visible decides whether
		/// a column is drawn. In DevExpress the two are linked: making a column visible gives it a
		/// VisibleIndex, and setting VisibleIndex to -1 hides it.
		/// </summary>
		public int VisibleIndex { get; set; }
	}

	public partial class GridColumnCollection : Collection<GridColumn>
	{
		public void AddRange(GridColumn[] columns)
		{
			foreach (GridColumn column in columns)
				Add(column);
		}

		public GridColumn this[string fieldName]
		{
			get
			{
				foreach (GridColumn column in this)
				{
					if (column.FieldName == fieldName)
						return column;
				}
				return null;
			}
		}
	}
}

namespace DevExpress.XtraGrid.Views.Base
{
	public enum ShowButtonModeEnum { Default, ShowAlways, ShowForFocusedRow, ShowForFocusedCell, ShowOnlyInEditor }

	public abstract partial class BaseView : Component, ISupportInitialize
	{
		public string Name { get; set; }

		void ISupportInitialize.BeginInit()
		{
		}

		void ISupportInitialize.EndInit()
		{
		}
	}

	public partial class BaseViewInfo
	{
	}

	public partial class RowCellCustomDrawEventArgs : EventArgs
	{
		public RowCellCustomDrawEventArgs(Graphics graphics, Rectangle bounds, GridColumn column, int rowHandle, object cellValue)
		{
			Graphics = graphics;
			Bounds = bounds;
			Column = column;
			RowHandle = rowHandle;
			CellValue = cellValue;
		}

		public Graphics Graphics { get; private set; }

		public Rectangle Bounds { get; private set; }

		public GridColumn Column { get; private set; }

		public int RowHandle { get; private set; }

		public object CellValue { get; private set; }

		public bool Handled { get; set; }
	}

	public delegate void RowCellCustomDrawEventHandler(object sender, RowCellCustomDrawEventArgs e);
}

namespace DevExpress.XtraGrid.Views.Grid
{
	public enum DrawFocusRectStyle { None, CellFocus, RowFocus, RowFullFocus }

	public partial class GridOptionsSelection
	{
		public bool EnableAppearanceFocusedCell { get; set; }
		public bool EnableAppearanceFocusedRow { get; set; }
	}

	public partial class GridOptionsView
	{
		public GridOptionsView()
		{
			// ShowGroupPanel starts false here, while DevExpress starts it true. Whatever these
			// flags say, the stub never draws a row indicator, group panel, preview lines or
			// detail buttons. Only the header, horizontal-line and vertical-line flags have any
			// effect.
			ShowColumnHeaders = ShowHorzLines = ShowVertLines = ShowIndicator = true;
		}

		public bool AllowHtmlDrawHeaders { get; set; }
		public bool RowAutoHeight { get; set; }
		public bool ShowColumnHeaders { get; set; }
		public bool ShowDetailButtons { get; set; }
		public bool ShowGroupExpandCollapseButtons { get; set; }
		public bool ShowGroupPanel { get; set; }
		public bool ShowHorzLines { get; set; }
		public bool ShowIndicator { get; set; }
		public bool ShowPreviewLines { get; set; }
		public bool ShowVertLines { get; set; }
	}

	public partial class RowCellClickEventArgs : MouseEventArgs
	{
		public RowCellClickEventArgs(MouseEventArgs e, int rowHandle, GridColumn column, object cellValue)
			: base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
		{
			RowHandle = rowHandle;
			Column = column;
			CellValue = cellValue;
		}

		public int RowHandle { get; private set; }

		public GridColumn Column { get; private set; }

		public object CellValue { get; private set; }
	}

	public delegate void RowCellClickEventHandler(object sender, RowCellClickEventArgs e);

	public partial class CustomRowCellEditEventArgs : EventArgs
	{
		public CustomRowCellEditEventArgs(int rowHandle, GridColumn column, RepositoryItem repositoryItem)
		{
			RowHandle = rowHandle;
			Column = column;
			RepositoryItem = repositoryItem;
		}

		public int RowHandle { get; private set; }

		public GridColumn Column { get; private set; }

		public RepositoryItem RepositoryItem { get; set; }
	}

	public delegate void CustomRowCellEditEventHandler(object sender, CustomRowCellEditEventArgs e);

	/// <summary>
	/// Rows in data source order (row handle = data index = visible index), columns by VisibleIndex; columns without
	/// MaxWidth share the width left over. Each cell is drawn by CustomDrawCell or else by the editor CustomRowCellEdit picks.
	/// </summary>
	public partial class GridView : BaseView
	{
		private const int HeaderHeight = 20;
		private const int MinRowHeight = 20;
		private readonly GridViewInfo viewInfo = new GridViewInfo();
		private readonly List<GridColumn> visibleColumns = new List<GridColumn>();
		private readonly List<int> columnWidths = new List<int>();

		public GridView()
		{
			Columns = new GridColumnCollection();
			OptionsSelection = new GridOptionsSelection();
			OptionsView = new GridOptionsView();
		}

		public GridColumnCollection Columns { get; private set; }

		public GridControl GridControl { get; set; }

		public ImageCollection Images { get; set; }

		public BorderStyles BorderStyle { get; set; }

		public DrawFocusRectStyle FocusRectStyle { get; set; }

		public ShowButtonModeEnum ShowButtonMode { get; set; }

		public GridOptionsSelection OptionsSelection { get; private set; }

		public GridOptionsView OptionsView { get; private set; }

		public event RowCellClickEventHandler RowCellClick;

		public event RowCellCustomDrawEventHandler CustomDrawCell;

		public event CustomRowCellEditEventHandler CustomRowCellEdit;

		private IList Rows
		{
			get { return GridControl != null ? GridControl.GetRows() : new object[0]; }
		}

		public object GetRowCellValue(int rowHandle, GridColumn column)
		{
			IList rows = Rows;
			if (column == null || rowHandle < 0 || rowHandle >= rows.Count)
				return null;
			object row = rows[rowHandle];
			PropertyDescriptor property = row == null ? null : TypeDescriptor.GetProperties(row)[column.FieldName];
			return property != null ? property.GetValue(row) : null;
		}

		public int GetDataSourceRowIndex(int rowHandle)
		{
			return rowHandle >= 0 && rowHandle < Rows.Count ? rowHandle : -1;
		}

		/// <summary>
		/// This gives back the data source index unchanged, because this view never sorts, filters
		/// or groups. In DevExpress, row handles follow those operations, and group rows get
		/// negative handles, so a handle and a data index can differ.
		/// </summary>
		public int GetRowHandle(int dataSourceIndex)
		{
			return dataSourceIndex;
		}

		/// <summary>
		/// This returns the handle unchanged. DevExpress maps a handle to its position among the
		/// shown rows, which changes with sorting, grouping and collapsed groups.
		/// </summary>
		public int GetVisibleIndex(int rowHandle)
		{
			return rowHandle;
		}

		public BaseViewInfo GetViewInfo()
		{
			return viewInfo;
		}

		private RepositoryItem GetCellEdit(int rowHandle, GridColumn column)
		{
			CustomRowCellEditEventArgs e = new CustomRowCellEditEventArgs(rowHandle, column, column.ColumnEdit);
			if (CustomRowCellEdit != null)
				CustomRowCellEdit(this, e);
			return e.RepositoryItem;
		}

		private void UpdateLayout()
		{
			visibleColumns.Clear();
			foreach (GridColumn column in Columns)
			{
				if (column.Visible)
					visibleColumns.Add(column);
			}
			visibleColumns.Sort((a, b) => a.VisibleIndex.CompareTo(b.VisibleIndex));
			columnWidths.Clear();
			int free = GridControl.ContentWidth;
			int stretching = 0;
			foreach (GridColumn column in visibleColumns)
			{
				int width = Math.Max(column.MinWidth, column.MaxWidth > 0 ? Math.Min(column.Width, column.MaxWidth) : column.Width);
				columnWidths.Add(width);
				free -= width;
				if (column.MaxWidth <= 0)
					stretching++;
			}
			for (int i = 0; i < visibleColumns.Count && stretching > 0; i++)
			{
				if (visibleColumns[i].MaxWidth <= 0)
					columnWidths[i] = Math.Max(visibleColumns[i].MinWidth, columnWidths[i] + free / stretching);
			}
			IList rows = Rows;
			int top = (OptionsView.ShowColumnHeaders ? HeaderHeight : 0) - GridControl.ScrollOffset;
			viewInfo.RowsInfo.Clear();
			for (int row = 0; row < rows.Count; row++)
			{
				int height = MinRowHeight;
				if (OptionsView.RowAutoHeight)
				{
					for (int i = 0; i < visibleColumns.Count; i++)
					{
						object value = GetRowCellValue(row, visibleColumns[i]);
						if (value is string && !(GetCellEdit(row, visibleColumns[i]) is RepositoryItemImageComboBox))
							height = Math.Max(height, TextRenderer.MeasureText((string)value, GridControl.Font, new Size(Math.Max(1, columnWidths[i] - 4), int.MaxValue), TextFormatFlags.WordBreak).Height + 6);
					}
				}
				viewInfo.RowsInfo.Add(new GridRowInfo(row, new Rectangle(0, top, GridControl.ContentWidth, height)));
				top += height;
			}
			GridControl.SetContentHeight(top + GridControl.ScrollOffset);
		}

		internal void Draw(Graphics graphics)
		{
			UpdateLayout();
			int x = 0;
			if (OptionsView.ShowColumnHeaders)
			{
				for (int i = 0; i < visibleColumns.Count; i++)
				{
					Rectangle header = new Rectangle(x, 0, columnWidths[i], HeaderHeight);
					ControlPaint.DrawButton(graphics, header, ButtonState.Flat);
					TextRenderer.DrawText(graphics, visibleColumns[i].Caption ?? visibleColumns[i].FieldName, GridControl.Font, header, GridControl.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
					x += columnWidths[i];
				}
			}
			foreach (GridRowInfo rowInfo in viewInfo.RowsInfo)
			{
				if (rowInfo.Bounds.Bottom < 0 || rowInfo.Bounds.Top > GridControl.ClientSize.Height)
					continue;
				x = 0;
				for (int i = 0; i < visibleColumns.Count; i++)
				{
					Rectangle bounds = new Rectangle(x, rowInfo.Bounds.Y, columnWidths[i], rowInfo.Bounds.Height);
					object value = GetRowCellValue(rowInfo.RowHandle, visibleColumns[i]);
					RowCellCustomDrawEventArgs e = new RowCellCustomDrawEventArgs(graphics, bounds, visibleColumns[i], rowInfo.RowHandle, value);
					if (CustomDrawCell != null)
						CustomDrawCell(this, e);
					if (!e.Handled)
						DrawCell(graphics, bounds, visibleColumns[i], GetCellEdit(rowInfo.RowHandle, visibleColumns[i]), value);
					if (OptionsView.ShowVertLines)
						graphics.DrawLine(SystemPens.ControlLight, bounds.Right - 1, bounds.Top, bounds.Right - 1, bounds.Bottom - 1);
					x += columnWidths[i];
				}
				if (OptionsView.ShowHorzLines)
					graphics.DrawLine(SystemPens.ControlLight, 0, rowInfo.Bounds.Bottom - 1, x, rowInfo.Bounds.Bottom - 1);
			}
		}

		private void DrawCell(Graphics graphics, Rectangle bounds, GridColumn column, RepositoryItem edit, object value)
		{
			RepositoryItemImageComboBox imageCombo = edit as RepositoryItemImageComboBox;
			if (imageCombo != null)
			{
				ImageComboBoxItem item = imageCombo.Items.Find(i => Equals(i.Value, value));
				ImageCollection images = imageCombo.SmallImages ?? Images;
				if (item != null && images != null && item.ImageIndex >= 0 && item.ImageIndex < images.Images.Count)
				{
					Image image = images.Images[item.ImageIndex];
					int y = column.AppearanceCell.TextOptions.VAlignment == VertAlignment.Top ? bounds.Y + 2 : bounds.Y + (bounds.Height - image.Height) / 2;
					graphics.DrawImage(image, new Rectangle(bounds.X + (bounds.Width - image.Width) / 2, y, image.Width, image.Height));
				}
				return;
			}
			if (value == null)
				return;
			bool link = edit is RepositoryItemHyperLinkEdit;
			Rectangle text = new Rectangle(bounds.X + 2, bounds.Y + 2, Math.Max(0, bounds.Width - 4), Math.Max(0, bounds.Height - 4));
			using (Font font = new Font(GridControl.Font, link ? FontStyle.Underline : FontStyle.Regular))
			{
				TextRenderer.DrawText(graphics, value.ToString(), font, text, link ? Color.Blue : GridControl.ForeColor,
					TextFormatFlags.Left | (OptionsView.RowAutoHeight ? TextFormatFlags.WordBreak : TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis));
			}
		}

		/// <summary>
		/// A click here only raises RowCellClick. Unlike DevExpress, it does not focus a row or
		/// cell and never opens an in-place editor, whatever OptionsColumn.AllowEdit or
		/// ShowButtonMode say.
		/// </summary>
		internal void OnMouseClick(MouseEventArgs e)
		{
			foreach (GridRowInfo rowInfo in viewInfo.RowsInfo)
			{
				if (!rowInfo.Bounds.Contains(e.Location))
					continue;
				int x = 0;
				for (int i = 0; i < visibleColumns.Count; i++)
				{
					if (e.X >= x && e.X < x + columnWidths[i])
					{
						if (RowCellClick != null)
							RowCellClick(this, new RowCellClickEventArgs(e, rowInfo.RowHandle, visibleColumns[i], GetRowCellValue(rowInfo.RowHandle, visibleColumns[i])));
						return;
					}
					x += columnWidths[i];
				}
			}
		}
	}
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
	public partial class GridRowInfo
	{
		internal GridRowInfo(int rowHandle, Rectangle bounds)
		{
			RowHandle = rowHandle;
			Bounds = bounds;
		}

		public int RowHandle { get; private set; }

		public Rectangle Bounds { get; private set; }
	}

	/// <summary>
	/// Row bounds as last laid out, indexed by visible index.
	/// </summary>
	public partial class GridViewInfo : BaseViewInfo
	{
		public GridViewInfo()
		{
			RowsInfo = new List<GridRowInfo>();
		}

		public List<GridRowInfo> RowsInfo { get; private set; }
	}
}
