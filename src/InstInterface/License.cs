/*
 * A mutable license record holding a name, a ProductDescription and raw bytes, exposed as
 * ILicense.
 */
namespace InstInterface {
    public class License : ILicense {
        private string name;
        private ProductDescription product;
        private byte[] content;

        public string Name {
            get {
                return name;
            }
            set {
                name = value;
            }
        }

        public ProductDescription Product {
            get {
                return product;
            }
            set {
                product = value;
            }
        }
        /// <summary>
        /// The array reference is stored and returned as is, so callers share the same bytes.
        /// </summary>
        public byte[] Content {
            get {
                return content;
            }

            set {
                content = value;
            }
        }
    }
}
