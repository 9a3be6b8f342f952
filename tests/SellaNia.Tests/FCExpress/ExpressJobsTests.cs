/*
 * Drives the app's sign-up and device jobs end to end through its real pages, each test starting
 * inside TheApp.Run with nobody signed in. Each step waits for a page with TheApp.Current, fills
 * or taps views found through Views and ById, and polls view-model state with MainThread.Until,
 * since loading and server calls finish asynchronously. SignedUp creates an account and device
 * directly through the provisioning repository. FirstSignIn then reads that account's password
 * from the test server's mail endpoint, signs in and replaces the password, so later steps start
 * from the page that follows a password change. Tests share TheApp's container and environment, so
 * anything a test redirects, such as the API URL or the camera variable, is put back in a finally
 * block.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Autofac;
using BigGustave;
using SellaNia.Repositories;
using SellaNia.Settings;
using SellaNia.UI.Controllers;
using SellaNia.UI.Pages;
using SellaNia.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xunit;
using ZENLANIX.Auth.ViewModels;
using ZENLANIX.Auth.XamarinForms.Pages;
using ZentaTro.SellaNia.API.Contracts;
using ZXing;

namespace SellaNia.Tests
{
    /// <summary>
    /// The FCExpress brand's jobs, in its build alone (-p:Brand=FCExpress): its users are new
    /// customers, who sign up with an unprovisioned device of the server stand-in and read their
    /// first password in the welcome mail.
    /// </summary>
    [Collection(TestDataDir.Collection)]
    public class ExpressJobsTests
    {
        [Fact]
        public Task ANewCustomerSignsUpWithADeviceAndSignsInWithTheMailedPassword() => TheApp.Run(signIn: false, async () =>
        {
            var login = await TheApp.Current<LoginPage>();
            // The get-started button is found by its bound command rather than an AutomationId,
            // and Single throws if no button or several buttons use it. Its parent container must
            // be visible for the sign-up path to be offered at all.
            var getStarted = Views(login).OfType<Button>().Single(b => b.Command == ((LoginViewModel)login.BindingContext).GetStarted);
            Assert.True(((View)getStarted.Parent).IsVisible);
            getStarted.SendClicked();

            var info = await TheApp.Current<EnterAccountInfoPage>();
            ((Entry)ById(info, "businessNameField")).Text = "Ann's Deliveries";
            ((Entry)ById(info, "contactNameField")).Text = "Ann Baker";
            ((Entry)ById(info, "emailField")).Text = "ann@deliveries.test";
            ((Entry)ById(info, "streetNumberField")).Text = "233 S Wacker Dr";
            ((Entry)ById(info, "cityField")).Text = "Chicago";
            // The first picker in logical-tree order is taken as the country and the second as the
            // state. The countries load asynchronously, so the test waits for items before
            // selecting one.
            var pickers = Views(info).OfType<Picker>().ToList();
            await MainThread.Until(() => pickers[0].Items.Count > 0, "the countries");
            pickers[0].SelectedIndex = pickers[0].Items.IndexOf("United States");
            // The state picker counts as ready only once it is both visible and filled, which
            // follows choosing the country.
            await MainThread.Until(() => pickers[1].IsVisible && pickers[1].Items.Count > 0, "the states");
            pickers[1].SelectedIndex = pickers[1].Items.IndexOf("Illinois");
            // A zip code one digit short is refused by the address check.
            var postalCode = (Entry)ById(info, "postalCodeField");
            // Four digits where five are expected, so the continue step below fails the address
            // check.
            postalCode.Text = "6060";
            var next = (Button)ById(info, "continueButton");
            // An address with capitals is an email address too.
            var email = (Entry)ById(info, "emailField");
            // Mixed case must keep the continue button enabled and leave the entry's colour at
            // Color.Default, as the next two asserts check.
            email.Text = "Ann@Deliveries.test";
            Assert.True(next.IsEnabled);
            Assert.Equal(Color.Default, email.TextColor);
            email.Text = "ann@deliveries.test";
            // The dialog count is taken before the click, so NextAlert considers only dialogs
            // shown after it.
            var seen = TheApp.Dialogs.Shown.Count;
            next.SendClicked();
            Assert.Equal(((EnterAccountInfoViewModel)info.BindingContext).Strings.InvalidAddress, (await TheApp.NextAlert(seen)).Message);
            postalCode.Text = "60606";
            // The button has to be enabled again after the refused attempt before the second click
            // can go through.
            await MainThread.Until(() => next.IsEnabled, "the continue button");
            next.SendClicked();

            // Here the barcode is typed into the field; the scanning path is covered by the third
            // test.
            var add = await TheApp.Current<AddDevicePage>();
            ((Entry)ById(add, "barcodeField")).Text = "AT-500001";
            ((Button)ById(add, "addButton")).SendClicked();
            // The account-created page has exactly one button, which leads on toward sign-in.
            var created = await TheApp.Current<AccountCreatedPage>();
            Views(created).OfType<Button>().Single().SendClicked();

            // Her device reports, so her first sign-in opens the map over it.
            await FirstSignIn("ann@deliveries.test");
            var map = await TheApp.Current<TrackingMapPage>();
            // The provisioning repository must now list exactly one device, the one entered at
            // sign-up.
            Assert.Equal("AT-500001", (await TheApp.Container.Resolve<IProvisioningWebRepoImpl>().GetDevicesAsync()).Single().DeviceId);

            // A POI whose save loses the connection says it was not added.
            var tracking = (TrackingMapViewModel)map.BindingContext;
            // A long click drops a pin whose address is looked up asynchronously, hence the wait
            // before the new-POI form is opened.
            map.FindByName<FCGoogleMap>("FCMapInstance").SendMapLongClicked(new Position(41.887093, -87.640399));
            await MainThread.Until(() => tracking.DroppedLocationPinViewModel?.Address != null, "the dropped pin's address");
            tracking.NavigateToAddNewPoiCommand.Execute(null);
            var form = (AddNewPoiViewModel)(await TheApp.Current<AddNewPoiPage>()).BindingContext;
            form.PoiTitleText = "Ann's yard";
            // The form's continue is enabled only once the title is accepted, so the failing save
            // below has otherwise valid input.
            await MainThread.Until(() => form.IsContinueEnabled, "a free name");
            var settings = TheApp.Container.Resolve<IAppSettings>();
            var api = settings.ApiBaseUrl;
            // With a loopback address on port 1 the save request cannot connect; the real URL is
            // kept in api.
            settings.ApiBaseUrl = "http://127.0.0.1:1";
            try
            {
                seen = TheApp.Dialogs.Shown.Count;
                form.ContinueCommand.Execute(null);
                // Only dialogs after seen are searched, so an earlier dialog with the same message
                // cannot satisfy the wait.
                await MainThread.Until(() => TheApp.Dialogs.Shown.Skip(seen).Any(d => d.Message == form.Strings.AddPoiErrorMsg), "the error");
            }
            finally
            {
                // The settings object belongs to the shared container, so the real URL must come
                // back even if the wait times out.
                settings.ApiBaseUrl = api;
            }
        });

        [Fact]
        public Task AFirstSignInWhoseDeviceNeverReportedShowsTheTutorialAndWaitsForTheDevice() => TheApp.Run(signIn: false, async () =>
        {
            // The account and device are created directly, and this device has never reported, so
            // the first sign-in leads to the tutorial instead of the map.
            await SignedUp("bo@couriers.test", "AT-500003");
            await FirstSignIn("bo@couriers.test");

            var tutorial = await Tutorial();
            // Each of the tutorial's three pages is passed with its own button; the last one leads
            // to the page that waits for the device.
            tutorial.FindByName<Button>("btnPage1NextCap").SendClicked();
            tutorial.FindByName<Button>("btnPage2NextCap").SendClicked();
            tutorial.FindByName<Button>("btnPage3DoneCap").SendClicked();
            await TheApp.Current<ConnectingDevicePage>();

            // The device, installed, reports for the first time.
            using (var http = new HttpClient())
                (await http.PostAsync($"{TheApp.Server}/devices/AT-500003/report", null)).EnsureSuccessStatusCode();
            // Only the report posted to the server moves the app from the connecting page to the
            // connected page; DoneCommand then opens the map.
            var connected = await TheApp.Current<DeviceConnectedPage>();
            ((DeviceConnectedViewModel)connected.BindingContext).DoneCommand.Execute(null);
            await TheApp.Current<TrackingMapPage>();
        });

        [Fact]
        public Task ACustomerAddsADeviceByScanningItsBarcodeAndDeletesIt() => TheApp.Run(signIn: false, async () =>
        {
            await SignedUp("cy@haulage.test", "AT-500005");
            await FirstSignIn("cy@haulage.test");
            await TheApp.Current<TrackingMapPage>();
            // The menu's view model comes from the master side of the MasterDetailPage, and the
            // Settings item is matched by its localized text.
            var menu = (MenuViewModel)((MasterDetailPage)Application.Current.MainPage).Master.BindingContext;
            menu.MenuItemList.Single(i => i.Text == menu.Strings.Settings).Command.Execute(null);
            var settings = (SettingsViewModel)(await TheApp.Current<SettingsPage>()).BindingContext;
            // The devices entry must be shown for this account before it is opened.
            Assert.True(settings.IsDevicesVisible);
            settings.NavigateToDevices.Execute(null);

            var list = await TheApp.Current<DevicesListPage>();
            var devices = (DevicesListViewModel)list.BindingContext;
            // At first only the device from sign-up is listed.
            await MainThread.Until(() => devices.DevicesList?.Count == 1, "the devices");
            // The list page's single toolbar item opens the add-device page.
            list.ToolbarItems.Single().Command.Execute(null);

            // The camera sees the barcode on the new device's box.
            var add = await TheApp.Current<AddDevicePage>();
            // The barcode picture is written into the test data folder, and SELLANIA_CAMERA points
            // the app's camera at that file while it is set.
            var picture = Path.Combine(TestDataDir.Ensure(), "barcode.png");
            // ZXing renders the id as a 400 by 120 CODE_128 image with four bytes per pixel.
            var barcode = new BarcodeWriterPixelData { Format = BarcodeFormat.CODE_128, Options = { Width = 400, Height = 120 } }.Write("AT-500002");
            var png = PngBuilder.Create(barcode.Width, barcode.Height, false);
            // For pixel i the bytes at 4i, 4i+1 and 4i+2 are blue, green and red, so they are
            // passed to SetPixel reversed; alpha is dropped because the PNG was built without it.
            // The position is x = i % Width and y = i / Width, so with width 400, i = 401 is x 1,
            // y 1.
            for (var i = 0; i < barcode.Width * barcode.Height; i++)
                png.SetPixel(barcode.Pixels[4 * i + 2], barcode.Pixels[4 * i + 1], barcode.Pixels[4 * i], i % barcode.Width, i / barcode.Width);
            File.WriteAllBytes(picture, png.Save());
            Environment.SetEnvironmentVariable("SELLANIA_CAMERA", picture);
            try
            {
                var id = (Entry)ById(add, "barcodeField");
                // The barcode read off the picture fills barcodeField, which is what the wait
                // checks for.
                await MainThread.Until(() => id.Text == "AT-500002", "the barcode read");
            }
            finally
            {
                // Cleared in finally so later camera use does not keep reading this picture.
                Environment.SetEnvironmentVariable("SELLANIA_CAMERA", null);
            }
            ((Button)ById(add, "addButton")).SendClicked();

            // Added, the tutorial shows how to install it; skipped, the list has it.
            ((TutorialViewModel)(await Tutorial()).BindingContext).SkipCommand.Execute(null);
            list = await TheApp.Current<DevicesListPage>();
            // Once the tutorial is skipped, the list must hold both devices.
            await MainThread.Until(() => ((DevicesListViewModel)list.BindingContext).DevicesList?.Count == 2, "the new device listed");
            var view = list.FindByName<ListView>("DevicesListView");
            // Selecting the new device in the ListView opens its details page.
            view.SelectedItem = ((DevicesListViewModel)list.BindingContext).DevicesList.Single(d => d.DeviceId == "AT-500002");

            var details = await TheApp.Current<DeviceDetailsPage>();
            // The confirm answer is queued before the delete command that shows the dialog.
            TheApp.Dialogs.AnswerNextConfirm(true);
            details.ToolbarItems.Single().Command.Execute(null);
            list = await TheApp.Current<DevicesListPage>();
            // Comparing against true keeps a null list from passing; only the sign-up device may
            // remain.
            await MainThread.Until(() => ((DevicesListViewModel)list.BindingContext).DevicesList?.Select(d => d.DeviceId).SequenceEqual(new[] { "AT-500005" }) == true, "the device deleted");
        });

        /// <summary>A customer signed up on this phone, with the device, as the add-device page signs one up.</summary>
        static Task SignedUp(string email, string deviceId) => TheApp.Container.Resolve<IProvisioningWebRepoImpl>().CreateExpressUser(new AccountUser
        {
            Name = "Fleet of " + email, ContactName = "Pat Lee", Email = email, Street = "233 S Wacker Dr", City = "Chicago", Province = "IL", Country = "USA", PostalCode = "60606"
        }, deviceId);

        /// <summary>Signs in with the password of the welcome mail (in the stand-in's mailbox), and changes it as asked.</summary>
        static async Task FirstSignIn(string email)
        {
            using (var http = new HttpClient())
            {
                // The mail endpoint returns the account's mails as a JSON array of strings, and
                // Last takes the most recent one.
                var mails = Newtonsoft.Json.JsonConvert.DeserializeObject<string[]>(await http.GetStringAsync($"{TheApp.Server}/mail/{email}"));
                // The regex captures the run of non-space characters between "password is " and
                // the next semicolon.
                await TheApp.SignIn(email, Regex.Match(mails.Last(), @"password is (\S+);").Groups[1].Value);
            }
            var form = (ChangePasswordViewModel)(await TheApp.Current<ChangePasswordPage>()).BindingContext;
            // The password policy loads asynchronously, and the new password is judged against it
            // only once it is there.
            await MainThread.Until(() => form.PasswordPolicy != null, "the password policy");
            // One chained assignment gives both fields the same value, which must satisfy the
            // policy before UpdatePassword can execute.
            form.NewPassword = form.NewPasswordConfirm = "Express2025x";
            await MainThread.Until(() => form.UpdatePassword.CanExecute(null), "the new password to be taken");
            form.UpdatePassword.Execute(null);
        }

        /// <summary>Waits for the tutorial, whose step on screen is one of its pages.</summary>
        static async Task<TutorialPage> Tutorial()
        {
            // Each tutorial step is a page inside the TutorialPage, so the parent of the page on
            // screen is checked. The null-conditional keeps the poll from throwing while nothing
            // is on screen.
            await MainThread.Until(() => TheApp.OnScreen?.Parent is TutorialPage, "the tutorial");
            return (TutorialPage)TheApp.OnScreen.Parent;
        }

        /// <summary>
        /// Single throws when the automation id is missing or used twice on the page.
        /// </summary>
        static View ById(Element page, string automationId) => Views(page).Single(v => v.AutomationId == automationId);

        /// <summary>
        /// Walks the logical tree depth first: each child that is a View yields itself and then its
        /// descendants, while any other element yields only its descendants.
        /// </summary>
        static System.Collections.Generic.IEnumerable<View> Views(Element element) =>
            ((IElementController)element).LogicalChildren.SelectMany(child => (child is View view ? new[] { view } : new View[0]).Concat(Views(child)));
    }
}
