/*
 * Declares an app-wide notification hub. Each of its nine notifications pairs an IObservable
 * property that subscribers watch with an On method that publishers call. Together they cover
 * resource assignment, new POIs, CCMs, cell expansion, dashboard load failure, password change,
 * the Android back button, map item selection and trip date changes.
 */
using System;
using SellaNia.Models;
using SellaNia.ViewModels;
using ZentaTro.SellaNia.API.Contracts;

namespace SellaNia.StateServices
{
    public interface ICommonStateService
    {
        IObservable<ResourceContactInfo> WhenDidAssignNewResource { get; }
        void OnDidAssignNewResource(ResourceContactInfo assetDetail);

        IObservable<bool> WhenDidAddNewPoi { get; }
        void OnDidAddNewPoi(bool didAddNewPoi);

        IObservable<bool> WhenDidSetAllCcms { get; }
        /// <summary>
        /// Takes no argument although its observable is IObservable&lt;bool&gt;, so the
        /// implementation chooses the emitted value; OnDidAndroidBackButtonPressed works the same
        /// way.
        /// </summary>
        void OnDidSetAllCcms();

        IObservable<TripItemViewModel> WhenDidExpandColapseCell { get; }
        void OnDidExpandColapseCell(TripItemViewModel item);

        IObservable<string> WhenDidDashboardLoadFails { get; }
        void OnDidDashboardLoadFails(string menuItemTitle);

        IObservable<string> WhenDidUserChangedPassword { get; }
        void OnDidUserChangedPassword(string menuItemTitle);

        IObservable<bool> WhenDidAndroidBackButtonPressed  { get; }
        void OnDidAndroidBackButtonPressed();

        IObservable<SearchNavArgs> WhenDidSelectedNavigationMapItem { get; }
        void OnDidSelectedNavigationMapItem(SearchNavArgs args);

        IObservable<TotalTripInfoNavArgs> WhenDidChangeDates { get; }
        void OnTotalTripInfoDateChanged(TotalTripInfoNavArgs args);

    }
}
