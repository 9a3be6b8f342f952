/*
 * Runs a three-image tutorial whose Skip and Done commands choose their navigation by whether it
 * was opened during sign-up.
 */
using System.Windows.Input;
using SellaNia.Services;
using SellaNia.ViewModels.Infrastructure;
using ReactiveUI;
using Xamarin.Forms;

namespace SellaNia.ViewModels
{
    public class TutorialViewModel : CoreViewModel
    {
        private const string HeaderFileName1 = "ic_tutorial1";
        private const string HeaderFileName2 = "ic_tutorial2";
        private const string HeaderFileName3 = "ic_tutorial3";

        public ImageSource HeaderImageSource1 => ImageSource.FromFile (HeaderFileName1);
        
        public ImageSource HeaderImageSource2 => ImageSource.FromFile (HeaderFileName2);
        
        public ImageSource HeaderImageSource3 => ImageSource.FromFile (HeaderFileName3);
        
        public ICommand SkipCommand { get; set; }
        public ICommand DoneCommand { get; set; }

        /// <summary>
        /// Defaults to the sign-up path; Init may change it after construction, and the commands
        /// read it only when they run.
        /// </summary>
        private bool _isOnSignUp = true;

        public TutorialViewModel(ICoreServices services)
            : base(services)
        {
            SkipCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                // On the sign-up path, the first Skip replaces the navigation root with the
                // tracking map and clears the flag, so a later Skip pops instead.
                if (_isOnSignUp)
                {
                    _isOnSignUp = false;
                    services.ViewModelNavigator.SetRoot<TrackingMapViewModel>();
                }
                else
                {
                    await services.ViewModelNavigator.Pop();
                }
            });

            DoneCommand = ReactiveCommand.CreateFromTask(async () => {
                // Passes the current flag to the connecting-device screen as its navigation
                // argument.
                await services.ViewModelNavigator.Push<ConnectingDeviceViewModel>(_isOnSignUp);
            });
        }

        public void Init(bool isOnSignUp)
        {
            _isOnSignUp = isOnSignUp;
        }
    }
}
