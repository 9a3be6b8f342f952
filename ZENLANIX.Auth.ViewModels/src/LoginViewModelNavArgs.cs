/*
 * Carries why the login screen is opened plus an optional email, defaulting to UserLoggedOut and
 * an empty string.
 */
namespace ZENLANIX.Auth.ViewModels
{
    public class LoginViewModelNavArgs
    {
        public LoginViewModelNavArgs(LoginReason loginReason = LoginReason.UserLoggedOut, string email = "")
        {
            LoginReason = loginReason;
            Email = email;
        }

        public LoginReason LoginReason { get; set; }
        public string Email { get; set; }
    }
}
