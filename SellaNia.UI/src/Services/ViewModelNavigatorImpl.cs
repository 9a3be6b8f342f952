/*
 * Maps view model types to Xamarin.Forms pages and drives navigation inside a single master-detail
 * shell. Pages are found by a naming convention from the view model's full name, both are resolved
 * from the Autofac scope, and the view model becomes the page's binding context, optionally after
 * calling its one-argument Init. InitNavigation builds the shell once and keeps it, SetRoot swaps
 * the detail using a cache of root navigation pages keyed by page type name, and Push and the Pop
 * methods act on the detail's navigation stack. Each navigation to a view model is first announced
 * on an observable of its type.
 */
using System;
using System.Windows.Input;
using System.Linq;
using SellaNia.Services.Navigation;
using Autofac;
using System.Reflection;
using System.ComponentModel;
using Xamarin.Forms;
using SellaNia.ViewModels;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using SellaNia.UI.Pages;

namespace SellaNia.UI.Services
{
    public class ViewModelNavigatorImpl : IViewModelNavigator
    {
        private readonly ILifetimeScope scope;
        /// <summary>
        /// Root navigation pages keyed by page type full name; SetRoot reuses them when loadCached
        /// is true.
        /// </summary>
        Dictionary<string, NavigationPage> RootPages;      

        Subject<Type> _viewModelNavigatedTo { get; } = new Subject<Type>();

        /// <summary>
        /// The shell built by InitNavigation, kept even when it is not the application's main page.
        /// </summary>
        MasterDetailPage MasterDetailPage;

        MasterDetailPage CurrentMasterDetailPage => Application.Current.MainPage as MasterDetailPage;

        public IObservable<Type> WhenViewModelNavigatedTo() => _viewModelNavigatedTo.AsObservable();

        public ViewModelNavigatorImpl(ILifetimeScope scope)
        {
            this.scope = scope;
            RootPages = new Dictionary<string, NavigationPage>();
        }
        public MasterDetailPage InitNavigation<TViewModel>(object args = null, bool isGestureEnabled = true) where TViewModel : INotifyPropertyChanged
        {
            // Published before any page is resolved, so subscribers hear of the navigation even if
            // resolution then throws.
            OnNavigateToViewModel(typeof(TViewModel));
            // Once built, the shell is reused: the menu is hidden and args and isGestureEnabled
            // are ignored.
            if (MasterDetailPage != null)
            {
                MasterDetailPage.IsPresented = false;
                return MasterDetailPage;
            }
            var masterPage = ResolvePage<MenuViewModel>();
            var tViewModelPage = ResolvePage<TViewModel>(args);
            var tViewModelPageNavigation = new NavigationPage(tViewModelPage)
            {
                BarBackgroundColor = Color.FromHex(App.MainTheme.NavigationBarBackground),
                BarTextColor = Color.FromHex(App.MainTheme.NavigationBarTitle)
            };
            RootPages.Add(tViewModelPage.GetType().FullName, tViewModelPageNavigation);
            MasterDetailPage = new MasterDetailPage
            {
                Master = masterPage,
                Detail = tViewModelPageNavigation,
                IsGestureEnabled = isGestureEnabled
            };
            return MasterDetailPage;
        }
        public void SetRoot<TViewModel>(object args = null, bool loadCached = true) where TViewModel : INotifyPropertyChanged
        {
            var viewModelType = typeof(TViewModel);
            OnNavigateToViewModel(viewModelType);
            // Gives the same string as the page type name used as the cache key when the page is
            // created below.
            var pageName = ViewModelToPageName(viewModelType.FullName);
            NavigationPage navigationPage;

            if (loadCached && RootPages.ContainsKey(pageName))
            {
                navigationPage = RootPages[pageName];
                if(navigationPage.Navigation.NavigationStack.Count > 1)
                {
                    // Not awaited; the cached root is reattached straight away while the pop may
                    // still be running.
                    navigationPage.Navigation.PopToRootAsync();
                }
            }
            else
            {
                var tViewModelPage = ResolvePage<TViewModel>(args);

                navigationPage = new NavigationPage(tViewModelPage)
                {
                    BarBackgroundColor = Color.FromHex(App.MainTheme.NavigationBarBackground),
                    BarTextColor = Color.FromHex(App.MainTheme.NavigationBarTitle)
                };

                if (RootPages.ContainsKey(tViewModelPage.GetType().FullName))
                {
                    RootPages.Remove(tViewModelPage.GetType().FullName);
                }
                RootPages.Add(tViewModelPage.GetType().FullName, navigationPage);
            }

            if (CurrentMasterDetailPage != null)
            {
                // A cached navigation page may still carry the parent it was shown in before, so
                // it is detached before becoming the new detail.
                if (navigationPage.Parent != null)
                {
                    navigationPage.Parent = null;
                }
                CurrentMasterDetailPage.Detail = navigationPage;
            }
            else if (CurrentMasterDetailPage == null && pageName == "SellaNia.UI.Pages.TrackingMapPage")
            {
                Application.Current.MainPage = MasterDetailPage;
            }
            else
            {
                Application.Current.MainPage = navigationPage;
            }
        }
        public async Task Push<TViewModel>(object args = null, bool animated = true) where TViewModel : INotifyPropertyChanged
        {
            OnNavigateToViewModel(typeof(TViewModel));
            var page = ResolvePage<TViewModel>(args);
            MasterDetailPage masterDetailPage = CurrentMasterDetailPage;
            // With no master-detail as main page, the page is resolved but never shown.
            if(masterDetailPage != null)
            {
                await masterDetailPage.Detail.Navigation.PushAsync(page, animated);
            }
        }
        public async Task<Page> Pop()
        {
            MasterDetailPage masterDetailPage = CurrentMasterDetailPage;

            if(masterDetailPage!=null)
            {
                await masterDetailPage.Detail.Navigation.PopAsync();
            }
            // Returns the detail navigation page, not the popped page.
            return CurrentMasterDetailPage?.Detail;
        }
        public async Task PopAll()
        {
            MasterDetailPage masterDetailPage = CurrentMasterDetailPage;

            if(masterDetailPage!=null)
            {
                await masterDetailPage.Detail.Navigation.PopToRootAsync();
            }
        }
        public async Task PopAllUntil(string navPageFullName)
        {
            int startingPopAt = 0;
            int count = 0;

            // Assumes a master-detail is the main page. Example: stack [A,B,C,D,E] with target B
            // scans D then C, leaving startingPopAt 2 and count 2; the root and top are never
            // compared.
            var navigation = CurrentMasterDetailPage.Detail.Navigation;
            var pageStack = navigation.NavigationStack;

            for (int i = pageStack.Count - 2; i > 0; i--)
            {
                if (pageStack[i].GetType().FullName == navPageFullName)
                    break;
                else
                {
                    startingPopAt = i;
                    count++;
                }
            }

            for (int i = 0; i < count; i++)
            {
                // Removes at the same index each time, so it relies on the pages above moving down
                // into it; the final pop then removes the top page.
                navigation.RemovePage(pageStack[startingPopAt]);
            }

            await navigation.PopAsync();
        }
        public void HideMasterPage()
        {
            MasterDetailPage masterDetailPage = CurrentMasterDetailPage;
            if (masterDetailPage != null)
            {
                masterDetailPage.IsPresented = false;
            }
        }
        public void EnableGestures(bool enable)
        {
            // Acts on the stored shell, not on whatever is currently the main page.
            if (MasterDetailPage == null)
            {
                return;
            }
            MasterDetailPage.IsGestureEnabled = enable;
        }

        /// <summary>
        /// getArgs runs when the command executes, not when it is created; a null getArgs passes
        /// null args.
        /// </summary>
        public ICommand SetRootCommand<TViewModel>(Func<object> getArgs) where TViewModel : INotifyPropertyChanged => new Command(
            () => SetRoot<TViewModel>(getArgs?.Invoke(), loadCached: true)
        );
        public ICommand PushCommand<TViewModel>(Func<object> getArgs) where TViewModel : INotifyPropertyChanged => new Command(
            async () => await Push<TViewModel>(getArgs?.Invoke())
        );
        public ICommand PopCommand() => new Command(
            async () => await Pop()
        );

        public void ResetNavigationCache()
        {
            // After this, InitNavigation builds a new shell and SetRoot recreates every root page.
            RootPages = new Dictionary<string, NavigationPage>();
            MasterDetailPage = null;
        }

        private Page ResolvePage<TViewModel>(object args = null) where TViewModel : INotifyPropertyChanged
        {
            var viewModel = this.ResolveViewModel<TViewModel>(args);
            return ResolvePage(viewModel);
        }
        private bool IsInitMethod(MethodInfo method, Type argType)
        {
            var parameters = method.GetParameters();

            if (parameters.Length != 1)
            {
                return false;
            }

            return parameters.First().ParameterType == argType;
        }
        private Page ResolvePage(INotifyPropertyChanged viewModel)
        {
            var viewModelName = viewModel.GetType().FullName;
            var pageFullName = ViewModelToPageName(viewModelName);

            // A name without an assembly is looked up only in the calling assembly and the core
            // library, so pages must live there.
            var pageType = Type.GetType(pageFullName);

            if (pageType == null)
                throw new ArgumentException("No corresponding page found for viewmodel");

            var page = scope.Resolve(pageType) as Page;
            if (page == null)
                throw new ArgumentException("No page resolved for " + pageFullName);

            page.BindingContext = viewModel;

            return page;
        }
        private string ViewModelToPageName(string viewModel)
        {
            // Convention: "SellaNia.ViewModels.AboutViewModel" becomes
            // "SellaNia.UI.Pages.AboutPage". Every occurrence is replaced, so names containing
            // these words elsewhere map differently.
            return viewModel.Replace("SellaNia", "SellaNia.UI").Replace("ViewModel", "Page");
        }
        private TViewModel ResolveViewModel<TViewModel>(object args = null) where TViewModel: INotifyPropertyChanged
        {
            var tViewModel = scope.Resolve<TViewModel>();
            if(args != null)
            {
                // Only Init methods declared on the concrete type count, and the parameter type
                // must equal the argument's runtime type exactly; more than one match makes
                // SingleOrDefault throw.
                var initMethod = tViewModel.GetType().GetTypeInfo().GetDeclaredMethods("Init").SingleOrDefault(
                    x => IsInitMethod(x, args.GetType())
                );

                if(initMethod == null)
                {
                    throw new ArgumentException("No Init method on viewmodel");
                }

                // Runs after resolution and before the page is created, so Init sees the arguments
                // before binding begins.
                initMethod.Invoke(tViewModel, new [] {args});
            }
            return tViewModel;
        }
        private void OnNavigateToViewModel(Type viewModelType)
        {
            _viewModelNavigatedTo.OnNext(viewModelType);
        }
    }
}
