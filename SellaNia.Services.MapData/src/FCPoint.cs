/*
 * Holds a 2D point as either an integer or a double coordinate pair, never both from construction.
 */
namespace SellaNia.Services.MapData
{
    public class FCPoint
    {
        public FCPoint(int x, int y)
        {
            XInt = x;
            YInt = y;
        }

        /// <summary>
        /// Sets only the double pair, so XInt and YInt stay zero; the int constructor likewise
        /// leaves the doubles at zero.
        /// </summary>
        public FCPoint(double x, double y)
        {
            XDouble = x;
            YDouble = y;
        }

        public int XInt { get;set; }
        public int YInt { get;set; }
        public double XDouble { get; set; }
        public double YDouble { get; set; }
    }
}
