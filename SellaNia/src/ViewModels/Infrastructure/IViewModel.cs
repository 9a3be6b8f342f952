using ReactiveUI;

namespace SellaNia.ViewModels.Infrastructure
{
    /// <summary>
    /// Convenience interface that is implemented by all view models automatically through deriving from ViewModel class
    /// </summary>
    public interface IViewModel : IReactiveObject
    {
        /// <summary>
        /// Called by framework when the view is being presented. Use this method to acquire resources needed for the view to
        /// present, e.g. initial loading of data etc
        /// </summary>
        void OnActivated();

        /// <summary>
        /// Called in response to Back navigation. The view model should release all resources (restoring them in OnActivated
        /// when the view comes back
        /// </summary>
        void OnDeactivated();
    }
}
