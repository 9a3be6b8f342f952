/*
 * Picks the search-result row template from the item's AssetPoiTypeData; a null item gets the
 * asset template. Each call also sets the separator and row height on the whole ListView.
 */
using SellaNia.Utils.Enums;
using SellaNia.ViewModels;
using Xamarin.Forms;

namespace SellaNia.UI.ItemSelectors
{
    public class SearchTemplateSelector : DataTemplateSelector
    {
        public DataTemplate AssetTemplate { get; set; }
        public DataTemplate PoiTemplate { get; set; }
        public DataTemplate LocationTemplate { get; set; }
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var listView = (ListView)container;
            listView.SeparatorVisibility = SeparatorVisibility.None;
            // Row height is list-wide, so the most recent call sets it for every row: 115 on
            // screens wider than 350 scaled units, else 110.
            listView.RowHeight = Device.Info.ScaledScreenSize.Width > 350 ? 115 : 110;

            if (item == null)
            {
                return AssetTemplate;
            }

            var itemSource = (AssetPoiItemViewModel)item;

            switch (itemSource.AssetPoiTypeData)
            {
                case AssetPoiTypeEnum.Asset:
                    {
                        return AssetTemplate;
                    }
                case AssetPoiTypeEnum.POI:
                    {
                        return PoiTemplate;
                    }
                case AssetPoiTypeEnum.Place:
                    {
                        return LocationTemplate;
                    }
                 default:
                    {
                        // Unknown types fall back to the POI template but restore the default
                        // separator and a row height of 90.
                        listView.SeparatorVisibility = SeparatorVisibility.Default;
                        listView.RowHeight = 90;
                        return PoiTemplate;
                    }
            }
        }
    }
}
