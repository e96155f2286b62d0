/*
 * Holds descriptive data about an installable product, including maker, name, version, build date,
 * type, locale, support links, install directory, registry path, size and icon. Each property
 * reads and writes its private field directly, with no checks. ToString builds a short one-line
 * label from the name, locale and version.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.Drawing;

namespace InstInterface
{
    [Serializable]
    public partial class ProductDescription
    {
        private string manufacturer;
        private string name;
        private string typeId;
        private Image icon;
        private string uninstallIconName;
        private string version;
        private DateTime buildDate;
        private ProductTypeEnum productType;
        private bool isOnline;
        private string locale;
        private string helpLink;
        private string urlInfoAbout;
        private string urlUpdateInfo;
        private string installDir;
        private string registryPath;
        private bool oldInstallStyle;
        private long productSize;

		/// <summary>
		/// None of these setters validate input, so null strings and any numeric or date value are
		/// stored as given.
		/// </summary>
		public string Manufacturer
		{
			get { return manufacturer; }
			set { manufacturer = value; }
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		public string TypeID
		{
			get { return typeId; }
			set { typeId = value; }
		}

		public Image Icon
		{
			get { return icon; }
			set { icon = value; }
		}

		public string UninstallIconName
		{
			get { return uninstallIconName; }
			set { uninstallIconName = value; }
		}

		public string Version
		{
			get { return version; }
			set { version = value; }
		}

		/// <summary>
		/// DateTime is a value type, so BuildDate can never be null; a caller has to compare it
		/// with a chosen value to tell whether it was set.
		/// </summary>
		public DateTime BuildDate
		{
			get { return buildDate; }
			set { buildDate = value; }
		}

		public ProductTypeEnum ProductType
		{
			get { return productType; }
			set { productType = value; }
		}

		public bool IsOnline
		{
			get { return isOnline; }
			set { isOnline = value; }
		}

		public string Locale
		{
			get { return locale; }
			set { locale = value; }
		}

		public string HelpLink
		{
			get { return helpLink; }
			set { helpLink = value; }
		}

		public string URLInfoAbout
		{
			get { return urlInfoAbout; }
			set { urlInfoAbout = value; }
		}

		public string URLUpdateInfo
		{
			get { return urlUpdateInfo; }
			set { urlUpdateInfo = value; }
		}

		public string InstallDir
		{
			get { return installDir; }
			set { installDir = value; }
		}

		public string RegistryPath
		{
			get { return registryPath; }
			set { registryPath = value; }
		}

		public bool OldInstallStyle
		{
			get { return oldInstallStyle; }
			set { oldInstallStyle = value; }
		}

        public long ProductSize
        {
            get { return productSize; }
            set { productSize = value; }
        }
        /// <summary>
        /// A null Locale becomes an empty string, and string.Format also renders a null Name or
        /// Version as empty. For example, Name "Tool", Locale null and Version "1.2" give "Tool:
        /// v:1.2" with two spaces, while Locale "en" gives "Tool: en v:1.2".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}: {1} v:{2}",
                Name,
                (Locale == null) ? "" : Locale,
                Version);
        }

        public ProductDescription()
        {
            M8cwhvAMLSimZT2sgFX(this);
        }
    }
}
