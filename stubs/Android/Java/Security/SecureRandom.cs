// Stand-in for Mono.Android's Java.Security types: SecureRandom hands on to .NET's cryptographic
// random number generator; IKey is a key's raw bytes.
using System.Security.Cryptography;

namespace Java.Security
{
    public class SecureRandom
    {
        public void NextBytes(byte[] bytes) => RandomNumberGenerator.Fill(bytes);
    }

    public interface IKey
    {
        byte[] GetEncoded();
    }
}

namespace Java.Security.Spec
{
    public interface IKeySpec
    {
    }
}
