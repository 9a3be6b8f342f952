/*
 * Backs the account-created screen with a header image and a command that sends the user to login.
 */
using ZENLANIX.Auth;
using SellaNia.Services;
using SellaNia.ViewModels.Infrastructure;
using ReactiveUI;
using Xamarin.Forms;
using System.Windows.Input;

namespace SellaNia.ViewModels
{
    public class AccountCreatedViewModel : CoreViewModel
    {
        const string HeaderFileName = "ic_onboarding_done";

        public ICommand SignInCommand { get; set; }

        /// <summary>
        /// Builds a new ImageSource from the file on every read of the property.
        /// </summary>
        public ImageSource HeaderImageSource =>
            ImageSource.FromFile(HeaderFileName);

        public AccountCreatedViewModel(ICoreServices services, IAuthManager authManager) : base(services)
        {
            // Passes FirstTimeLogin so the login screen knows it follows account creation.
            SignInCommand = ReactiveCommand.Create(() =>
            {
                authManager.NavigateToLoginScreen(LoginReason.FirstTimeLogin);
            });
        }
    }
}
