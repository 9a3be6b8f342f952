/*
 * Loads the care-pack redirect after each sign-in. The SignedIn handler is attached in the
 * constructor, and Start does nothing. On every sign-in, GetRedirect fetches the redirect, stores
 * it, sets HasAccessToDashboard, and then raises OnDidSetAllCcms.
 */
using System;
using System.Threading.Tasks;
using Autofac;
using SellaNia.Repositories;
using SellaNia.Settings;
using SellaNia.Identity;
using SellaNia.StateServices;
using ZentaTro.SellaNia.API.Contracts.Enums;

namespace SellaNia.Tasks
{
    public class DashboardDataTask : IStartable
    {
        private readonly IAppSettings appSettings;
        private readonly IRedirectPageWebRepo redirectPageWebRepo;
        private readonly IUser user;
        private readonly ICommonStateService commonStateService;

        public DashboardDataTask(IAppSettings appSettings, IRedirectPageWebRepo redirectPageWebRepo, IUser user, ICommonStateService commonStateService)
        {
            this.appSettings = appSettings;
            this.redirectPageWebRepo = redirectPageWebRepo;
            this.user = user;
            this.commonStateService = commonStateService;

            // Sign-ins are handled from the moment this instance is created, even before Start
            // runs. The handler is never detached.
            this.user.SignedIn += User_SignedIn;
        }
        public async void Start()
        {
        }

        /// <summary>
        /// Runs once per SignedIn event, so signing in again fetches again.
        /// </summary>
        private async void User_SignedIn(object sender, EventArgs e)
        {
            await GetRedirect();
        }
        private async Task GetRedirect()
        {

            // If this await throws, neither the access flag nor the signal is set.
            var redirects = await redirectPageWebRepo.GetRedirectPageAsync(RedirectPageEnum.CarePackPage, appSettings.IsFcExpress);
            // A null result leaves any RedirectResult from an earlier sign-in in place, while
            // HasAccessToDashboard becomes false.
            if (redirects != null)
            {
                appSettings.RedirectResult = redirects;
            }
            // A client with a dashboard page gets the menu entry; the menu rebuilds on this signal.
            appSettings.HasAccessToDashboard = redirects != null;
            commonStateService.OnDidSetAllCcms();
        }
    }
}
