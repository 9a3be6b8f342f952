// Stand-in for the Wkx package (not served here): geometries read from WKT (well-known text).
// X is the first coordinate of a WKT point (longitude), Y the second (latitude).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Wkx
{
    public enum GeometryType
    {
        Point = 1,
        LineString = 2,
        Polygon = 3,
        MultiLineString = 5,
        MultiPolygon = 6,
    }

    public class BoundingBox
    {
        public BoundingBox(double xMin, double yMin, double xMax, double yMax)
        {
            XMin = xMin;
            YMin = yMin;
            XMax = xMax;
            YMax = yMax;
        }

        public double XMin { get; }
        public double YMin { get; }
        public double XMax { get; }
        public double YMax { get; }
    }

    public abstract class Geometry
    {
        public abstract GeometryType GeometryType { get; }

        /// <summary>Reads a geometry with the serializer T, e.g. Deserialize&lt;WktSerializer&gt;("POINT(1 2)").</summary>
        public static Geometry Deserialize<T>(string value) where T : WktSerializer, new() => new T().Deserialize(value);

        /// <summary>The smallest box holding every point of the geometry (all its parts).</summary>
        public BoundingBox GetBoundingBox()
        {
            var points = AllPoints().Where(p => p.X.HasValue && p.Y.HasValue).ToList();
            if (points.Count == 0)
                throw new InvalidOperationException("An empty geometry has no bounding box.");
            return new BoundingBox(points.Min(p => p.X.Value), points.Min(p => p.Y.Value), points.Max(p => p.X.Value), points.Max(p => p.Y.Value));
        }

        /// <summary>The centre of the bounding box.</summary>
        public Point GetCenter()
        {
            var box = GetBoundingBox();
            return new Point((box.XMin + box.XMax) / 2, (box.YMin + box.YMax) / 2);
        }

        internal abstract IEnumerable<Point> AllPoints();
    }

    public class Point : Geometry
    {
        /// <summary>An empty point (POINT EMPTY): X and Y are null.</summary>
        public Point()
        {
        }

        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double? X { get; }
        public double? Y { get; }

        public override GeometryType GeometryType => GeometryType.Point;

        internal override IEnumerable<Point> AllPoints() => new[] { this };
    }

    public class LineString : Geometry
    {
        public List<Point> Points { get; } = new List<Point>();

        public override GeometryType GeometryType => GeometryType.LineString;

        internal override IEnumerable<Point> AllPoints() => Points;
    }

    /// <summary>A polygon's outline; its holes (interior rings) are not kept.</summary>
    public class Polygon : Geometry
    {
        public List<Point> ExteriorRing { get; } = new List<Point>();

        public override GeometryType GeometryType => GeometryType.Polygon;

        internal override IEnumerable<Point> AllPoints() => ExteriorRing;
    }

    public class MultiLineString : Geometry
    {
        public List<LineString> LineStrings { get; } = new List<LineString>();

        public override GeometryType GeometryType => GeometryType.MultiLineString;

        internal override IEnumerable<Point> AllPoints() => LineStrings.SelectMany(l => l.AllPoints());
    }

    public class MultiPolygon : Geometry
    {
        public List<Polygon> Polygons { get; } = new List<Polygon>();

        public override GeometryType GeometryType => GeometryType.MultiPolygon;

        internal override IEnumerable<Point> AllPoints() => Polygons.SelectMany(p => p.AllPoints());
    }
}
