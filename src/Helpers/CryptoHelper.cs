/*
 * Encrypts and decrypts strings with AES through BouncyCastle: Encrypt turns UTF-8 text into
 * Base64 ciphertext, and Decrypt reverses this with the same key. Both go through
 * BouncyCastleCrypto, which rebuilds the shared static cipher on every call before running it
 * once.
 */
using System;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;

namespace ixtaTro.Helpers
{
    public class CryptoHelper
    {
        private static readonly Encoding _encoding = Encoding.UTF8;
        static PaddedBufferedBlockCipher _cipher;

        public static string Encrypt(String plain, String key)
        {
            return Convert.ToBase64String(BouncyCastleCrypto(true, _encoding.GetBytes(plain), key));
        }

        public static string Decrypt(String cipher, String key)
        {
            var res = BouncyCastleCrypto (false, Convert.FromBase64String (cipher), key);
            return _encoding.GetString (res, 0, res.Length);
        }

        // this is main function  that takes encrypted/plain bytes and key and return plain/encrypted bytes
        private static byte[] BouncyCastleCrypto(Boolean forEncrypt, byte[] input, String key)
        {
            _cipher = new PaddedBufferedBlockCipher (new AesEngine ());
            // The key string's UTF-8 bytes are the AES key, so they must come to 16, 24 or 32
            // bytes or Init throws.
            var keyBytes = _encoding.GetBytes (key);
            _cipher.Init (forEncrypt, new KeyParameter(keyBytes));
            // DoFinal handles the padding, so ciphertext length is always a whole number of
            // 16-byte blocks.
            return _cipher.DoFinal (input);
        }
    }
}
