// Stands in for DevExpress WinForms look-and-feel and skins: settings are kept, nothing is drawn differently.
using System.ComponentModel;
using System.Drawing;
using DevExpress.LookAndFeel;

namespace DevExpress.LookAndFeel
{
	public enum LookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, Skin }

	public partial class UserLookAndFeel
	{
		private static readonly UserLookAndFeel defaultLookAndFeel = new UserLookAndFeel();

		public UserLookAndFeel()
		{
			UseDefaultLookAndFeel = true;
			Style = LookAndFeelStyle.Skin;
		}

		public static UserLookAndFeel Default
		{
			get { return defaultLookAndFeel; }
		}

		public LookAndFeelStyle Style { get; set; }

		public bool UseDefaultLookAndFeel { get; set; }

		public string SkinName { get; set; }
	}

	public partial class DefaultLookAndFeel : Component
	{
		public DefaultLookAndFeel()
		{
		}

		public DefaultLookAndFeel(IContainer container)
		{
			if (container != null)
				container.Add(this);
		}

		public UserLookAndFeel LookAndFeel
		{
			get { return UserLookAndFeel.Default; }
		}
	}
}

namespace DevExpress.Skins
{
	public static partial class CommonSkins
	{
		public const string SkinSelection = "Selection";

		/// <summary>
		/// GetSkin ignores the look-and-feel and builds a fresh Skin whose elements all carry
		/// SystemColors.Control, except Selection, unlike DevExpress, which returns the active
		/// skin's own elements.
		/// </summary>
		public static Skin GetSkin(UserLookAndFeel lookAndFeel)
		{
			return new Skin();
		}
	}

	public partial class Skin
	{
		public SkinElement this[string name]
		{
			get { return new SkinElement(name == CommonSkins.SkinSelection ? SkinColor.Selection : SystemColors.Control); }
		}
	}

	public partial class SkinElement
	{
		internal SkinElement(Color backColor)
		{
			Color = new SkinColor { BackColor = backColor };
		}

		public SkinColor Color { get; private set; }
	}

	public partial class SkinColor
	{
		/// <summary>
		/// Selection colour shared by the skin and the list boxes.
		/// </summary>
		internal static readonly Color Selection = System.Drawing.Color.FromArgb(194, 214, 240);

		public Color BackColor { get; set; }
	}
}

namespace DevExpress.UserSkins
{
	public static partial class OfficeSkins
	{
		public static void Register()
		{
		}
	}
}
