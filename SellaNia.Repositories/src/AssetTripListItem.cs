/*
 * Extends a trip result with integer counts of crashes and of each driving event type, so one list
 * item carries both.
 */
namespace SellaNia.Repositories
{
    public class AssetTripListItem : AssetTripResult
    {
        public int NumberOfCrashes { get; set; }

        public int NumberOfHarshBreakings { get; set; }

        public int NumberOfHarshCornerings { get; set; }

        public int NumberOfRacings { get; set; }

        public int NumberOfRapidAccelerations { get; set; }

        public int NumberOfSpeedings { get; set; }
    }
}
