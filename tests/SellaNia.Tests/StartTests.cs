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
            await TheApp.Run(signedIn: false, async () => Assert.IsType<LoginPage>(TheApp.FirstPage));
            await TheApp.Run(signedIn: true, async () => Assert.IsType<TrackingMapPage>(TheApp.FirstPage));
        }
    }
}
