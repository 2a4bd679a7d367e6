/*
 * RSA-encrypts a UTF-8 string with a Base64 public key body using BouncyCastle. The key is wrapped
 * in PEM markers, parsed, and used with PKCS#1 v1.5 padding. Any failure is printed to the console
 * and gives null.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.OpenSsl;

namespace BelriTro.Helpers
{
    /// <summary>
    /// 暗号化クラス
    /// </summary>
    public static class CryptionUtils
    {
        private static readonly Encoding _byteConverter = Encoding.UTF8;

        /// <summary>
        /// RSA暗号
        /// </summary>
        /// <param name="publicKey"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte[] RSAEncrypt(string publicKey, string data)
        {
            byte[] encryptedData = null;

            try
            {
                var pr = new PemReader(new StringReader($@"-----BEGIN PUBLIC KEY-----
            {publicKey}
            -----END PUBLIC KEY-----
            "));
                var publicKeyPara = (AsymmetricKeyParameter)pr.ReadObject();

                IAsymmetricBlockCipher rsa = new Pkcs1Encoding(new RsaEngine());
                rsa.Init(true, publicKeyPara);

                var cardInfoBytes = _byteConverter.GetBytes(data);

                // There is a single ProcessBlock call, so the UTF-8 data must fit in one block:
                // the key size in bytes minus 11, for example 245 bytes for a 2048-bit key.
                encryptedData = rsa.ProcessBlock(cardInfoBytes, 0, cardInfoBytes.Length);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }

            return encryptedData;
        }
    }
}
