using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using DotNet4Replacement;

namespace InstUniPacker {
    public class RsaUniPacker {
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
            main = GenRSAProvider(KEY_SIZE_INT);

            if (!String.IsNullOrEmpty(masterRSAKeys)) {
                main.FromXmlString(masterRSAKeys);
            }

            others = new List<RSACryptoServiceProvider>();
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
        private byte[] EncryptData(object unkObj) {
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
            symKey.GenerateIV();
            symKey.GenerateKey();
            result.AddRange(main.Encrypt(symKey.IV, true));
            result.AddRange(main.Encrypt(symKey.Key, true));

            if (curr != null) {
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

            var encr = symKey.CreateEncryptor(symKey.Key, symKey.IV);
            byte[] encrBuf;

            using (var xx = new MemoryStream()) using (var cs = new CryptoStream(xx, encr, CryptoStreamMode.Write)) {
                // pass source into encryption stream
                if (unkObj is string) {
                    var str = new StreamWriter(cs);
                    str.Write((string) unkObj);
                    str.Close();
                }
                else {
                    var bin = new BinaryWriter(cs);
                    bin.Write((byte[]) unkObj);
                    bin.Close();
                }
                // and close it
                cs.Close();
                xx.Close();
                symKey.Clear();

                encrBuf = xx.ToArray();
            }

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
                curr = GenRSAProvider(KEY_SIZE_INT);
            }
 
            try {

                List<byte> buf512 = new List<byte>(Linq.Take(source, 512));
                source.RemoveRange(0, 512);
                while (Linq.Last(buf512) == 0) {
                    buf512.RemoveAt(buf512.Count - 1);
                }
                curr.FromXmlString(Encoding.ASCII.GetString(buf512.ToArray()));
                buf512.Clear();
                bool keyParsed = false;
                List<byte> buf256 = new List<byte>(Linq.Take(source, 256));

                source.RemoveRange(0, 256);
                byte[] testDecr = new byte[buffer.Length];
                try {
                    testDecr = main.Decrypt(buf256.ToArray(), true);
                }
                catch (Exception) {
                }

                buf256.Clear();
                if (IsBufferEqualsChecksum(testDecr)) {
                    var buf2561 = new List<byte>(Linq.Take(source, 256));
                    source.RemoveRange(0, 256);
                    symKey.IV = Linq.ToArray(Linq.Take(main.Decrypt(buf2561.ToArray(), true), 16));
                    buf2561.Clear();

                    var buf2562 = new List<byte>(Linq.Take(source, 256));
                    source.RemoveRange(0, 256);
                    symKey.Key = Linq.ToArray(Linq.Take(main.Decrypt(buf2562.ToArray(), true), 32));
                    buf2562.Clear();
                    
                    var cnt1 = BitConverter.ToInt32(Linq.ToArray(Linq.Take(source, 4)), 0);
                    source.RemoveRange(0, 4);
                    source.RemoveRange(0, cnt1 * 3 *256);

                    keyParsed = true;
                }
                else {
                    source.RemoveRange(0, 512);

                    var bufCrAntTampCrArrLen = BitConverter.ToInt32(Linq.ToArray(Linq.Take(source, 4)), 0);
                    source.RemoveRange(0, 4);
                    for (var i = 0; i < bufCrAntTampCrArrLen; i++)
                    {
                        if (keyParsed) {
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
                            var buf2561 = new List<byte>(Linq.Take(source, 256));
                            source.RemoveRange(0, 256);
                            symKey.IV = Linq.ToArray(Linq.Take(main.Decrypt(buf2561.ToArray(), true), 16));
                            buf2561.Clear();

                            var buf2562 = new List<byte>(Linq.Take(source, 256));
                            source.RemoveRange(0, 256);
                            symKey.Key = Linq.ToArray(Linq.Take(main.Decrypt(buf2562.ToArray(), true), 32));
                            buf2562.Clear();
                            keyParsed = true;
                        }
                        else
                        {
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

                result.IsSigned = VerifyData(curr, source.ToArray(), signBuf.ToArray());

                var decr = symKey.CreateDecryptor(symKey.Key, symKey.IV);

                using (var xx = new MemoryStream(source.ToArray())) using (var cs = new CryptoStream(xx, decr, CryptoStreamMode.Read))
                {
                    if (asByteArray) {
                        var br = new BinaryReader(cs);
                        var srcData = new List<byte>();
                        int count = 32768;
                        while (count == 32768) {
                            var bufs = new byte[32768];
                            count = br.Read(bufs, 0, 32768);
                            srcData.AddRange(Linq.Take(bufs, count));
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
            var chars = new char[(bytes.Length + 1) / 2];
            Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            var str = new String(chars);
            return str;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsBufferEqualsChecksum(IEnumerable<byte> buffer) {
            try
            {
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
           try { return main.SignData(dataToSign, new SHA1CryptoServiceProvider()); }
           catch { return new byte[2048 / 8]; }

        }

        /// <summary>
        ///     Method for signed packages verification
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="dataToVerify"></param>
        /// <param name="signature"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool VerifyData(RSACryptoServiceProvider provider, byte[] dataToVerify, byte[] signature) {
            try { return provider.VerifyData(dataToVerify, new SHA1CryptoServiceProvider(), signature); }
            catch { return false; }
         
        }
    }
}
