using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Android.OS;
using Autofac;
using Plugin.CurrentActivity;
using ReactiveUI;
using SellaNia.Droid;
using SellaNia.Identity;
using SellaNia.Settings;
using SellaNia.Settings.Impl;
using SellaNia.Utils.Constants;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using ZENLANIX.Auth.Api.Client;
using ZENLANIX.Auth.Settings;
using ZENLANIX.Auth.Settings.Impl;
using ZENLANIX.Auth.XamarinForms.Pages;

namespace SellaNia.Tests
{
    /// <summary>
    /// Points the app's data folder (SELLANIA_DATA_DIR) at one temp folder for this test run.
    /// Tests that touch stored data call Ensure() first and join the StoredData collection, which
    /// runs them one at a time.
    /// </summary>
    public static class TestDataDir
    {
        public const string Collection = "StoredData";

        static readonly Lazy<string> _dir = new Lazy<string>(() =>
        {
            var dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "sellania-tests-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("SELLANIA_DATA_DIR", dir);
            return dir;
        });

        public static string Ensure() => _dir.Value;
    }

    [CollectionDefinition(TestDataDir.Collection)]
    public class StoredDataCollection
    {
    }

    /// <summary>
    /// The app's main thread for the tests: Forms.Init on a thread of its own, which then runs the
    /// main Looper; each test's body runs there, as a tap would.
    /// </summary>
    static class MainThread
    {
        static readonly Lazy<Looper> Looper = new Lazy<Looper>(() =>
        {
            var ready = new TaskCompletionSource<Looper>();
            var thread = new Thread(() =>
            {
                Forms.Init(new Android.App.Activity(), null);
                ready.SetResult(Android.OS.Looper.MainLooper);
                Android.OS.Looper.MainLooper.Loop();
            }) { IsBackground = true, Name = "main" };
            thread.Start();
            return ready.Task.Result;
        });

        public static Task Run(Func<Task> body)
        {
            var done = new TaskCompletionSource<bool>();
            Looper.Value.Post(async () =>
            {
                try
                {
                    await body();
                    done.SetResult(true);
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            });
            return done.Task;
        }

        /// <summary>
        /// Waits, letting the main loop run, until the condition holds; fails after a deadline
        /// long enough for a loaded machine and for the map's own 30-second refresh.
        /// </summary>
        public static async Task Until(Func<Task<bool>> condition, string what = "the app")
        {
            var deadline = DateTime.UtcNow.AddSeconds(60);
            while (!await condition())
            {
                Assert.True(DateTime.UtcNow < deadline, "Timed out waiting for " + what + ".");
                await Task.Delay(20);
            }
        }

        public static Task Until(Func<bool> condition, string what = "the app") => Until(() => Task.FromResult(condition()), what);
    }

    /// <summary>
    /// The program as Android starts it (stubs/AndroidHost: FCApplication, the launcher
    /// SplashScreen, MainActivity) on the tests' main thread, against the server stand-in
    /// (SELLANIA_SERVER); a test taps its pages as a user does.
    /// </summary>
    static class TheApp
    {
        public const string Email = "omar@northwind.test", Password = "Omar2024!";

        public static string Server => Environment.GetEnvironmentVariable("SELLANIA_SERVER")
            ?? throw new InvalidOperationException("Start stubs/server and set SELLANIA_SERVER (.ci/run does both).");

        /// <summary>The container FCApplication built.</summary>
        public static IContainer Container => FCApplication.Container;

        public static Page OnScreen => Platform.PageOnScreen;

        public static RecordedUserDialogs Dialogs => (RecordedUserDialogs)UserDialogs.Instance;

        /// <summary>
        /// Starts the program on a phone nobody has signed in on; with <paramref name="signIn"/>,
        /// Omar of Northwind first signs in on the login page (and accepts the terms the first
        /// time), which leaves the app on his map. Runs the body, and closes the program as the
        /// user leaves it.
        /// </summary>
        public static Task Run(bool signIn, Func<Task> body) => MainThread.Run(async () =>
        {
            NobodySignedIn();
            await Started(async () =>
            {
                if (signIn)
                    await SignIn(Email, Password, toMap: true);
                await body();
            });
        });

        /// <summary>Starts the program again with what the phone holds from the last run (and what <paramref name="stored"/> stores), runs the body and closes it.</summary>
        public static Task Restart(Func<Task> body, Action stored = null) => MainThread.Run(async () =>
        {
            stored?.Invoke();
            await Started(body);
        });

        static async Task Started(Func<Task> body)
        {
            var scheduler = RxApp.MainThreadScheduler;
            FirstPage = null;
            EventHandler shown = (sender, e) => FirstPage ??= OnScreen;
            Platform.PageOnScreenChanged += shown;
            try
            {
                AndroidHost.Program.Start(typeof(FCApplication).Assembly);
                await MainThread.Until(() => FirstPage != null, "the first page");
                await body();
            }
            finally
            {
                Platform.PageOnScreenChanged -= shown;
                await Close();
                RxApp.MainThreadScheduler = scheduler;
            }
        }

        /// <summary>The first page the program put on screen.</summary>
        public static Page FirstPage { get; private set; }

        /// <summary>Waits until a page of the type is on screen.</summary>
        public static async Task<T> Current<T>() where T : Page
        {
            await MainThread.Until(() => OnScreen is T, typeof(T).Name);
            return (T)OnScreen;
        }

        /// <summary>Waits for the next alert shown after the dialogs counted in <paramref name="seen"/>.</summary>
        public static async Task<ShownDialog> NextAlert(int seen)
        {
            ShownDialog alert = null;
            await MainThread.Until(() => (alert = Dialogs.Shown.Skip(seen).FirstOrDefault(x => x.Kind == "Alert")) != null, "an alert");
            return alert;
        }

        /// <summary>Asserts that the web view shows one of the app's assets, which is there to be read.</summary>
        public static void ShowsAnAsset(WebView view)
        {
            var url = ((UrlWebViewSource)view.Source).Url;
            const string assets = "file:///android_asset/";
            Assert.StartsWith(assets, url);
            using (Android.App.Application.Context.Assets.Open(url.Substring(assets.Length)))
            {
            }
        }

        /// <summary>
        /// Signs in from the login screen and waits until it has been left; <paramref name="toMap"/>,
        /// until the map is on screen, accepting the terms the first time.
        /// </summary>
        public static async Task SignIn(string email, string password, bool toMap = false)
        {
            var login = await Current<LoginPage>();
            login.FindByName<Entry>("EmailEntry").Text = email;
            login.FindByName<Entry>("PasswordEntry").Text = password;
            var button = login.FindByName<Button>("LoginButton");
            await MainThread.Until(() => button.IsEnabled, "the login button");
            button.SendClicked();
            await MainThread.Until(() => OnScreen != login, "the login page to be left");
            if (!toMap)
                return;
            await MainThread.Until(() => OnScreen is TermsPage || OnScreen is SellaNia.UI.Pages.TrackingMapPage, "the terms or the map");
            if (OnScreen is TermsPage)
                await AcceptTerms();
            await Current<SellaNia.UI.Pages.TrackingMapPage>();
        }

        /// <summary>Accepts each term shown, until another page comes.</summary>
        public static async Task AcceptTerms()
        {
            await MainThread.Until(() => OnScreen is TermsPage, "the terms");
            while (OnScreen is TermsPage terms)
            {
                terms.FindByName<Button>("AcceptButton").SendClicked();
                await MainThread.Until(() => OnScreen != terms, "the next page after a term");
            }
        }

        /// <summary>
        /// Once the requests in flight are answered, closes the activity as the user leaves the
        /// app; its pages go off screen.
        /// </summary>
        static async Task Close()
        {
            var quiet = 0;
            await MainThread.Until(() => (quiet = Volatile.Read(ref _requests) == 0 ? quiet + 1 : 0) == 5, "the requests in flight");
            CrossCurrentActivity.Current.Activity?.Finish();
            await MainThread.Until(() => OnScreen == null, "the app to close");
        }

        /// <summary>HTTP requests in flight, counted by HttpClient's own activities.</summary>
        static int _requests;

        static TheApp() => ActivitySource.AddActivityListener(new ActivityListener
        {
            ShouldListenTo = source => source.Name == "System.Net.Http",
            Sample = (ref ActivityCreationOptions<ActivityContext> options) => ActivitySamplingResult.AllData,
            ActivityStarted = _ => Interlocked.Increment(ref _requests),
            ActivityStopped = _ => Interlocked.Decrement(ref _requests),
        });

        /// <summary>
        /// A phone nobody has signed in on, as far as the app's stored settings go: no session (nor
        /// the map's start view that a sign-out clears with it), no environment or data center
        /// chosen (the container's build picks them, as at a first start), nothing remembered on
        /// the login screen.
        /// </summary>
        static void NobodySignedIn()
        {
            TestDataDir.Ensure();
            var stored = Acr.Settings.CrossSettings.Current.Bind<DefaultSettings>();
            (stored.EnvironmentDescription, stored.ActiveDataCenter, stored.LastDomain) = (null, null, null);
            (stored.RememberMe, stored.LastEmail) = (false, string.Empty);
            var user = Acr.Settings.CrossSettings.Current.Bind<UserSettings>();
            (user.Email, user.AppModel, user.InitialPosition, user.InitialMapBounds) = (null, null, null, null);
        }

        /// <summary>
        /// The program's container, built from PlatformModule as FCApplication builds it, with the
        /// addresses App sets at start, and Omar of Northwind (client 10021, around Chicago)
        /// signed in as App signs a user in after the sign-in screens: with the tokens the auth
        /// API of his data center issued, and his client's map items loaded. A test may register
        /// its own recorders last, in place of the program's.
        /// </summary>
        internal static async Task<IContainer> SignedIn(Action<ContainerBuilder> alsoRegister = null)
        {
            NobodySignedIn();
            var builder = new ContainerBuilder();
            builder.RegisterModule<PlatformModule>();
            alsoRegister?.Invoke(builder);
            var container = builder.Build();
            var defaults = container.Resolve<IDefaultSettings>();
            var settings = container.Resolve<IAppSettings>();
            settings.Environment = defaults.EnvironmentDescription;
            settings.ApiBaseUrl = settings.MapApiBaseUrl = settings.AuthenticationApiBaseUrl = defaults.ActiveDataCenter?.Value;
            // In the foreground, as App.OnStart leaves it: a program that a test started and
            // closed stored the background.
            settings.IsAppInBackground = false;

            var auth = new AuthClient(defaults.ActiveDataCenter.Value.Value);
            var user = await auth.Authenticate(Email, Password);
            var app = await auth.GetApplicationToken(user.UserId, AppConstants.SellaNiaAppId, "10021", user.Email, user.AuthenticationCode);
            // The domain of his client, as his sign-in stores it.
            defaults.LastDomain = "sellania";
            container.Resolve<IUser>().SignIn(user.Email, app, new SellaNia.Settings.AuthenticationModel
            {
                UserId = user.UserId, Email = user.Email, FirstName = user.FirstName, LastName = user.LastName, AuthenticationCode = user.AuthenticationCode
            }, false);
            // What the sign-in loads before the map opens (App.SetupInitialStateAsync): the
            // client's assets and POIs, kept on the phone for the next start.
            await container.Resolve<SellaNia.Services.IAssetPoiService>().GetAllMapItems();
            return container;
        }
    }

    /// <summary>
    /// Answers every call with an empty value (a finished task, an observable that never emits, or
    /// the type's default) and records each call, a generic method's under its name with its type
    /// arguments (e.g. "Push&lt;AccountCreatedViewModel&gt;").
    /// </summary>
    public class RecordedCalls : DispatchProxy
    {
        public System.Collections.Generic.List<(string Method, object[] Args)> Calls { get; } = new System.Collections.Generic.List<(string, object[])>();

        public static T For<T>() where T : class => Create<T, RecordedCalls>();

        public static System.Collections.Generic.List<(string Method, object[] Args)> Of(object proxy) => ((RecordedCalls)proxy).Calls;

        protected override object Invoke(MethodInfo method, object[] args)
        {
            lock (Calls)
                Calls.Add((method.IsGenericMethod ? $"{method.Name}<{string.Join(",", method.GetGenericArguments().Select(t => t.Name))}>" : method.Name, args));
            var type = method.ReturnType;
            if (type == typeof(Task))
                return Task.CompletedTask;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
                return typeof(Task).GetMethod(nameof(Task.FromResult)).MakeGenericMethod(type.GenericTypeArguments).Invoke(null, new[] { Default(type.GenericTypeArguments[0]) });
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IObservable<>))
                return typeof(System.Reactive.Linq.Observable).GetMethods().First(m => m.Name == "Never" && m.GetParameters().Length == 0).MakeGenericMethod(type.GenericTypeArguments).Invoke(null, null);
            return Default(type);
        }

        static object Default(Type type) => type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
    }
}
