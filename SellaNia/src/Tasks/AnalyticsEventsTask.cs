/*
 * Reports each view-model navigation to analytics. Once Autofac starts this IStartable, Start
 * subscribes to the navigator's stream and tracks one event per navigation for the life of the
 * subscription.
 */
using System;
using Autofac;
using SellaNia.Services.AppCenter;
using SellaNia.Services.Navigation;


namespace SellaNia.Tasks
{
    public class AnalyticsEventsTask : IStartable
    {
        private IAppCenter _appCenter;
        private IViewModelNavigator _viewModelNavigator;

        public AnalyticsEventsTask(IAppCenter appCenter, IViewModelNavigator viewModelNavigator)
        {
            _appCenter = appCenter;
            _viewModelNavigator = viewModelNavigator;

        }

        public void Start()
        {
            _viewModelNavigator.WhenViewModelNavigatedTo().Subscribe(viewModelType =>
            {
                // A null view-model type still sends an event, named just "Navigated: ", and no
                // properties are attached.
                _appCenter.TrackEvent($"Navigated: {viewModelType?.Name}", null);
            });
        }
    }
}
