using System;

namespace InstUniPacker {
    /// <summary>
    ///     Outcome of RsaUniPacker.DecryptData: the text, whether the signature matched the key in
    ///     the package, and the exception when decryption failed.
    /// </summary>
    public class RsaUniPackerResult {
        public bool IsSigned { get; set; }
        public string DecriptionResult { get; set; }
        public bool IsErrorDecryption { get; set; }
        public Exception DecytionException { get; set; }
    }
}
