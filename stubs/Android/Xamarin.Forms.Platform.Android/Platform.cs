// Stand-in for Xamarin.Forms.Platform.Android's Platform: it shows the application's main page and
// tells pages when they come on screen and leave it (Appearing, Disappearing), as the renderers do
// on Android. On screen are the main page and, within it, a flyout page's flyout and detail and a
// navigation, carousel or tabbed page's current page. Each change of the main page, a detail or a
// current page is taken up once the main thread gets to it; PageOnScreen is then the innermost
// page shown. When the activity is destroyed, its pages leave the screen.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Xamarin.Forms.Platform.Android
{
    public class Platform
    {
        static Platform _current;
        readonly global::Xamarin.Forms.Application _application;
        List<Page> _shown = new List<Page>();
        bool _updatePosted;

        Platform(global::Xamarin.Forms.Application application)
        {
            _application = application;
            _application.PropertyChanged += OnChanged;
        }

        /// <summary>The page the user sees: the innermost page on screen.</summary>
        public static Page PageOnScreen { get; private set; }

        /// <summary>Raised on the main thread each time another page comes on screen.</summary>
        public static event EventHandler PageOnScreenChanged;

        internal static void Show(global::Xamarin.Forms.Application application)
        {
            if (_current?._application == application)
                return;
            if (_current != null)
                _current._application.PropertyChanged -= _current.OnChanged;
            _current = new Platform(application);
            _current.PostUpdate();
        }

        void OnChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName is "MainPage" or "CurrentPage" or "Detail" or "Flyout" or "Master")
                PostUpdate();
        }

        void PostUpdate()
        {
            if (_updatePosted)
                return;
            _updatePosted = true;
            Device.BeginInvokeOnMainThread(Update);
        }

        /// <summary>The activity that showed the application is destroyed: its pages leave the screen.</summary>
        internal static void Hide(global::Xamarin.Forms.Application application)
        {
            if (_current?._application != application)
                return;
            var platform = _current;
            _current = null;
            application.PropertyChanged -= platform.OnChanged;
            platform.Apply(new List<Page>());
        }

        void Update()
        {
            _updatePosted = false;
            if (_current != this)
                return;
            var shown = new List<Page>();
            Collect(_application.MainPage, shown);
            Apply(shown);
        }

        void Apply(List<Page> shown)
        {
            foreach (var page in _shown.Where(p => !shown.Contains(p)))
            {
                page.PropertyChanged -= OnChanged;
                page.SendDisappearing();
            }
            var appearing = shown.Where(p => !_shown.Contains(p)).ToList();
            foreach (var page in appearing)
                page.PropertyChanged += OnChanged;
            _shown = shown;
            foreach (var page in appearing)
                page.SendAppearing();
            if (shown.LastOrDefault() != PageOnScreen)
            {
                PageOnScreen = shown.LastOrDefault();
                PageOnScreenChanged?.Invoke(null, EventArgs.Empty);
            }
        }

        static void Collect(Page page, List<Page> shown)
        {
            if (page == null)
                return;
            shown.Add(page);
            if (page is FlyoutPage flyoutPage)
            {
                Collect(flyoutPage.Flyout, shown);
                Collect(flyoutPage.Detail, shown);
            }
            else if (page is IPageContainer<Page> container)
                Collect(container.CurrentPage, shown);
        }
    }
}
