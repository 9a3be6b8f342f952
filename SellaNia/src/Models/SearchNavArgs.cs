/*
 * Carries an id, a position, an address text and map bounds.
 */
using System;
using Xamarin.Forms.GoogleMaps;

namespace SellaNia.Models
{
    public class SearchNavArgs
    {
        public Guid Id { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string Address { get; set; }
        public Bounds Bounds { get; set; }
    }
}
