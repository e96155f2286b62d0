namespace InstInterface
{
    /// <summary>
    /// Registry places and value names of an installed product (HKCU); SupportLib reads the
    /// values back under the same names.
    /// </summary>
    public static class ProductProfile
    {
        public const string ManufacturerRoot = @"Software";
        public const string UninstallerParentRoot = @"Software\Microsoft\Windows\CurrentVersion\Uninstall";
        public const string UninstallerKeyName = @"Products";
        public const string UninstallerRoot = UninstallerParentRoot + @"\" + UninstallerKeyName;
        public const string ProductCodeKey = @"Product Guid";
        public const string VersionKey = @"Version";
        public const string LocaleKey = @"Locale";
        public const string BuildDateKey = @"Build date";
        public const string UninstallerPathKey = @"Product Installation Path";
    }
}
