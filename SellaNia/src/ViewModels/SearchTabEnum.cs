/*
 * Names three search categories, Assets, Pois and Locations, with default backing values 0, 1 and
 * 2 in declaration order.
 */
using System.Reactive;
using System.Reactive.Linq;
using SellaNia.Models;
using SellaNia.Services;
using SellaNia.Services.Navigation;
using SellaNia.Utils;
using SellaNia.Utils.RequestsCommon;
using SellaNia.ViewModels.Infrastructure;
using ReactiveUI;

namespace SellaNia.ViewModels
{
    public enum SearchTabEnum
    {
        Assets,
        Pois,
        Locations
    }
}
