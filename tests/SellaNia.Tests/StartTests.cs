using System.Threading.Tasks;
using SellaNia.UI.Pages;
using Xunit;
using ZENLANIX.Auth.XamarinForms.Pages;

namespace SellaNia.Tests
{
    /// <summary>The program started as Android starts it, with no stored session and with one.</summary>
    [Collection(TestDataDir.Collection)]
    public class StartTests
    {
        [Fact]
        public async Task TheFirstPageIsTheLoginWithNoStoredSessionAndTheMapWithOne()
        {
            await TheApp.Run(signIn: false, async () => Assert.IsType<LoginPage>(TheApp.FirstPage));
            // Signed in once, the session is kept for the next start.
            await TheApp.Run(signIn: true, async () => { });
            await TheApp.Restart(async () => Assert.IsType<TrackingMapPage>(TheApp.FirstPage));
        }
    }
}
