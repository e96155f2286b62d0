namespace InstInterface
{
    /// <summary>
    /// Имена, под которыми хост читает поля описания продукта
    /// </summary>
    public partial class ProductDescription
    {
        public string Language
        {
            get { return Locale; }
        }

        public string BuildVersion
        {
            get { return Version; }
        }

        public string ParentProductId
        {
            get { return Manufacturer; }
        }

        public string Vendor
        {
            get { return Manufacturer; }
        }
    }
}
