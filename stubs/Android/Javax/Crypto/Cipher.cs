// Stand-in for Mono.Android's Javax.Crypto.Cipher: "AES/ECB/PKCS5Padding", handed on to .NET's
// AES (PKCS#5 and PKCS#7 padding are the same for AES's 16-byte blocks).
using System;
using System.Security.Cryptography;

namespace Javax.Crypto
{
    public enum CipherMode
    {
        EncryptMode = 1,
        DecryptMode = 2
    }

    public class Cipher
    {
        CipherMode _mode;
        byte[] _key;

        Cipher()
        {
        }

        public static Cipher GetInstance(string transformation)
        {
            // An unsupported transformation throws ArgumentException in this stub, where Java's
            // getInstance throws NoSuchAlgorithmException.
            if (!string.Equals(transformation, "AES/ECB/PKCS5Padding", StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException(transformation + " is not available");
            return new Cipher();
        }

        public void Init(CipherMode opmode, Java.Security.IKey key)
        {
            _mode = opmode;
            _key = key.GetEncoded();
        }

        public byte[] DoFinal(byte[] input)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = _key;
                return _mode == CipherMode.EncryptMode
                    ? aes.EncryptEcb(input, PaddingMode.PKCS7)
                    : aes.DecryptEcb(input, PaddingMode.PKCS7);
            }
        }
    }
}

