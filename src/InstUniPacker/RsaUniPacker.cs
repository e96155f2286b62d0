/*
 * Packs data for one or more RSA key holders. EncryptData encrypts the payload with a fresh
 * Rijndael key and IV, RSA-encrypts that key, IV and a fixed 200-byte check block for the main key
 * and again for each extra key, prefixes the main public key XML and adds a signature. DecryptData
 * walks the same layout and uses the check block to find the section its main private key can
 * open. It loads the header key into curr and verifies the signature with it. Since only
 * decryption sets curr, an EncryptData call made after a DecryptData also encrypts for the last
 * sender.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using DotNet4Replacement;

namespace InstUniPacker {
    public class RsaUniPacker {
        /// <summary>
        /// With a 2048-bit modulus every RSA ciphertext and signature is 256 bytes, which is why
        /// the decrypt side reads the layout in 256-byte blocks.
        /// </summary>
        public const int KEY_SIZE_INT = 2048;
        public const string ERR_NO_VALID_KEY = "NO_VALID_KEY";

        /// <summary>
        ///     RSA Provider for decrypt and encrypt main cipher RSA key
        /// </summary>
        private readonly RSACryptoServiceProvider main;

        /// <summary>
        ///     Current RSA Provider
        /// </summary>
        private RSACryptoServiceProvider curr;

        /// <summary>
        ///     Set of other ciphers the symmetric key is also encrypted with
        /// </summary>
        private readonly List<RSACryptoServiceProvider> others;


        /// <summary>
        ///     First cipher block
        /// </summary>
        private readonly byte[] buffer;

        /// <summary>
        /// Static fields shared by every instance; the static constructor sets their starting
        /// values.
        /// </summary>
        public static int PackerState;
        public static int SequentalErrors;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static RsaUniPacker() {
            PackerState = int.MaxValue;
            SequentalErrors = 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RSACryptoServiceProvider GenRSAProvider(int keysize) {
            return new RSACryptoServiceProvider(keysize);
        }

        /// <summary>
        /// Create packer with main key instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RsaUniPacker(string masterRSAKeys) {
            // When no key XML is given, main keeps the freshly generated 2048-bit key pair, so
            // packages can still be made but only this instance can open them.
            main = GenRSAProvider(KEY_SIZE_INT);

            if (!String.IsNullOrEmpty(masterRSAKeys)) {
                main.FromXmlString(masterRSAKeys);
            }

            others = new List<RSACryptoServiceProvider>();
            // Known plaintext: 200 bytes of value 1 are RSA-encrypted per recipient so a reader
            // can test whether a block was made for its key. With OAEP over SHA-1 a 2048-bit key
            // takes at most 256 - 2*20 - 2 = 214 bytes, so 200 fits.
            buffer = new byte[200];
            for (var i = 0; i < buffer.Length; i++) {
                buffer[i] = 1;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RsaUniPacker(string masterRSAKeys, IEnumerable<string> otherKeyPairs) {
            buffer = new byte[200];
            for (var i = 0; i < buffer.Length; i++) {
                buffer[i] = 1;
            }

            main = GenRSAProvider(KEY_SIZE_INT);
            if (!String.IsNullOrEmpty(masterRSAKeys)) {
                main.FromXmlString(masterRSAKeys);
            }


            others = new List<RSACryptoServiceProvider>();
            // A null list leaves others empty, so packages go to the main key alone; a malformed
            // XML entry makes FromXmlString throw and the constructor fails.
            if (otherKeyPairs == null) {
                return;
            }

            foreach (var strOtherKey in otherKeyPairs) {
                var otherKey = GenRSAProvider(KEY_SIZE_INT);
                otherKey.FromXmlString(strOtherKey);
                others.Add(otherKey);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        ~RsaUniPacker() {
            if (main != null) {
                main.Clear();
            }
            if (curr != null) {
                curr.Clear();
            }
            if (others == null) { return; }
            foreach (var other in others) {
                other.Clear();
            }
        }

        /// <summary>
        /// Generate keys pair for new encrypt/decrypt box  
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GenKeysPair() {
            // The returned text is the private XML, a line break, a '|' and the public XML, so a
            // caller splits on '|' and trims the first part; main and the other fields are
            // untouched.
            var newRSA = GenRSAProvider(KEY_SIZE_INT);
            var sb = new StringBuilder();
            sb.AppendLine(newRSA.ToXmlString(true));
            sb.Append('|');
            sb.Append(newRSA.ToXmlString(false));
            newRSA.Clear();
            return sb.ToString();
        }

        /// <summary>
        ///     Cipher provider for encryption used this key
        /// </summary>
        public RSACryptoServiceProvider CipherProvider {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return curr; }
        }

        /// <summary>
        ///     Encrypt data package
        /// </summary>
        /// <param name="source">source data array</param>
        /// <returns>encrypted data</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] EncryptData(string source) {
            return EncryptData((object)source);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] EncryptData(byte[] source) {
            return EncryptData((object)source);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private byte[] EncryptData(object source) {
            var result = new List<byte>();
            // main public key, padded to a fixed block of 512 bytes
            var mainKey = new List<byte>(Encoding.ASCII.GetBytes(main.ToXmlString(false)));
            while (mainKey.Count < 512) {
                mainKey.Add(0);
            }
            result.AddRange(mainKey.ToArray());
            result.AddRange(main.Encrypt(buffer, true));

            // encryption password generation 
            var symKey = new RijndaelManaged();
            // RijndaelManaged defaults to a 128-bit block and 256-bit key, so the IV is 16 bytes
            // and the key 32; DecryptData keeps exactly those lengths after RSA decryption.
            symKey.GenerateIV();
            symKey.GenerateKey();
            result.AddRange(main.Encrypt(symKey.IV, true));
            result.AddRange(main.Encrypt(symKey.Key, true));

            if (curr != null) {
                // curr is added only for the duration of this call so it gets its own 768-byte
                // section first, and is removed afterwards so others keeps only the keys given to
                // the constructor.
                others.Insert(0, curr);
            }

            // encrypt other keys...
            result.AddRange(BitConverter.GetBytes(others.Count));
            foreach (RSACryptoServiceProvider other in others)
            {
                result.AddRange(other.Encrypt(buffer, true));
                result.AddRange(other.Encrypt(symKey.IV, true));
                result.AddRange(other.Encrypt(symKey.Key, true));
            }
            // remove current signing key if it is here;
            if (curr != null) {
                others.Remove(curr);
            }

            var encryptor = symKey.CreateEncryptor(symKey.Key, symKey.IV);
            byte[] encrBuf;

            // Strings go through a StreamWriter with its default UTF-8 encoding; byte arrays are
            // written raw with no length prefix.
            using (var memoryStream = new MemoryStream()) using (var cs = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write)) {
                // pass source into encryption stream
                if (source is string) {
                    var writer = new StreamWriter(cs);
                    writer.Write((string) source);
                    writer.Close();
                }
                else {
                    var binaryWriter = new BinaryWriter(cs);
                    binaryWriter.Write((byte[]) source);
                    binaryWriter.Close();
                }
                // and close it
                cs.Close();
                memoryStream.Close();
                symKey.Clear();

                // ToArray is read only after the crypto stream is closed, because the final padded
                // block is written on close; MemoryStream.ToArray still works on a closed stream.
                encrBuf = memoryStream.ToArray();
            }

            // The signature covers only the Rijndael ciphertext, not the header before it.
            result.AddRange(SignData(encrBuf));
            result.AddRange(encrBuf);

            return result.ToArray();
        }

        /// <summary>
        ///     Decrypt data
        /// </summary>
        /// <param name="sourceBytes">encrypted source</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RsaUniPackerResult DecryptData(byte[] sourceBytes) {
            return DecryptData(sourceBytes, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RsaUniPackerResult DecryptData2(byte[] sourceBytes) {
            // Same as DecryptData but reads the payload as raw bytes and reinterprets them as
            // UTF-16 text through GetStringFromBytes.
            return DecryptData(sourceBytes, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private RsaUniPackerResult DecryptData(byte[] buf, bool asByteArray = false) {
            var result = new RsaUniPackerResult();
            result.IsSigned = false;
            result.DecriptionResult = string.Empty;
            result.IsErrorDecryption = false;

            var symKey = new RijndaelManaged();
            var source = new List<byte>(buf);

            if (curr == null)
            {
                // curr is created on first use and then overwritten with the public key from each
                // package header.
                curr = GenRSAProvider(KEY_SIZE_INT);
            }
 
            // Any failure here, including input too short for a RemoveRange call, is caught below
            // and reported through IsErrorDecryption and DecytionException instead of thrown.
            try {

                List<byte> buf512 = new List<byte>(Linq.Take(source, 512));
                source.RemoveRange(0, 512);
                // Strips the zero padding EncryptData added after the key XML.
                while (Linq.Last(buf512) == 0) {
                    buf512.RemoveAt(buf512.Count - 1);
                }
                curr.FromXmlString(Encoding.ASCII.GetString(buf512.ToArray()));
                buf512.Clear();
                bool keyParsed = false;
                List<byte> buf256 = new List<byte>(Linq.Take(source, 256));

                source.RemoveRange(0, 256);
                // If Decrypt throws, testDecr stays all zeros and cannot match the check block of
                // ones.
                byte[] testDecr = new byte[buffer.Length];
                try {
                    testDecr = main.Decrypt(buf256.ToArray(), true);
                }
                catch (Exception) {
                }

                buf256.Clear();
                // A match means the main section was made for this instance's key, so its IV and
                // key blocks are used and every extra recipient section is skipped.
                if (IsBufferEqualsChecksum(testDecr)) {
                    var ivBlock = new List<byte>(Linq.Take(source, 256));
                    source.RemoveRange(0, 256);
                    symKey.IV = Linq.ToArray(Linq.Take(main.Decrypt(ivBlock.ToArray(), true), 16));
                    ivBlock.Clear();

                    var keyBlock = new List<byte>(Linq.Take(source, 256));
                    source.RemoveRange(0, 256);
                    symKey.Key = Linq.ToArray(Linq.Take(main.Decrypt(keyBlock.ToArray(), true), 32));
                    keyBlock.Clear();
                    
                    var otherKeyCount = BitConverter.ToInt32(Linq.ToArray(Linq.Take(source, 4)), 0);
                    source.RemoveRange(0, 4);
                    // Each extra recipient takes three 256-byte blocks; a count of 2 skips 1536
                    // bytes.
                    source.RemoveRange(0, otherKeyCount * 3 *256);

                    keyParsed = true;
                }
                else {
                    // The main section belongs to another key, so its IV and key blocks are
                    // skipped and each extra section is tested in turn.
                    source.RemoveRange(0, 512);

                    var otherKeyCount = BitConverter.ToInt32(Linq.ToArray(Linq.Take(source, 4)), 0);
                    source.RemoveRange(0, 4);
                    for (var i = 0; i < otherKeyCount; i++)
                    {
                        if (keyParsed) {
                            // Once a key is found, each remaining section is skipped whole as 3 *
                            // 256 = 768 bytes.
                            source.RemoveRange(0, 768);
                            continue;
                        }
                        buf256 = new List<byte>(Linq.Take(source, 256));
                        source.RemoveRange(0, 256);
                        try 
                        {
                            testDecr = main.Decrypt(buf256.ToArray(), true);
                        }
                        catch {}
                        buf256.Clear();
                        if (IsBufferEqualsChecksum(testDecr)) {
                            var ivBlock = new List<byte>(Linq.Take(source, 256));
                            source.RemoveRange(0, 256);
                            symKey.IV = Linq.ToArray(Linq.Take(main.Decrypt(ivBlock.ToArray(), true), 16));
                            ivBlock.Clear();

                            var keyBlock = new List<byte>(Linq.Take(source, 256));
                            source.RemoveRange(0, 256);
                            symKey.Key = Linq.ToArray(Linq.Take(main.Decrypt(keyBlock.ToArray(), true), 32));
                            keyBlock.Clear();
                            keyParsed = true;
                        }
                        else
                        {
                            // No match: the check block is already consumed, so skipping its IV
                            // and key blocks (512 bytes) lands on the next section.
                            source.RemoveRange(0, 512);
                        }                       
                    }
                }
                if (!keyParsed)
                {
                    throw new Exception("Invalid multi-cipher tamper protection!");
                }


                var signBuf = new List<byte>(Linq.Take(source, 256));
                source.RemoveRange(0, 256);

                // IsSigned only reports the check against the header key; decryption continues
                // when it is false.
                result.IsSigned = VerifyData(curr, source.ToArray(), signBuf.ToArray());

                var decryptor = symKey.CreateDecryptor(symKey.Key, symKey.IV);

                using (var memoryStream = new MemoryStream(source.ToArray())) using (var cs = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
                {
                    if (asByteArray) {
                        var br = new BinaryReader(cs);
                        var srcData = new List<byte>();
                        int count = 32768;
                        // Reads 32768-byte chunks and stops at the first read that returns fewer
                        // bytes.
                        while (count == 32768) {
                            var chunk = new byte[32768];
                            count = br.Read(chunk, 0, 32768);
                            srcData.AddRange(Linq.Take(chunk, count));
                        }

                        result.DecriptionResult = GetStringFromBytes(srcData.ToArray());
                    }
                    else {
                        var s = new StreamReader(cs);
                        result.DecriptionResult = s.ReadToEnd();
                    }
                }
            }
            catch (Exception ex) {
                result.IsErrorDecryption = true;
                result.DecytionException = ex;
            }
            finally {
                symKey.Clear();
                source.Clear();
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetStringFromBytes(byte[] bytes)
        {
            // Packs each pair of bytes into one UTF-16 char in platform byte order; with 5 bytes,
            // (5 + 1) / 2 = 3 chars, the last char getting one byte and a zero.
            var chars = new char[(bytes.Length + 1) / 2];
            Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            return new String(chars);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsBufferEqualsChecksum(IEnumerable<byte> buffer) {
            try
            {
                // Compares by position with the 200-byte check block. A longer input indexes past
                // the array, which throws and yields false. An empty input, or a shorter one that
                // matches as far as it goes, yields true.
                return !Linq.Any(Linq.Where(buffer, (t, i) => this.buffer[i] != t));
            }
            catch { return false; }
        }

        /// <summary>
        ///     Method for sign data. Uses SHA1 hash and main provider
        /// </summary>
        /// <param name="dataToSign"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] SignData(byte[] dataToSign)
        {
           // If signing fails, 256 zero bytes are returned so the signature field keeps its fixed
           // length in the layout.
           try { return main.SignData(dataToSign, new SHA1CryptoServiceProvider()); }
           catch { return new byte[KEY_SIZE_INT / 8]; }

        }

        /// <summary>
        ///     Method for signed packages verification
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="dataToVerify"></param>
        /// <param name="signature"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool VerifyData(RSACryptoServiceProvider provider, byte[] dataToVerify, byte[] signature) {
            // Any exception during verification, such as a bad signature length, gives false
            // instead of being thrown.
            try { return provider.VerifyData(dataToVerify, new SHA1CryptoServiceProvider(), signature); }
            catch { return false; }
         
        }
    }
}
