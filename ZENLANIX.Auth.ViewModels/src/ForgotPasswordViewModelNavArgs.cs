/*
 * Wraps one settable email string, supplied through the constructor.
 */
namespace ZENLANIX.Auth.ViewModels
{
    public class ForgotPasswordViewModelNavArgs
    {
        public ForgotPasswordViewModelNavArgs(string email)
        {
            Email = email;
        }

        public string Email { get; set; }
    }
}
