/*
 * Drives the started program's side menu the way a user taps it: the test sets the menu list's
 * SelectedItem, then waits for the page that selection puts on screen. MenuList gets the list from
 * the master of the MasterDetailPage. Menu is that list's binding context and supplies the entry
 * texts, and Item looks up an entry by its text. The dashboard test decodes the token carried in
 * the dashboard's web link. The last test waits for the common state service's answer before it
 * checks that the entry is absent.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Autofac;
using Newtonsoft.Json.Linq;
using SellaNia.Models;
using SellaNia.Settings;
using SellaNia.StateServices;
using SellaNia.UI.Pages;
using SellaNia.ViewModels;
using SellaNia.Views;
using Xamarin.Forms;
using Xunit;

namespace SellaNia.Tests
{
    /// <summary>The side menu's Help and Dashboard entries of the started program.</summary>
    [Collection(TestDataDir.Collection)]
    public class MenuJobsTests
    {
        static ListView MenuList => ((MasterDetailPage)Application.Current.MainPage).Master.FindByName<ListView>("lvMenuItems");

        static MenuViewModel Menu => (MenuViewModel)MenuList.BindingContext;

        /// <summary>
        /// SingleOrDefault gives null when no entry has the text, which the last test relies on,
        /// and throws if two entries share the same text.
        /// </summary>
        static SellaNiaMenuItem Item(string text) => MenuList.ItemsSource.Cast<SellaNiaMenuItem>().SingleOrDefault(i => i.Text == text);

        [Fact]
        public Task HelpFromTheMenuOpensTheHelpPagesShipped() => TheApp.Run(signIn: true, async () =>
        {
            MenuList.SelectedItem = Item(Menu.Strings.Help);

            TheApp.ShowsAnAsset((await TheApp.Current<HelpPage>()).FindByName<WebView>("HelpWebView"));
        });

        [Fact]
        public Task TheDashboardFromTheMenuOpensItsPageWithTheUsersTokenLink() => TheApp.Run(signIn: true, async () =>
        {
            // The entry comes once the client's dashboard page is known.
            await MainThread.Until(() => Item(Menu.Strings.DashboardTitle) != null, "the dashboard's entry");
            MenuList.SelectedItem = Item(Menu.Strings.DashboardTitle);

            var web = (await TheApp.Current<DashboardPage>()).FindByName<JalveLix>("DashboardWebView");
            var user = TheApp.Container.Resolve<IUserSettings>();
            var link = TheApp.Server + "/na/web?token=";
            JObject Token() => JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(web.Source.Substring(link.Length))));
            // The && keeps Token from parsing a Source without the link prefix. Matching the
            // stored refresh token ensures the link carries the current session's token, not an
            // earlier one.
            await MainThread.Until(() => web.Source?.StartsWith(link) == true && (string)Token()["user"]["refreshToken"] == user.AppModel.RefreshToken, "the token link");
            Assert.Equal(TheApp.Email, (string)Token()["user"]["email"]);
        });

        [Fact]
        public Task AUserOfAClientWithoutADashboardHasNoEntryForIt() => TheApp.Run(signIn: false, async () =>
        {
            var answered = false;
            using var _ = TheApp.Container.Resolve<ICommonStateService>().WhenDidSetAllCcms.Subscribe(x => answered = true);
            // Sofia's client, Transportes del Valle, has no dashboard.
            await TheApp.SignIn("sofia@delvalle.test", "Valle2024!", toMap: true);

            await MainThread.Until(() => answered, "the dashboard's answer");
            Assert.NotNull(Item(Menu.Strings.Help));
            Assert.Null(Item(Menu.Strings.DashboardTitle));
        });
    }
}
