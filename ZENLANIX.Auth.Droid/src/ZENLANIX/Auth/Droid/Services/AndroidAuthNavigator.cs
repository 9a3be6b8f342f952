/*
 * Navigates by starting Android activities instead of pushing pages. Each target becomes an intent
 * for the auth activity type that carries the view model's assembly-qualified name and, when args
 * are given, the args as JSON with their type name. Pop presses back on the top activity, and
 * SetRoot starts the activity on a cleared task. Every call reaches Android through the activity
 * controller.
 */
using Android.App;
using Android.Content;
using ZENLANIX.Auth.XamarinForms.Services;
using Autofac;
using Newtonsoft.Json;
using Plugin.CrossPlatformTintedImage.Android;
using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace ZENLANIX.Auth.Droid.Services
{
    public class AndroidAuthNavigator : BaseNavigator, IFCAuthNavigator
    {
        private readonly IAndroidActivityController androidActivityController;

        public AndroidAuthNavigator(ILifetimeScope scope, IAndroidActivityController androidActivityController) : base(scope)
        {
            TintedImageRenderer.Init();
            this.androidActivityController = androidActivityController;
        }

        /// <summary>
        /// The view model and animate arguments play no part. Backing out of the top activity
        /// closes it, and the returned task is already complete.
        /// </summary>
        public Task Pop(INotifyPropertyChanged viewModel = null, bool animate = true)
        {
            androidActivityController.GetTopActivity().OnBackPressed();

            return Task.CompletedTask;
        }

        /// <summary>
        /// The task completes as soon as the activity start is requested, not when the new page
        /// appears.
        /// </summary>
        public Task Push<TViewModel>(object args = null, bool animated = true) where TViewModel : INotifyPropertyChanged
        {
            androidActivityController.GetTopActivity().StartActivity(GetIntent<TViewModel>(args));

            return Task.CompletedTask;
        }

        public void SetRoot<TViewModel>(object args = null) where TViewModel : INotifyPropertyChanged
        {
            var navigationIntent = GetIntent<TViewModel>(args);
            if(navigationIntent == null)
            {
                throw new Exception("Android navigation intent cannot be null!");
            }

            if(androidActivityController.GetTopActivity() == null)
            {
                throw new Exception("Android navigation top activity cannot be null!");
            }

            // ClearTask together with NewTask finishes the existing activities in the task, so the
            // new activity is the only one left and pressing back leaves the app.
            navigationIntent.SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
            androidActivityController.GetTopActivity().StartActivity(navigationIntent);
        }

        private Intent GetIntent<TViewModel>(object args = null) where TViewModel : INotifyPropertyChanged
        {
            // The assembly-qualified name lets Type.GetType on the receiving side find the type
            // outside the calling assembly.
            var viewModelType = typeof(TViewModel).AssemblyQualifiedName;
            var intent = new Intent(Application.Context, androidActivityController.GetAuthActivityType());
            intent.PutExtra(AndroidAuthConstants.ViewModelType, viewModelType);

            // This is a null check. With null args, neither the Args nor the ArgsType extra is
            // written, so the receiver resolves the page with null args.
            if (args is object)
            {
                intent.PutExtra(AndroidAuthConstants.Args, JsonConvert.SerializeObject(args));
                intent.PutExtra(AndroidAuthConstants.ArgsType, args.GetType().AssemblyQualifiedName);
            }

            return intent;
        }
    }
}
