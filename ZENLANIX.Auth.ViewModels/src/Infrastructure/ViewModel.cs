/*
 * Defines the view model contract: a ReactiveUI object with Splat logging and activation and
 * deactivation hooks, which ViewModel implements as empty overridable methods.
 */
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Reactive.Concurrency;
using ReactiveUI;
using Splat;

namespace ZENLANIX.Auth.ViewModels.Infrastructure
{
    public interface IViewModel : IReactiveObject, IEnableLogger
    {
        void OnActivated();

        void OnDeactivated();
    }

    public abstract class ViewModel : ReactiveObject, IViewModel
    {
        public virtual void OnActivated()
        {
        }

        public virtual void OnDeactivated()
        {
        }
    }
}
