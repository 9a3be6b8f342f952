/*
 * Gives global access to one ISecretManager, which defaults to a lazily created SecretManager.
 */
namespace RENTELIO.Secrets
{
    using System;

    public static class SecretService
    {
        static ISecretManager instance;

        public static ISecretManager SecretManager
        {
            get
            {
                // Once a manager has been assigned, it takes precedence over the lazy default.
                return instance ?? instanceInit.Value;
            }
            set
            {
                instance = value;
            }
        }

        private static readonly Lazy<ISecretManager> instanceInit
            = new Lazy<ISecretManager>(() => new SecretManager(), false);
    }
}
