using System;

namespace ZENLANIX.Auth.Api.Client.Contracts
{
    public enum ClientUserTypeEnum
    {
        User,
        Resource
    }

    /// <summary>
    /// A user or resource of a client account, as support staff see it; Id is what impersonation
    /// takes.
    /// </summary>
    public class ClientUser
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Email { get; set; }

        public bool CanBeImpersonated { get; set; }
    }
}
