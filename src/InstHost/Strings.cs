namespace InstHost
{
	/// <summary>
	/// The product's page texts are absent from the repo: each gives its own name; the formats
	/// keep the placeholders their callers fill.
	/// </summary>
	public static class ArtmoneyMainStrings
	{
		public static string Installer { get { return "Installer"; } }
		public static string InstallDescription { get { return "InstallDescription"; } }
		public static string InstallerComplete { get { return "InstallerComplete"; } }
		public static string Uninstaller { get { return "Uninstaller"; } }
		public static string UninstallDescription { get { return "UninstallDescription"; } }
		public static string UninstallerComplete { get { return "UninstallerComplete"; } }
	}

	public static class UserAreaStrings
	{
		public static string GreaterOrEqualVersionHasAlreadyInstalled { get { return "{0} {1} ({2})"; } }
		public static string HavingValidVersionOfProduct { get { return "HavingValidVersionOfProduct "; } }
		public static string MainProductNotInstalled { get { return "MainProductNotInstalled "; } }
	}

	public static class DSGlobals
	{
		public static class Options
		{
			/// <summary>
			/// Off: the wizard treats a registered copy of the same product as installed.
			/// </summary>
			public static bool DeveloperMode { get; set; }
		}
	}
}

namespace Instructions.Wizard
{
	public static class InstallerVersion
	{
		public static string OtherProductsFormat { get { return "{0}"; } }
		public static string UpdateViewHeaderFormat { get { return "{0}"; } }
	}
}
