/*
 * Closes the generic CoreSlider over FCBreadcrumbTrailSnapshot without adding any members.
 */
using SellaNia.Models;

namespace SellaNia.UI.CustomControls
{
    public class BreadcrumbTrailSnapshotSlider : CoreSlider<FCBreadcrumbTrailSnapshot>
    {
    }
}
