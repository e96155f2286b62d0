// Stands in for DevExpress WinForms XtraEditors: forms, labels, panels, buttons, editors and their Properties, on System.Windows.Forms.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
	public partial class XtraForm : Form
	{
		public XtraForm()
		{
			Appearance = new AppearanceObject(this);
			LookAndFeel = new UserLookAndFeel();
		}

		public AppearanceObject Appearance { get; private set; }

		public UserLookAndFeel LookAndFeel { get; private set; }
	}

	public partial class XtraUserControl : UserControl
	{
		public XtraUserControl()
		{
			Appearance = new AppearanceObject(this);
			LookAndFeel = new UserLookAndFeel();
		}

		public AppearanceObject Appearance { get; private set; }

		public UserLookAndFeel LookAndFeel { get; private set; }
	}

	public partial class XtraScrollableControl : ScrollableControl
	{
		public XtraScrollableControl()
		{
			Appearance = new AppearanceObject(this);
			AutoScroll = true;
		}

		public AppearanceObject Appearance { get; private set; }
	}

	public static partial class XtraMessageBox
	{
		/// <summary>
		/// This stub shows the standard Windows message box, unlike DevExpress, whose
		/// XtraMessageBox draws its own skinned dialog; the text, buttons, icon and default button
		/// pass through unchanged.
		/// </summary>
		public static DialogResult Show(string text, string caption)
		{
			return MessageBox.Show(text, caption);
		}

		public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return MessageBox.Show(text, caption, buttons, icon);
		}

		public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
		{
			return MessageBox.Show(text, caption, buttons, icon, defaultButton);
		}
	}

	public enum LabelAutoSizeMode { Default, None, Horizontal, Vertical }

	public partial class LabelControl : Label
	{
		private LabelAutoSizeMode autoSizeMode = LabelAutoSizeMode.Default;

		public LabelControl()
		{
			Appearance = new AppearanceObject(this);
			AutoSize = true;
		}

		public AppearanceObject Appearance { get; private set; }

		/// <summary>
		/// Default and Horizontal size the label to its text; Vertical keeps the width and fits the height to the wrapped text.
		/// </summary>
		public LabelAutoSizeMode AutoSizeMode
		{
			get { return autoSizeMode; }
			set
			{
				autoSizeMode = value;
				AutoSize = value == LabelAutoSizeMode.Default || value == LabelAutoSizeMode.Horizontal;
				FitHeight();
			}
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			FitHeight();
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			FitHeight();
		}

		private void FitHeight()
		{
			if (autoSizeMode != LabelAutoSizeMode.Vertical || Dock != DockStyle.None || Width <= 0)
				return;
			int height = TextRenderer.MeasureText(Text, Font, new Size(Width - Padding.Horizontal, int.MaxValue), TextFormatFlags.WordBreak).Height + Padding.Vertical;
			if (Height != height)
				Height = height;
		}
	}

	public partial class PanelControl : Panel, ISupportInitialize
	{
		private BorderStyles borderStyle = BorderStyles.Default;
		private Image contentImage;
		private ContentAlignment contentImageAlignment = ContentAlignment.MiddleCenter;

		public PanelControl()
		{
			Appearance = new AppearanceObject(this);
			LookAndFeel = new UserLookAndFeel();
			base.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
		}

		public AppearanceObject Appearance { get; private set; }

		public UserLookAndFeel LookAndFeel { get; private set; }

		public new BorderStyles BorderStyle
		{
			get { return borderStyle; }
			set
			{
				borderStyle = value;
				// Every style except NoBorder gives the same single-line border in this stub,
				// whereas DevExpress draws each BorderStyles value in its own way.
				base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
			}
		}

		public Image ContentImage
		{
			get { return contentImage; }
			set { contentImage = value; Invalidate(); }
		}

		public ContentAlignment ContentImageAlignment
		{
			get { return contentImageAlignment; }
			set { contentImageAlignment = value; Invalidate(); }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (contentImage != null)
				e.Graphics.DrawImage(contentImage, new Rectangle(AlignRect(ClientRectangle, contentImage.Size, contentImageAlignment), contentImage.Size));
		}

		internal static Point AlignRect(Rectangle bounds, Size size, ContentAlignment alignment)
		{
			int value = (int)alignment;
			int column = (value & 0x111) != 0 ? 0 : (value & 0x222) != 0 ? 1 : 2;
			int row = value < 0x10 ? 0 : value < 0x100 ? 1 : 2;
			return new Point(bounds.X + (bounds.Width - size.Width) * column / 2, bounds.Y + (bounds.Height - size.Height) * row / 2);
		}

		void ISupportInitialize.BeginInit()
		{
		}

		void ISupportInitialize.EndInit()
		{
		}
	}

	public partial class SimpleButton : Button
	{
		public SimpleButton()
		{
			Appearance = new AppearanceObject(this);
		}

		public AppearanceObject Appearance { get; private set; }
	}

	/// <summary>
	/// An editor: a WinForms control inside, with the value in EditValue.
	/// </summary>
	public abstract partial class BaseEdit : Control
	{
		private object editValue;
		private bool updating;

		protected BaseEdit(Control editor)
		{
			Editor = editor;
			editor.Dock = DockStyle.Fill;
			Controls.Add(editor);
			editor.LostFocus += delegate(object sender, EventArgs e) { OnLostFocus(e); };
		}

		internal Control Editor { get; private set; }

		protected override Size DefaultSize
		{
			get { return new Size(100, 20); }
		}

		public event EventHandler EditValueChanged;

		public virtual object EditValue
		{
			get { return editValue; }
			set
			{
				if (Equals(editValue, value))
					return;
				editValue = value;
				if (!updating)
				{
					updating = true;
					try
					{
						ShowEditValue();
					}
					finally
					{
						updating = false;
					}
				}
				if (EditValueChanged != null)
					EditValueChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Puts EditValue into the inner control.
		/// </summary>
		protected abstract void ShowEditValue();

		/// <summary>
		/// Takes a value the user entered in the inner control.
		/// </summary>
		protected void SetEditValueFromEditor(object value)
		{
			if (updating)
				return;
			updating = true;
			try
			{
				EditValue = value;
			}
			finally
			{
				updating = false;
			}
		}

		public override Size GetPreferredSize(Size proposedSize)
		{
			return Editor.GetPreferredSize(proposedSize);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			Editor.Focus();
		}
	}

	public partial class TextEdit : BaseEdit
	{
		public TextEdit() : base(new TextBox())
		{
			Properties = new RepositoryItemTextEdit(Editor);
			Editor.TextChanged += delegate(object sender, EventArgs e)
			{
				SetEditValueFromEditor(Editor.Text);
				OnTextChanged(e);
			};
		}

		public RepositoryItemTextEdit Properties { get; private set; }

		public override string Text
		{
			get { return Editor != null ? Editor.Text : base.Text; }
			set
			{
				if (Editor != null)
					Editor.Text = value;
				else
					base.Text = value;
			}
		}

		protected override void ShowEditValue()
		{
			Editor.Text = EditValue == null ? string.Empty : EditValue.ToString();
		}
	}

	public partial class SpinEdit : BaseEdit
	{
		/// <summary>
		/// Here the spin box is bounded by the int range, while a DevExpress SpinEdit with its
		/// default MinValue and MaxValue of 0 has no limit.
		/// </summary>
		public SpinEdit() : base(new NumericUpDown { Minimum = int.MinValue, Maximum = int.MaxValue })
		{
			EditValue = 0m;
			SpinBox.ValueChanged += delegate { SetEditValueFromEditor(SpinBox.Value); };
		}

		private NumericUpDown SpinBox
		{
			get { return (NumericUpDown)Editor; }
		}

		public decimal Value
		{
			get { return SpinBox.Value; }
			set { SpinBox.Value = value; }
		}

		protected override void ShowEditValue()
		{
			SpinBox.Value = EditValue == null ? 0m : Convert.ToDecimal(EditValue);
		}
	}

	public partial class CheckEdit : BaseEdit
	{
		public CheckEdit() : base(new CheckBox())
		{
			Properties = new RepositoryItemCheckEdit(Editor);
			EditValue = false;
			CheckBox.TextChanged += delegate { FitWidth(); };
			CheckBox.FontChanged += delegate { FitWidth(); };
			CheckBox.CheckedChanged += delegate(object sender, EventArgs e)
			{
				SetEditValueFromEditor(CheckBox.Checked);
				if (CheckedChanged != null)
					CheckedChanged(this, e);
			};
		}

		private CheckBox CheckBox
		{
			get { return (CheckBox)Editor; }
		}

		public RepositoryItemCheckEdit Properties { get; private set; }

		public event EventHandler CheckedChanged;

		public bool Checked
		{
			get { return CheckBox.Checked; }
			set { CheckBox.Checked = value; }
		}

		public override string Text
		{
			get { return Properties != null ? Properties.Caption : base.Text; }
			set
			{
				if (Properties != null)
					Properties.Caption = value;
				else
					base.Text = value;
			}
		}

		protected override void ShowEditValue()
		{
			CheckBox.Checked = EditValue != null && Convert.ToBoolean(EditValue);
		}

		protected override void OnAutoSizeChanged(EventArgs e)
		{
			base.OnAutoSizeChanged(e);
			FitWidth();
		}

		private void FitWidth()
		{
			if (AutoSize)
				Size = GetPreferredSize(Size.Empty);
		}

		/// <summary>
		/// The check glyph and the caption on one line.
		/// </summary>
		public override Size GetPreferredSize(Size proposedSize)
		{
			Size text = TextRenderer.MeasureText(CheckBox.Text, CheckBox.Font);
			// The width is the caption plus a fixed 32 pixels and the height is at least 20,
			// whereas DevExpress measures the skin's check glyph; a 60x13 caption gives 92x21.
			return new Size(text.Width + 32, Math.Max(20, text.Height + 8));
		}
	}

	public partial class PictureEdit : BaseEdit
	{
		public PictureEdit() : base(new PictureBox { SizeMode = PictureBoxSizeMode.CenterImage })
		{
			Properties = new RepositoryItemPictureEdit(Editor);
		}

		public RepositoryItemPictureEdit Properties { get; private set; }

		protected override void ShowEditValue()
		{
			((PictureBox)Editor).Image = EditValue as Image;
		}
	}

	public partial class ProgressBarControl : BaseEdit
	{
		public ProgressBarControl() : base(new ProgressBar())
		{
			Properties = new RepositoryItemProgressBar(Editor);
			EditValue = 0;
		}

		public RepositoryItemProgressBar Properties { get; private set; }

		public int Position
		{
			get { return Convert.ToInt32(EditValue); }
			set { EditValue = value; }
		}

		protected override void ShowEditValue()
		{
			ProgressBar bar = (ProgressBar)Editor;
			bar.Value = Math.Max(bar.Minimum, Math.Min(bar.Maximum, EditValue == null ? 0 : Convert.ToInt32(EditValue)));
		}
	}
}

namespace DevExpress.XtraEditors.Repository
{
	/// <summary>
	/// The Properties of an editor; set on an editor's Properties, the values reach its inner control.
	/// </summary>
	public partial class RepositoryItem : Component, ISupportInitialize
	{
		private bool allowFocused = true;

		public RepositoryItem() : this(null)
		{
		}

		protected RepositoryItem(Control editor)
		{
			Editor = editor;
			Appearance = new AppearanceObject(editor);
			LookAndFeel = new UserLookAndFeel();
			AutoHeight = true;
		}

		internal Control Editor { get; private set; }

		public string Name { get; set; }

		public AppearanceObject Appearance { get; private set; }

		public UserLookAndFeel LookAndFeel { get; private set; }

		/// <summary>
		/// Stored only: the editor keeps whatever height it is given, while DevExpress fits an
		/// editor's height to its font when this is true.
		/// </summary>
		public bool AutoHeight { get; set; }

		/// <summary>
		/// Stored only: a null EditValue shows empty text here, while DevExpress shows NullText in
		/// its place.
		/// </summary>
		public string NullText { get; set; }

		public bool AllowFocused
		{
			get { return allowFocused; }
			set
			{
				allowFocused = value;
				if (Editor != null)
					Editor.TabStop = value;
			}
		}

		/// <summary>
		/// Only text editors pass this on to their inner control; on a CheckEdit the box still
		/// toggles here, which DevExpress prevents when ReadOnly is true.
		/// </summary>
		public virtual bool ReadOnly { get; set; }

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}

	public partial class RepositoryItemTextEdit : RepositoryItem
	{
		public RepositoryItemTextEdit() : base(null)
		{
		}

		internal RepositoryItemTextEdit(Control editor) : base(editor)
		{
		}

		private TextBox TextBox
		{
			get { return Editor as TextBox; }
		}

		/// <summary>
		/// Stored only: the text box stays editable for every style, while DevExpress hides or
		/// disables it for the non-standard styles.
		/// </summary>
		public TextEditStyles TextEditStyle { get; set; }

		public override bool ReadOnly
		{
			get { return TextBox != null ? TextBox.ReadOnly : base.ReadOnly; }
			set
			{
				base.ReadOnly = value;
				if (TextBox != null)
					TextBox.ReadOnly = value;
			}
		}

		public char PasswordChar
		{
			get { return TextBox != null ? TextBox.PasswordChar : '\0'; }
			set
			{
				if (TextBox != null)
					TextBox.PasswordChar = value;
			}
		}
	}

	public partial class RepositoryItemMemoEdit : RepositoryItemTextEdit
	{
	}

	public partial class RepositoryItemHyperLinkEdit : RepositoryItemTextEdit
	{
		public bool SingleClick { get; set; }
	}

	public partial class RepositoryItemImageComboBox : RepositoryItemTextEdit
	{
		public RepositoryItemImageComboBox()
		{
			Buttons = new List<EditorButton>();
			Items = new List<ImageComboBoxItem>();
		}

		public List<EditorButton> Buttons { get; private set; }

		public List<ImageComboBoxItem> Items { get; private set; }

		public ImageCollection SmallImages { get; set; }
	}

	public partial class RepositoryItemCheckEdit : RepositoryItem
	{
		internal RepositoryItemCheckEdit(Control editor) : base(editor)
		{
		}

		public string Caption
		{
			get { return Editor.Text; }
			set { Editor.Text = value; }
		}

		/// <summary>
		/// When set, the editor takes the width of its caption.
		/// </summary>
		public bool AutoWidth
		{
			get { return Editor.Parent != null && Editor.Parent.AutoSize; }
			set
			{
				if (Editor.Parent != null)
					Editor.Parent.AutoSize = value;
			}
		}
	}

	public partial class RepositoryItemPictureEdit : RepositoryItem
	{
		private BorderStyles borderStyle = BorderStyles.Default;

		internal RepositoryItemPictureEdit(Control editor) : base(editor)
		{
		}

		/// <summary>
		/// Stored only: no context menu is shown, unlike DevExpress, which offers a menu of
		/// clipboard and load/save commands when this is true.
		/// </summary>
		public bool ShowMenu { get; set; }

		public BorderStyles BorderStyle
		{
			get { return borderStyle; }
			set
			{
				borderStyle = value;
				((PictureBox)Editor).BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
			}
		}
	}

	public partial class RepositoryItemProgressBar : RepositoryItem
	{
		internal RepositoryItemProgressBar(Control editor) : base(editor)
		{
			EditFormat = new FormatInfo();
		}

		private ProgressBar Bar
		{
			get { return (ProgressBar)Editor; }
		}

		public FormatInfo EditFormat { get; private set; }

		/// <summary>
		/// Stored only: no text is drawn on the bar, unlike DevExpress, which shows the position as
		/// a title when this is true.
		/// </summary>
		public bool ShowTitle { get; set; }

		public int Minimum
		{
			get { return Bar.Minimum; }
			set { Bar.Minimum = value; }
		}

		public int Maximum
		{
			get { return Bar.Maximum; }
			set { Bar.Maximum = value; }
		}
	}
}

namespace DevExpress.XtraEditors.Controls
{
	public enum BorderStyles { Default, NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D, Office2003 }

	public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }

	public enum ButtonPredefines { Glyph, Close, Right, Left, Up, Down, Ellipsis, Combo, Plus, Minus, Delete, OK }

	public partial class EditorButton
	{
		public EditorButton(ButtonPredefines kind)
		{
			Kind = kind;
		}

		public ButtonPredefines Kind { get; private set; }
	}

	public partial class ImageComboBoxItem
	{
		public ImageComboBoxItem(string description, object value, int imageIndex)
		{
			Description = description;
			Value = value;
			ImageIndex = imageIndex;
		}

		public string Description { get; private set; }

		public object Value { get; private set; }

		public int ImageIndex { get; private set; }
	}
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
	/// <summary>
	/// Named by a using only; no member is called.
	/// </summary>
	public partial class DXErrorProvider : Component
	{
	}
}
