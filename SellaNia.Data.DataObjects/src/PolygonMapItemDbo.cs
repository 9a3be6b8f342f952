/*
 * Describes a polygon shape on the map, with fill, selection and stroke colors, line thickness,
 * and geometry stored as a string.
 */
using ZentaTro.SellaNia.API.Contracts;
using System;

namespace SellaNia.Data.DataObjects
{
    public class PolygonMapItemDbo
    {
        public Guid ID { get; set; }
        public string Description { get; set; }
        public RGBAColor FillColor { get; set; }
        public RGBAColor SelectedFillColor { get; set; }
        public RGBAColor StrokeColor { get; set; }
        public int Thickness { get; set; }
        public string Geodata { get; set; }
        public DateTime LastChanged { get; set; }

        /// <summary>
        /// Two polygons are equal when their IDs match, even if their colors or geometry differ;
        /// null or any other type returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            var item = obj as PolygonMapItemDbo;

            if (item == null)
            {
                return false;
            }

            return this.ID.Equals(item.ID);
        }

        /// <summary>
        /// The hash uses only ID, matching Equals, so hash-based sets and dictionaries treat
        /// same-ID polygons as one entry.
        /// </summary>
        public override int GetHashCode()
        {
            return this.ID.GetHashCode();
        }
    }
}
