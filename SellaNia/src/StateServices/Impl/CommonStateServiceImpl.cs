/*
 * Acts as an in-process event hub shared by view models. Each public observable is backed by a
 * Subject created in the constructor, and each On method pushes one value into its matching
 * subject. Subjects do not replay, so a subscriber sees only values published after it subscribed.
 * Calls to OnNext run the subscribers synchronously on the publishing thread.
 */
using System;
using System.Reactive.Subjects;
using SellaNia.Models;
using SellaNia.ViewModels;
using ZentaTro.SellaNia.API.Contracts;

namespace SellaNia.StateServices.Impl
{
    public class CommonStateServiceImpl : ICommonStateService
    {
        /// <summary>
        /// Exposing only IObservable hides OnNext from consumers, so publishing goes through the On
        /// methods of this class.
        /// </summary>
        public IObservable<ResourceContactInfo> WhenDidAssignNewResource { get; }

        public IObservable<bool> WhenDidAddNewPoi { get; }

        public IObservable<string> WhenDidDashboardLoadFails { get; }

        public IObservable<string> WhenDidUserChangedPassword { get; }

        public IObservable<bool> WhenDidSetAllCcms { get; }

        public IObservable<TripItemViewModel> WhenDidExpandColapseCell { get; }

        public IObservable<bool> WhenDidAndroidBackButtonPressed { get; }

        public IObservable<SearchNavArgs> WhenDidSelectedNavigationMapItem { get; }

        public IObservable<TotalTripInfoNavArgs> WhenDidChangeDates { get; }

        /// <summary>
        /// Because the properties are get-only and assigned here, the `as` casts in the On methods
        /// always find a Subject. This class never completes or disposes the subjects.
        /// </summary>
        public CommonStateServiceImpl()
        {
            WhenDidAssignNewResource = new Subject<ResourceContactInfo>();
            WhenDidAddNewPoi = new Subject<bool>();
            WhenDidDashboardLoadFails = new Subject<string>();
            WhenDidUserChangedPassword = new Subject<string>();
            WhenDidSetAllCcms = new Subject<bool>();
            WhenDidExpandColapseCell = new Subject<TripItemViewModel>();
            WhenDidAndroidBackButtonPressed = new Subject<bool>();
            WhenDidSelectedNavigationMapItem = new Subject<SearchNavArgs>();
            WhenDidChangeDates = new Subject<TotalTripInfoNavArgs>();
        }

        /// <summary>
        /// With no subscribers, the value is dropped.
        /// </summary>
        public void OnDidAssignNewResource(ResourceContactInfo assetDetail)
        {
            (WhenDidAssignNewResource as Subject<ResourceContactInfo>)?.OnNext(assetDetail);
        }

        public void OnDidAddNewPoi(bool didAddNewPoi)
        {
            (WhenDidAddNewPoi as Subject<bool>)?.OnNext(didAddNewPoi);
        }

        /// <summary>
        /// Always sends true; subscribers react to the signal itself, not to the value.
        /// </summary>
        public void OnDidSetAllCcms()
        {
            (WhenDidSetAllCcms as Subject<bool>)?.OnNext(true);
        }

        public void OnDidExpandColapseCell(TripItemViewModel item)
        {
            (WhenDidExpandColapseCell as Subject<TripItemViewModel>)?.OnNext(item);
        }

        public void OnDidDashboardLoadFails(string menuItemTitle)
        {
            (WhenDidDashboardLoadFails as Subject<string>)?.OnNext(menuItemTitle);
        }

        /// <summary>
        /// Passes the string through unchanged to WhenDidUserChangedPassword.
        /// </summary>
        public void OnDidUserChangedPassword(string menuItemTitle)
        {
            (WhenDidUserChangedPassword as Subject<string>)?.OnNext(menuItemTitle);
        }

        /// <summary>
        /// Like OnDidSetAllCcms, this sends a constant true.
        /// </summary>
        public void OnDidAndroidBackButtonPressed()
        {
            (WhenDidAndroidBackButtonPressed as Subject<bool>)?.OnNext(true);
        }

        public void OnDidSelectedNavigationMapItem(SearchNavArgs args)
        {
            (WhenDidSelectedNavigationMapItem as Subject<SearchNavArgs>)?.OnNext(args);
        }

        /// <summary>
        /// Publishes on WhenDidChangeDates.
        /// </summary>
        public void OnTotalTripInfoDateChanged(TotalTripInfoNavArgs args)
        {
            (WhenDidChangeDates as Subject<TotalTripInfoNavArgs>)?.OnNext(args);
        }
    }
}
