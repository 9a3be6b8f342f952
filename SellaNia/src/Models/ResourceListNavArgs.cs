/*
 * Carries one selected asset view model.
 */
using SellaNia.ViewModels;

namespace SellaNia.Models
{
    public class ResourceListNavArgs
    {
        public AssetViewModel SelectedAsset { get; set; }
    }
}
