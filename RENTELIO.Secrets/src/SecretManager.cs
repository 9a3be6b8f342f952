/*
 * Stores and reads string secrets in app-private files, one pair of files per lowercased key name.
 * StoreSecret derives an AES key from the key name and a fresh random salt, encrypts the UTF-8
 * secret, and writes the salt and the ciphertext to separate files. GetSecretByKey reads both
 * files back through GetWrappedKeyForKey, derives the same key from the stored salt, and decrypts.
 * File I/O retries on exceptions, and read failures surface as null rather than exceptions.
 */
namespace RENTELIO.Secrets
{
    using System;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Security;
    using Android.Content;
    using Java.Security;
    using Javax.Crypto;
    using Javax.Crypto.Spec;
    using Android.App;

    public class SecretManager : ISecretManager
    {
        /// <summary>
        /// Changing this, the key length, the algorithm or the transformation makes files written
        /// earlier undecryptable.
        /// </summary>
        const int _iterations = 1000;

        const int _maxRetries = 3;

        // 256-bit AES key length
        const int _outputKeyLength = 256;

        /// <summary>
        /// File names are prefix plus lowercased key, e.g. key "Pin" gives "file1pin" for the salt
        /// and "file2pin" for the ciphertext.
        /// </summary>
        const string _saltStore = "file1";
        const string _keyStore = "file2";

        const string _secretKeyAlgorithm = "PBKDF2WithHmacSHA1";

        const string _cipherTransformation = "AES/ECB/PKCS5Padding";


        public void StoreSecret(string key, SecureString secret)
        {
            var exposedSecret = new NetworkCredential(string.Empty, secret).Password;
            this.StoreSecret(key, exposedSecret);
            
        }

        public void StoreSecret(string key, string secret)
        {
            // Lowercasing makes "PIN" and "pin" share files and key derivation.
            key = key.ToLower();

            // Generate a 128-bit salt using a (securely) seeded PRNG.
            var salt = new byte[128 / 8]; 
            (new SecureRandom()).NextBytes(salt);

            // The key depends only on the key name and salt, so GetSecretByKey can rebuild it from
            // the stored salt.
            var secretKey = GenerateKey(key, salt);

            // Create the cipher and encrypt the password.
            var secretBytes = Encoding.UTF8.GetBytes(secret);
            var cipher = Cipher.GetInstance(_cipherTransformation);

            cipher.Init(CipherMode.EncryptMode, secretKey);
            var cipherBytes = cipher.DoFinal(secretBytes);

            // Store the info
            bool retry;
            int tmpRetryCounter = 0;
            // Runs at most four attempts: the counter goes 0 to 3 and the loop stops once it
            // passes _maxRetries.
            do
            {
                retry = false;
                try
                {
                    // Private mode replaces any existing file, so a second store overwrites the
                    // first.
                    using (var saltStore = Application.Context.OpenFileOutput(_saltStore + key, FileCreationMode.Private))
                    {
                        // Exactly 16 bytes, matching the read in GetWrappedKeyForKey.
                        saltStore.Write(salt, 0, 16);
                    }


                    // store the wrapped key to a stream/file
                    using (var keyStore = Application.Context.OpenFileOutput(_keyStore + key, FileCreationMode.Private))
                    {
                        // A single length byte precedes the ciphertext, and the reader skips it.
                        keyStore.Write(new[] { (byte)cipherBytes.Length }, 0, 1);
                        keyStore.Write(cipherBytes, 0, cipherBytes.Length);
                    }
                }
                catch (Exception e)
                {
                    // After the last failed attempt, the method returns without reporting the
                    // failure.
                    retry = true;
                }
                tmpRetryCounter++;
            } while (retry && tmpRetryCounter <= _maxRetries);
        }

        public bool ValidateSecret(string key, string value)
        {
            // A missing or unreadable entry yields null, which only a null value matches.
            return GetSecretByKey(key) == value;
        }

        public void RemoveSecret(string key)
        {
            key = key.ToLower();

            // set password to something invalid
            StoreSecret(key, "!RENTELIO !REMOVE !PASSWORD");
        }

        public SecureString GetSecretByKeyAsSecureString(string key)
        {
            var secret = GetSecretByKey(key);
            // Both a failed read (null) and an empty stored secret return null.
            if (string.IsNullOrEmpty(secret))
            {
                return null;
            }

            return new NetworkCredential(string.Empty, secret).SecurePassword;

        }

        public string GetSecretByKey(string key)
        {
            var salt = new byte[128 / 8];
            byte[] wrappedKeyByte = null;

            // Lowercased as in StoreSecret, which derives the key from the lowercased name.
            key = key.ToLower();

            try
            {
                (wrappedKeyByte, salt) = this.GetWrappedKeyForKey(key);

                // GetWrappedKeyForKey leaves this null when every attempt fails; the exception is
                // caught below and becomes a null result.
                if (wrappedKeyByte == null)
                {
                    throw new ArgumentNullException("Wrapped key is null");
                }

                // generate the key from the key name and the salt
                var secretKey = GenerateKey(key, salt);

                // unwrap the stored secret
                var cipher = Cipher.GetInstance(_cipherTransformation);
                cipher.Init(CipherMode.DecryptMode, secretKey);
                // DoFinal throws on invalid padding, for example when the salt and ciphertext
                // files do not belong together.
                var cipherBytes = cipher.DoFinal(wrappedKeyByte);

                return Encoding.UTF8.GetString(cipherBytes);
            }
            catch (Exception e)
            {
                return null;
            }
        }

        private (byte[], byte[]) GetWrappedKeyForKey(string key)
        {
            bool retry;
            byte[] wrappedKeyByte = null;
            var tmpRetryCounter = 0;

            key = key.ToLower();

            //Retrieve salt
            var salt = new byte[128 / 8];
            do
            {
                retry = false;
                try
                {
                    using (var saltStore = Application.Context.OpenFileInput(_saltStore + key))
                    {
                        // The salt stays zero-filled if the file cannot be opened.
                        saltStore.Read(salt, 0, 16);
                    }

                    // retrieve the key encrypted with the key encrypting key
                    using (var keyStore = Application.Context.OpenFileInput(_keyStore + key))
                    {
                        var keyLength = new byte[1];
                        // Consuming the length byte leaves exactly the ciphertext in the remaining
                        // stream.
                        keyStore.Read(keyLength, 0, 1);
                        using (var rest = new MemoryStream())
                        {
                            keyStore.CopyTo(rest);
                            wrappedKeyByte = rest.ToArray();
                        }
                    }
                }
                catch (Exception e)
                {
                    retry = true;
                }
                tmpRetryCounter++;
            } while (retry && tmpRetryCounter <= _maxRetries);
            return (wrappedKeyByte, salt);
        }

        static ISecretKey GenerateKey(string secret, byte[] salt)
        {
            // The key name's characters serve as the PBKDF2 password, giving a 256-bit AES key.
            var spec = new PBEKeySpec(secret.ToCharArray(), salt, _iterations, _outputKeyLength);
            var factory = SecretKeyFactory.GetInstance(_secretKeyAlgorithm);
            return factory.GenerateSecret(spec);
        }
    }
}
