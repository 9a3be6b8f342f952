/*
 * Navigates by view-model type constrained to INotifyPropertyChanged. Arguments are untyped
 * objects that default to null, and ResolvePage returns a plain object.
 */
using System.ComponentModel;
using System.Threading.Tasks;

namespace ZENLANIX.Auth
{
    public interface IFCAuthNavigator
    {
        void SetRoot<TViewModel>(object args = null) where TViewModel : INotifyPropertyChanged;

        Task Push<TViewModel>(object args = null, bool animated = true) where TViewModel : INotifyPropertyChanged;

        Task Pop(INotifyPropertyChanged viewModel = null, bool animated = true);

        object ResolvePage<TViewModel>(object args = null) where TViewModel : INotifyPropertyChanged;
    }
}
