namespace RENTELIO.Secrets
{
    using System.Security;

    /// <summary>
    /// Keeps one secret (a password) per key (an email) in the app's private storage; keys are
    /// matched without regard to case.
    /// </summary>
    public interface ISecretManager
    {
        void StoreSecret(string key, SecureString secret);

        void StoreSecret(string key, string secret);

        /// <summary>True when the stored secret of <paramref name="key"/> equals <paramref name="value"/>.</summary>
        bool ValidateSecret(string key, string value);

        /// <summary>Replaces the stored secret with a value no password equals.</summary>
        void RemoveSecret(string key);

        /// <summary>The stored secret, or null when there is none or it cannot be read.</summary>
        SecureString GetSecretByKeyAsSecureString(string key);
    }
}
