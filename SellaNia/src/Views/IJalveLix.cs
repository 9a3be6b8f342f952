/*
 * Declares a navigable content view: string source, user agent and base URL properties, read-only
 * navigation state flags, back, forward and refresh commands, and events for navigation start,
 * completion, an int error and content load.
 */
using System;
using Xamarin.Forms;

namespace SellaNia.Views
{
    public interface IJalveLix
    {

        event EventHandler<WebViewHandlerDelegate> OnNavigationStarted;
        event EventHandler<bool> OnNavigationCompleted;
        event EventHandler<int> OnNavigationError;
        event EventHandler OnContentLoaded;

        string Source { get; set; }
        string UserAgent { get; set; }
        string BaseUrl { get; set; }
        bool Navigating { get; }
        bool CanGoBack { get; }
        bool CanGoForward { get; }

        void GoBack();
        void GoForward();
        void Refresh();
    }
}
