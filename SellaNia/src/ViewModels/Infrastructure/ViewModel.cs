/*
 * Abstract ReactiveObject base whose activation and deactivation hooks do nothing unless
 * overridden.
 */
using ReactiveUI;

namespace SellaNia.ViewModels.Infrastructure
{
    public abstract class ViewModel : ReactiveObject, IViewModel
    {
        public virtual void OnActivated ()
        {
            
        }

        public virtual void OnDeactivated ()
        {
            
        }
    }
}
