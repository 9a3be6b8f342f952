/*
 * Each check returns a ValidateResult that succeeds when its message is null. The policy check
 * also receives the email.
 */
using ZENLANIX.Auth.Api.Client.Contracts;

namespace ZENLANIX.Auth
{
    public interface IValidation
    {
        ValidateResult Email(string email);

        ValidateResult Password(string password, bool full);

        ValidateResult MatchNewPassword(string password, string passwordConfirm);

        ValidateResult ValidatePasswordPolicy(string password, string email, PasswordPolicyModel passwordPolicy);
    }
}
