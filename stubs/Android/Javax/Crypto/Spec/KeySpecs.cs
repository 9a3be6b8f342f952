// Stand-in for Mono.Android's Javax.Crypto.Spec: PBEKeySpec (the input of a password-based key
// derivation) and SecretKeySpec (a secret key given by its bytes).
namespace Javax.Crypto.Spec
{
    public class PBEKeySpec : Java.Security.Spec.IKeySpec
    {
        readonly char[] _password;
        readonly byte[] _salt;

        public PBEKeySpec(char[] password, byte[] salt, int iterationCount, int keyLength)
        {
            _password = (char[])password.Clone();
            _salt = (byte[])salt.Clone();
            IterationCount = iterationCount;
            KeyLength = keyLength;
        }

        public int IterationCount { get; }

        /// <summary>In bits.</summary>
        public int KeyLength { get; }

        public char[] GetPassword() => (char[])_password.Clone();

        public byte[] GetSalt() => (byte[])_salt.Clone();
    }

    public class SecretKeySpec : ISecretKey, Java.Security.Spec.IKeySpec
    {
        readonly byte[] _key;

        public SecretKeySpec(byte[] key, string algorithm)
        {
            _key = (byte[])key.Clone();
            Algorithm = algorithm;
        }

        public string Algorithm { get; }

        public byte[] GetEncoded() => (byte[])_key.Clone();
    }
}
