// Stand-in for Wkx's WktSerializer (see Geometry.cs): reads POINT, LINESTRING, POLYGON,
// MULTILINESTRING and MULTIPOLYGON well-known text, each possibly EMPTY. Numbers use the
// invariant culture; Z and M values after X and Y are read and dropped.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Wkx
{
    /// <summary>
    /// Parses by recursive descent over one cursor, _text and _pos, which Deserialize resets and
    /// each reader advances past spaces; text left over after the geometry throws. Unlike Wkx,
    /// which also reads MULTIPOINT and GEOMETRYCOLLECTION, keeps polygon holes in InteriorRings and
    /// keeps Z and M on the point, this stub throws on those two types and drops both the holes and
    /// the extra coordinates.
    /// </summary>
    public class WktSerializer
    {
        string _text;
        int _pos;

        /// <summary>Reads one geometry; malformed or unsupported text throws a FormatException.</summary>
        public Geometry Deserialize(string value)
        {
            _text = value ?? throw new ArgumentNullException(nameof(value));
            _pos = 0;
            var geometry = ReadGeometry();
            SkipSpaces();
            if (_pos < _text.Length)
                throw Error("end of text");
            return geometry;
        }

        Geometry ReadGeometry()
        {
            var type = ReadWord().ToUpperInvariant();
            _ = TryWord("ZM") || TryWord("Z") || TryWord("M");
            var empty = TryWord("EMPTY");
            switch (type)
            {
                case "POINT":
                    if (empty)
                        return new Point();
                    Expect('(');
                    var point = ReadPoint();
                    Expect(')');
                    return point;
                case "LINESTRING":
                    var lineString = new LineString();
                    if (!empty)
                        lineString.Points.AddRange(ReadPoints());
                    return lineString;
                case "POLYGON":
                    return empty ? new Polygon() : ReadPolygon();
                case "MULTILINESTRING":
                    var multiLineString = new MultiLineString();
                    if (!empty)
                        ReadList(() =>
                        {
                            var part = new LineString();
                            part.Points.AddRange(ReadPoints());
                            multiLineString.LineStrings.Add(part);
                        });
                    return multiLineString;
                case "MULTIPOLYGON":
                    var multiPolygon = new MultiPolygon();
                    if (!empty)
                        ReadList(() => multiPolygon.Polygons.Add(ReadPolygon()));
                    return multiPolygon;
                default:
                    throw new FormatException($"Unsupported WKT geometry type '{type}'.");
            }
        }

        /// <summary>( (ring), (ring), ... ): the first ring is the exterior one; the holes after it are read and dropped.</summary>
        Polygon ReadPolygon()
        {
            var polygon = new Polygon();
            var first = true;
            ReadList(() =>
            {
                var ring = ReadPoints();
                if (first)
                    polygon.ExteriorRing.AddRange(ring);
                first = false;
            });
            return polygon;
        }

        /// <summary>( x y, x y, ... )</summary>
        List<Point> ReadPoints()
        {
            var points = new List<Point>();
            ReadList(() => points.Add(ReadPoint()), parenthesisedItems: false);
            return points;
        }

        /// <summary>
        /// ( item, item, ... ). Items of a list of lists each begin with their own parenthesis;
        /// the points of a point list do not.
        /// </summary>
        void ReadList(Action readItem, bool parenthesisedItems = true)
        {
            Expect('(');
            do
            {
                if (parenthesisedItems)
                {
                    SkipSpaces();
                    if (_pos >= _text.Length || _text[_pos] != '(')
                        throw Error("(");
                }
                readItem();
            }
            while (TryChar(','));
            Expect(')');
        }

        Point ReadPoint()
        {
            var x = ReadNumber();
            var y = ReadNumber();
            // Z and/or M values.
            while (PeekNumber())
                ReadNumber();
            return new Point(x, y);
        }

        double ReadNumber()
        {
            SkipSpaces();
            var start = _pos;
            while (_pos < _text.Length && ("+-.eE".IndexOf(_text[_pos]) >= 0 || char.IsDigit(_text[_pos])))
                _pos++;
            if (!double.TryParse(_text.AsSpan(start, _pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
            {
                _pos = start;
                throw Error("a number");
            }
            return number;
        }

        bool PeekNumber()
        {
            SkipSpaces();
            return _pos < _text.Length && ("+-.".IndexOf(_text[_pos]) >= 0 || char.IsDigit(_text[_pos]));
        }

        string ReadWord()
        {
            SkipSpaces();
            var start = _pos;
            while (_pos < _text.Length && char.IsLetter(_text[_pos]))
                _pos++;
            if (_pos == start)
                throw Error("a geometry type");
            return _text.Substring(start, _pos - start);
        }

        bool TryWord(string word)
        {
            SkipSpaces();
            var end = _pos + word.Length;
            if (end > _text.Length || string.Compare(_text, _pos, word, 0, word.Length, StringComparison.OrdinalIgnoreCase) != 0
                || (end < _text.Length && char.IsLetter(_text[end])))
                return false;
            _pos = end;
            return true;
        }

        bool TryChar(char c)
        {
            SkipSpaces();
            if (_pos < _text.Length && _text[_pos] == c)
            {
                _pos++;
                return true;
            }
            return false;
        }

        void Expect(char c)
        {
            if (!TryChar(c))
                throw Error(c.ToString());
        }

        void SkipSpaces()
        {
            while (_pos < _text.Length && char.IsWhiteSpace(_text[_pos]))
                _pos++;
        }

        FormatException Error(string expected) =>
            new FormatException($"Invalid WKT: expected {expected} at position {_pos} of '{_text}'.");
    }
}
