namespace DotNet4Replacement
{
	/// <summary>
	/// Bitness of the running Windows.
	/// </summary>
	public static class OSVersionInfo
	{
		public enum SoftwareArchitecture
		{
			Unknown,
			Bit32,
			Bit64
		}

		public static SoftwareArchitecture OSBits
		{
			get { return System.Environment.Is64BitOperatingSystem ? SoftwareArchitecture.Bit64 : SoftwareArchitecture.Bit32; }
		}
	}
}
