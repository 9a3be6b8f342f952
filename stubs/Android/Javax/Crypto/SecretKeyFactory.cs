// Stand-in for Mono.Android's Javax.Crypto.SecretKeyFactory: "PBKDF2WithHmacSHA1", handed on to
// .NET's PBKDF2 (the password's characters as UTF-8, as Java encodes them).
using System;
using System.Security.Cryptography;
using System.Text;
using Javax.Crypto.Spec;

namespace Javax.Crypto
{
    public interface ISecretKey : Java.Security.IKey
    {
    }

    public class SecretKeyFactory
    {
        readonly string _algorithm;

        SecretKeyFactory(string algorithm)
        {
            _algorithm = algorithm;
        }

        public static SecretKeyFactory GetInstance(string algorithm)
        {
            if (!string.Equals(algorithm, "PBKDF2WithHmacSHA1", StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException(algorithm + " is not available");
            return new SecretKeyFactory(algorithm);
        }

        public ISecretKey GenerateSecret(Java.Security.Spec.IKeySpec keySpec)
        {
            // A spec that is not a PBEKeySpec throws InvalidCastException here, where Java's
            // generateSecret throws InvalidKeySpecException.
            var spec = (PBEKeySpec)keySpec;
            var key = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(spec.GetPassword()), spec.GetSalt(),
                spec.IterationCount, HashAlgorithmName.SHA1, spec.KeyLength / 8);
            return new SecretKeySpec(key, _algorithm);
        }
    }
}
