using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SellaNia.Services.Navigation
{
    /// <summary>
    /// Navigates by view model: the UI layer finds each view model's page, builds the menu shell
    /// and keeps the detail navigation stack. Implemented by the UI assembly's
    /// ViewModelNavigatorImpl.
    /// </summary>
    public interface IViewModelNavigator
    {
        /// <summary>Emits each view model type navigated to, before its page is built.</summary>
        IObservable<Type> WhenViewModelNavigatedTo();

        /// <summary>Builds the menu shell with the given view model's page as its first detail page.</summary>
        MasterDetailPage InitNavigation<TViewModel>(object args = null, bool isGestureEnabled = true) where TViewModel : INotifyPropertyChanged;

        /// <summary>Replaces the detail stack with the given view model's page, reusing a cached stack when asked.</summary>
        void SetRoot<TViewModel>(object args = null, bool loadCached = true) where TViewModel : INotifyPropertyChanged;

        Task Push<TViewModel>(object args = null, bool animated = true) where TViewModel : INotifyPropertyChanged;

        Task<Page> Pop();

        /// <summary>Pops pages until the page with the given full type name is on top.</summary>
        Task PopAllUntil(string navPageFullName);

        void HideMasterPage();

        /// <summary>Turns the menu's swipe gesture on or off.</summary>
        void EnableGestures(bool enable);

        /// <summary>Forgets the menu shell and the cached detail stacks (on sign-out).</summary>
        void ResetNavigationCache();
    }
}
