using System.Drawing;

namespace InstHost
{
	/// <summary>
	/// The repo carries none of the host's art: the pictures are blank placeholders.
	/// </summary>
	public static class Media
	{
		public static Bitmap Default_logo1 { get { return new Bitmap(1, 1); } }
	}
}

namespace InstHost.Properties
{
	public static class Resources
	{
		public static Bitmap Logo { get { return new Bitmap(1, 1); } }
		public static Bitmap Loading { get { return new Bitmap(1, 1); } }
	}
}
