using System;
using Xamarin.Forms;

namespace SellaNia.Views
{
    /// <summary>
    /// Web view of the dashboard page: a Forms WebView whose string Source is the address to
    /// load, and whose navigation is reported through the IJalveLix events (started, which a
    /// handler may cancel; completed; error with the failed result's number; content loaded).
    /// UserAgent and BaseUrl are kept for the platform's web view.
    /// </summary>
    public class JalveLix : WebView, IJalveLix
    {
        public static new readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(string), typeof(JalveLix),
            propertyChanged: (view, oldValue, newValue) => ((WebView)view).Source = (string)newValue);
        public static readonly BindableProperty UserAgentProperty = BindableProperty.Create(nameof(UserAgent), typeof(string), typeof(JalveLix));
        public static readonly BindableProperty BaseUrlProperty = BindableProperty.Create(nameof(BaseUrl), typeof(string), typeof(JalveLix));

        public event EventHandler<WebViewHandlerDelegate> OnNavigationStarted;
        public event EventHandler<bool> OnNavigationCompleted;
        public event EventHandler<int> OnNavigationError;
        public event EventHandler OnContentLoaded;

        public JalveLix()
        {
            base.Navigating += (sender, e) =>
            {
                var request = new WebViewHandlerDelegate { Uri = e.Url };
                OnNavigationStarted?.Invoke(this, request);
                e.Cancel = request.Cancel;
                Navigating = !request.Cancel;
            };
            base.Navigated += (sender, e) =>
            {
                Navigating = false;
                if (e.Result == WebNavigationResult.Failure || e.Result == WebNavigationResult.Timeout)
                {
                    OnNavigationError?.Invoke(this, (int)e.Result);
                    return;
                }
                OnNavigationCompleted?.Invoke(this, e.Result == WebNavigationResult.Success);
                if (e.Result == WebNavigationResult.Success)
                    OnContentLoaded?.Invoke(this, EventArgs.Empty);
            };
        }

        public new string Source
        {
            get => (string)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public string UserAgent
        {
            get => (string)GetValue(UserAgentProperty);
            set => SetValue(UserAgentProperty, value);
        }

        public string BaseUrl
        {
            get => (string)GetValue(BaseUrlProperty);
            set => SetValue(BaseUrlProperty, value);
        }

        /// <summary>True from the start of a load until it ends.</summary>
        public new bool Navigating { get; private set; }

        public void Refresh() => Reload();
    }
}
