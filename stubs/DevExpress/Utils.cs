// Stands in for DevExpress WinForms (DevExpress.Utils, DevExpress.Data): appearances, image collections, enums.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;

namespace DevExpress.Utils
{
	/// <summary>
	/// Imitates DevExpress appearance, image-collection and drawing types on plain WinForms.
	/// AppearanceObject stores font and colours and copies each non-empty value straight onto its
	/// owner control. When a value is unset, it reads it back from that control, or from the
	/// default font and system colours if there is no owner. Each TextOptions setter calls back
	/// into its AppearanceObject, which maps the alignment onto the text alignment of a Label or
	/// TextBox owner. GraphicsCache keeps one SolidBrush per colour until it is disposed.
	/// </summary>
	public enum HorzAlignment { Default, Near, Center, Far }

	public enum VertAlignment { Default, Top, Center, Bottom }

	public enum WordWrap { Default, NoWrap, Wrap }

	public enum DefaultBoolean { True, False, Default }

	public enum FormatType { None, Numeric, DateTime, Custom }

	public partial class FormatInfo
	{
		public FormatType FormatType { get; set; }
	}

	public partial class AppearanceOptions
	{
		public bool UseFont { get; set; }
		public bool UseForeColor { get; set; }
		public bool UseBackColor { get; set; }
		public bool UseTextOptions { get; set; }
	}

	public partial class TextOptions
	{
		private readonly AppearanceObject appearance;
		private HorzAlignment hAlignment;
		private VertAlignment vAlignment;
		private WordWrap wordWrap;

		internal TextOptions(AppearanceObject appearance)
		{
			this.appearance = appearance;
		}

		public HorzAlignment HAlignment
		{
			get { return hAlignment; }
			set { hAlignment = value; appearance.ApplyAlignment(); }
		}

		public VertAlignment VAlignment
		{
			get { return vAlignment; }
			set { vAlignment = value; appearance.ApplyAlignment(); }
		}

		public WordWrap WordWrap
		{
			get { return wordWrap; }
			set { wordWrap = value; appearance.ApplyAlignment(); }
		}
	}

	/// <summary>
	/// Keeps font and colours and, when it belongs to a control, applies them to it at once.
	/// </summary>
	public partial class AppearanceObject
	{
		private readonly Control owner;
		private Font font;
		private Color foreColor = Color.Empty;
		private Color backColor = Color.Empty;
		private ContentAlignment imageAlign = ContentAlignment.MiddleCenter;

		public AppearanceObject() : this(null)
		{
		}

		public AppearanceObject(Control owner)
		{
			this.owner = owner;
			Options = new AppearanceOptions();
			TextOptions = new TextOptions(this);
		}

		public AppearanceOptions Options { get; private set; }

		public TextOptions TextOptions { get; private set; }

		public Color BackColor2 { get; set; }

		public Font Font
		{
			get { return font ?? (owner != null ? owner.Font : Control.DefaultFont); }
			set
			{
				font = value;
				Options.UseFont = value != null;
				if (owner != null && value != null)
					owner.Font = value;
			}
		}

		public Color ForeColor
		{
			get { return !foreColor.IsEmpty ? foreColor : (owner != null ? owner.ForeColor : SystemColors.ControlText); }
			set
			{
				foreColor = value;
				Options.UseForeColor = !value.IsEmpty;
				if (owner != null && !value.IsEmpty)
					owner.ForeColor = value;
			}
		}

		public Color BackColor
		{
			get { return !backColor.IsEmpty ? backColor : (owner != null ? owner.BackColor : SystemColors.Window); }
			set
			{
				backColor = value;
				Options.UseBackColor = !value.IsEmpty;
				if (owner != null && !value.IsEmpty)
					owner.BackColor = value;
			}
		}

		public ContentAlignment ImageAlign
		{
			get { return imageAlign; }
			set
			{
				imageAlign = value;
				Label label = owner as Label;
				if (label != null)
					label.ImageAlign = value;
			}
		}

		public Brush GetBackBrush(GraphicsCache cache)
		{
			return cache.GetSolidBrush(BackColor);
		}

		internal StringFormat GetStringFormat()
		{
			StringFormat format = new StringFormat();
			format.Alignment = ToStringAlignment(TextOptions.HAlignment);
			format.LineAlignment = TextOptions.VAlignment == VertAlignment.Default ? StringAlignment.Center : ToStringAlignment((HorzAlignment)TextOptions.VAlignment);
			if (TextOptions.WordWrap != WordWrap.Wrap)
				format.FormatFlags |= StringFormatFlags.NoWrap;
			return format;
		}

		private static StringAlignment ToStringAlignment(HorzAlignment alignment)
		{
			return alignment == HorzAlignment.Center ? StringAlignment.Center : alignment == HorzAlignment.Far ? StringAlignment.Far : StringAlignment.Near;
		}

		internal void ApplyAlignment()
		{
			Label label = owner as Label;
			if (label != null)
			{
				int row = TextOptions.VAlignment == VertAlignment.Center ? 1 : TextOptions.VAlignment == VertAlignment.Bottom ? 2 : 0;
				int column = TextOptions.HAlignment == HorzAlignment.Center ? 1 : TextOptions.HAlignment == HorzAlignment.Far ? 2 : 0;
				label.TextAlign = (ContentAlignment)(1 << (row * 4 + column));
			}
			TextBox textBox = owner as TextBox;
			if (textBox != null)
				textBox.TextAlign = TextOptions.HAlignment == HorzAlignment.Center ? HorizontalAlignment.Center : TextOptions.HAlignment == HorzAlignment.Far ? HorizontalAlignment.Right : HorizontalAlignment.Left;
		}
	}

	/// <summary>
	/// Images of an ImageCollection, with the key names the designer gives them.
	/// </summary>
	public partial class ImageCollectionImages : List<Image>
	{
		private readonly Dictionary<int, string> keys = new Dictionary<int, string>();

		public void SetKeyName(int index, string name)
		{
			keys[index] = name;
		}
	}

	/// <summary>
	/// The serialized form of an image collection's images.
	/// </summary>
	[Serializable]
	public partial class ImageCollectionStreamer
	{
		public ImageCollectionStreamer(params Image[] images)
		{
			Images = images;
		}

		public Image[] Images { get; private set; }
	}

	public partial class ImageCollection : Component, ISupportInitialize
	{
		public ImageCollection()
		{
			Images = new ImageCollectionImages();
		}

		public ImageCollection(IContainer container) : this()
		{
			if (container != null)
				container.Add(this);
		}

		public ImageCollectionImages Images { get; private set; }

		public ImageCollectionStreamer ImageStream
		{
			get { return new ImageCollectionStreamer(Images.ToArray()); }
			set
			{
				Images.Clear();
				if (value != null && value.Images != null)
					Images.AddRange(value.Images);
			}
		}

		void ISupportInitialize.BeginInit()
		{
		}

		void ISupportInitialize.EndInit()
		{
		}
	}
}

namespace DevExpress.Utils.Drawing
{
	public partial class GraphicsCache : IDisposable
	{
		private readonly Dictionary<Color, SolidBrush> brushes = new Dictionary<Color, SolidBrush>();

		public GraphicsCache(Graphics graphics)
		{
			Graphics = graphics;
		}

		public Graphics Graphics { get; private set; }

		public Brush GetSolidBrush(Color color)
		{
			SolidBrush brush;
			if (!brushes.TryGetValue(color, out brush))
				brushes[color] = brush = new SolidBrush(color);
			return brush;
		}

		public void Dispose()
		{
			foreach (SolidBrush brush in brushes.Values)
				brush.Dispose();
			brushes.Clear();
		}
	}
}

namespace DevExpress.Data
{
	public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }
}
