/*
 * Performs RSA encryption with a public key and decryption with a private key, both given as
 * Base64 DER text as commonly exported from Java. BouncyCastle parses each key, and the private
 * helpers rewrite it as the RSAKeyValue XML that RSACryptoServiceProvider.FromXmlString accepts.
 * Both directions use PKCS#1 v1.5 padding, UTF-8 plaintext and Base64 ciphertext.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace GalviRia.Common
{


    public class RSAEnDecrypy
    {
        /// <summary>
        /// RSA公钥加密
        /// </summary>
        /// <param name="content">加密内容</param>
        /// <param name="publickey">秘钥</param>
        /// <returns></returns>
        public static String Encrypt(String content, String publickey)
        {
            String xmlPublicKey = RSAPublicKeyJava2DotNet(publickey);
            RSACryptoServiceProvider rsaCryptoServiceProvider = new RSACryptoServiceProvider();
            rsaCryptoServiceProvider.FromXmlString(xmlPublicKey);
            // Passing false selects PKCS#1 v1.5 rather than OAEP, which limits plaintext to the
            // modulus length minus 11 bytes. With a 2048-bit key that is 256 - 11 = 245 UTF-8
            // bytes; longer content throws CryptographicException.
            byte[] bytes = rsaCryptoServiceProvider.Encrypt(Encoding.UTF8.GetBytes(content), false);
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// RSA私钥解密
        /// </summary>
        /// <param name="content">解密的内容</param>
        /// <param name="privatekey">密钥</param>
        /// <returns></returns>
        public static String Decrypt(String content, String privatekey)
        {
            String xmlPrivateKey = RSAPrivateKeyJava2DotNet(privatekey);
            RSACryptoServiceProvider rsaCryptoServiceProvider = new RSACryptoServiceProvider();
            rsaCryptoServiceProvider.FromXmlString(xmlPrivateKey);
            // Content must be Base64 ciphertext made with the matching public key and the same
            // padding; otherwise FromBase64String or Decrypt throws, since nothing here catches.
            byte[] bytes = rsaCryptoServiceProvider.Decrypt(Convert.FromBase64String(content), false);
            return Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// RSA公钥转换
        /// </summary>
        /// <param name="publicKey"></param>
        /// <returns></returns>
        private static String RSAPublicKeyJava2DotNet(String publicKey)
        {
            // PublicKeyFactory expects a DER SubjectPublicKeyInfo. ToByteArrayUnsigned drops the
            // leading sign byte a BigInteger may carry, which the XML values must not contain.
            RsaKeyParameters publicKeyParam = (RsaKeyParameters)PublicKeyFactory.CreateKey(Convert.FromBase64String(publicKey));
            return string.Format("<RSAKeyValue><Modulus>{0}</Modulus><Exponent>{1}</Exponent></RSAKeyValue>",
                Convert.ToBase64String(publicKeyParam.Modulus.ToByteArrayUnsigned()),
                Convert.ToBase64String(publicKeyParam.Exponent.ToByteArrayUnsigned()));
        }

        /// <summary>
        /// RSA私钥转换
        /// </summary>
        /// <param name="privateKey"></param>
        /// <returns></returns>
        private static String RSAPrivateKeyJava2DotNet(String privateKey)
        {
            // PrivateKeyFactory reads PKCS#8, and the cast requires a key with CRT parameters,
            // because the XML format needs P, Q, DP, DQ and InverseQ.
            RsaPrivateCrtKeyParameters privateKeyParam =
                (RsaPrivateCrtKeyParameters)PrivateKeyFactory.CreateKey
                (Convert.FromBase64String(privateKey));
            // In this mapping, XML Exponent is the public exponent, D is BouncyCastle's private
            // Exponent, and InverseQ is QInv.
            return String.Format("<RSAKeyValue>" +
                                    "<Modulus>{0}</Modulus>" +
                                    "<Exponent>{1}</Exponent>" +
                                    "<P>{2}</P>" +
                                    "<Q>{3}</Q>" +
                                    "<DP>{4}</DP>" +
                                    "<DQ>{5}</DQ>" +
                                    "<InverseQ>{6}</InverseQ>" +
                                    "<D>{7}</D>" +
                                    "</RSAKeyValue>",
                    Convert.ToBase64String(privateKeyParam.Modulus.ToByteArrayUnsigned()),
                    Convert.ToBase64String(privateKeyParam.PublicExponent.ToByteArrayUnsigned()),
                    Convert.ToBase64String(privateKeyParam.P.ToByteArrayUnsigned()),
                    Convert.ToBase64String(privateKeyParam.Q.ToByteArrayUnsigned()),
                    Convert.ToBase64String(privateKeyParam.DP.ToByteArrayUnsigned()),
                    Convert.ToBase64String(privateKeyParam.DQ.ToByteArrayUnsigned()),
                    Convert.ToBase64String(privateKeyParam.QInv.ToByteArrayUnsigned()),
                    Convert.ToBase64String(privateKeyParam.Exponent.ToByteArrayUnsigned()));
        }
    }
}
