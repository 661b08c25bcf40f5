/*
 * Converts MySQL spatial values between WKB bytes and WKT text, and generates random geometries as
 * WKB. Each shape class writes its bytes through MySqlGeometryHelper.Header and its WKT body
 * through ContentToString, which ToText wraps in the keyword named by the type code. Static
 * LoadFromBinary and LoadFromText readers take a ref index and advance it past what they read, so
 * a container reads its members one after another from one array or string. Shapes whose kind is
 * not yet known are read through GeometryHelpers. The collection generator draws members from
 * nested generators, reads their bytes back into shape objects and writes the whole collection as
 * one WKB.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Devart.DbForge.DataGeneration.Generators;
using Devart.DbForge.DataGeneration.Interfaces;
using Devart.DbForge.DataGeneration.MySql.Options;
using Devart.DbForge.DataGeneration.Views;

namespace Devart.DbForge.DataGeneration.MySql
{
	/// <summary>
	/// The values are the WKB type codes that Header writes and ToText reads back. ToText also
	/// upper-cases the member names into WKT keywords, so renaming a member changes the text
	/// output; for example, MultiLineString gives MULTILINESTRING.
	/// </summary>
	public enum GeometryType
	{
		Point = 1,
		LineString = 2,
		Polygon = 3,
		MultiPoint = 4,
		MultiLineString = 5,
		MultiPolygon = 6,
		GeometryCollection = 7
	}

	public interface IGeometryObject
	{
		/// <summary>
		/// The full WKB: byte order, type, content.
		/// </summary>
		byte[] ToBinary();

		/// <summary>
		/// The text inside the outer parentheses of the WKT.
		/// </summary>
		string ContentToString();
	}

	public static class MySqlGeometryHelper
	{
		public enum MySqlGeometryType
		{
			Point = 1, LineString = 2, Polygon = 3, MultiPoint = 4, MultiLineString = 5, MultiPolygon = 6, GeometryCollection = 7
		}

		/// <summary>
		/// Compared with type.Name by ordinal, case-sensitive equality, so only these exact
		/// upper-case names count as spatial.
		/// </summary>
		private static readonly string[] SpatialNames = { "GEOMETRY", "POINT", "LINESTRING", "POLYGON", "MULTIPOINT", "MULTILINESTRING", "MULTIPOLYGON", "GEOMETRYCOLLECTION", "GEOMCOLLECTION" };

		public static bool IsSpatial(DgColumnType type) => type != null && SpatialNames.Contains(type.Name);

		/// <summary>
		/// WKB as WKT, e.g. "POINT(1 2)".
		/// </summary>
		public static string ToText(byte[] wkb)
		{
			var index = 0;
			// Starts at 0 because the array holds one whole geometry. A null result from the
			// loader gives null text rather than an exception.
			var geometry = GeometryHelpers.LoadGeometryFromBinary(wkb, ref index);
			return geometry == null ? null : ToText(geometry);
		}

		/// <summary>
		/// Bytes 1 to 4, after the byte-order byte, hold the type code that names the keyword.
		/// Example: a point at (1, 2) has code 1, so the text is "POINT" + "(" + "1 2" + ")" =
		/// "POINT(1 2)".
		/// </summary>
		public static string ToText(IGeometryObject geometry) => ((GeometryType)BitConverter.ToInt32(geometry.ToBinary(), 1)).ToString().ToUpperInvariant() + "(" + geometry.ContentToString() + ")";

		/// <summary>
		/// WKT as WKB; null when the text names no known geometry.
		/// </summary>
		public static byte[] FromText(string wkt)
		{
			var index = 0;
			return GeometryHelpers.ParseGeometry(wkt, ref index)?.ToBinary();
		}

		/// <summary>
		/// Round-trip format with the invariant culture: the decimal separator is a dot and the
		/// text parses back to the same double, e.g. 0.1 gives "0.1" in any locale.
		/// </summary>
		internal static string FormatCoordinate(double d) => d.ToString("R", CultureInfo.InvariantCulture);

		internal static byte[] Header(GeometryType type, List<byte> content)
		{
			// The leading 1 is the WKB byte-order flag for little-endian (NDR) order. The 4-byte
			// type code and then the content follow it, so the header is 5 bytes.
			var bytes = new List<byte> { 1 };
			bytes.AddRange(BitConverter.GetBytes((int)type));
			bytes.AddRange(content);
			return bytes.ToArray();
		}
	}

	public class WkbPoint : IGeometryObject
	{
		public double X, Y;
		/// <summary>
		/// Content is X then Y as 8-byte doubles, so a point's whole WKB is 1 + 4 + 16 = 21 bytes.
		/// </summary>
		public byte[] ToBinary() => MySqlGeometryHelper.Header(GeometryType.Point, BitConverter.GetBytes(X).Concat(BitConverter.GetBytes(Y)).ToList());
		public string ContentToString() => MySqlGeometryHelper.FormatCoordinate(X) + " " + MySqlGeometryHelper.FormatCoordinate(Y);

		public static WkbPoint LoadFromBinary(byte[] value, ref int currentIndex)
		{
			GeometryHelpers.CheckBinaryFormatAndGeometryType(GeometryType.Point, value, ref currentIndex, "Invalid point");
			// Coordinates are read where the header check leaves the index. Moving the index by 16
			// lets the caller's next read begin after this point.
			var p = new WkbPoint { X = BitConverter.ToDouble(value, currentIndex), Y = BitConverter.ToDouble(value, currentIndex + 8) };
			currentIndex += 16;
			return p;
		}

		public static WkbPoint LoadFromText(string value, ref int currentIndex)
		{
			var p = GeometryHelpers.ParsePoint(GeometryHelpers.ExtractContent(value, ref currentIndex));
			currentIndex++;
			return new WkbPoint { X = p.Item1, Y = p.Item2 };
		}
	}

	/// <summary>
	/// A list of points: the content of a linestring, a multipoint or a polygon ring.
	/// </summary>
	public abstract class WkbPointList : IGeometryObject
	{
		public List<WkbPoint> Points = new List<WkbPoint>();
		protected abstract GeometryType Type { get; }
		public virtual byte[] ToBinary()
		{
			var content = new List<byte>();
			// A multipoint is read back as a count followed by complete point records, each with
			// its own header (see WkbMultiPoint.LoadFromBinary). It is therefore written through
			// ConvertListToBinary rather than as the bare pairs below.
			if (Type == GeometryType.MultiPoint)
				GeometryHelpers.ConvertListToBinary(content, Points);
			else
			{
				// Linestring layout: a 4-byte count, then 16 bytes per point. For example, 3
				// points give 4 + 48 = 52 content bytes, or 57 with the header.
				content.AddRange(BitConverter.GetBytes(Points.Count));
				foreach (var p in Points)
					content.AddRange(BitConverter.GetBytes(p.X).Concat(BitConverter.GetBytes(p.Y)));
			}
			return MySqlGeometryHelper.Header(Type, content);
		}
		public string ContentToString() => string.Join(",", Points.Select(p => p.ContentToString()));

		protected static List<WkbPoint> ReadRaw(byte[] value, ref int currentIndex)
		{
			// Reads bare coordinate pairs after a count, the linestring layout. The index moves 16
			// bytes per point.
			var count = GeometryHelpers.ReadAndVerifyInt(value, ref currentIndex, "Invalid point count");
			var points = new List<WkbPoint>();
			for (var i = 0; i < count; i++, currentIndex += 16)
				points.Add(new WkbPoint { X = BitConverter.ToDouble(value, currentIndex), Y = BitConverter.ToDouble(value, currentIndex + 8) });
			return points;
		}

		protected static List<WkbPoint> ParseText(string value, ref int currentIndex)
		{
			var content = GeometryHelpers.ExtractContent(value, ref currentIndex);
			currentIndex++;
			// Parentheses are stripped before parsing, so "(1 2),(3 4)" and "1 2,3 4" give the
			// same two points.
			return GeometryHelpers.ParsePoints(content.Replace("(", "").Replace(")", "")).Select(p => new WkbPoint { X = p.Item1, Y = p.Item2 }).ToList();
		}
	}

	public class WkbLineString : WkbPointList
	{
		protected override GeometryType Type => GeometryType.LineString;

		public static WkbLineString LoadFromBinary(byte[] value, ref int currentIndex)
		{
			GeometryHelpers.CheckBinaryFormatAndGeometryType(GeometryType.LineString, value, ref currentIndex, "Invalid linestring");
			return new WkbLineString { Points = ReadRaw(value, ref currentIndex) };
		}

		public static WkbLineString LoadFromText(string value, ref int currentIndex) => new WkbLineString { Points = ParseText(value, ref currentIndex) };
	}

	public class WkbMultiPoint : WkbPointList
	{
		protected override GeometryType Type => GeometryType.MultiPoint;

		public static WkbMultiPoint LoadFromBinary(byte[] value, ref int currentIndex)
		{
			GeometryHelpers.CheckBinaryFormatAndGeometryType(GeometryType.MultiPoint, value, ref currentIndex, "Invalid multipoint");
			var count = GeometryHelpers.ReadAndVerifyInt(value, ref currentIndex, "Invalid point count");
			var result = new WkbMultiPoint();
			for (var i = 0; i < count; i++)
				result.Points.Add(WkbPoint.LoadFromBinary(value, ref currentIndex));
			return result;
		}

		public static WkbMultiPoint LoadFromText(string value, ref int currentIndex)
		{
			var start = value.IndexOf('(', currentIndex);
			// When the body opens with "((" and a "))" follows, the end is the second ")" of that
			// pair; otherwise it is the first ")". Example: "MULTIPOINT((1 2),(3 4))" has start 10
			// and end 22, so the body is "(1 2),(3 4)", which becomes "1 2,3 4".
			var end = value.IndexOf("))", start) >= 0 && value.IndexOf("((", start) == start ? value.IndexOf("))", start) + 1 : value.IndexOf(')', start);
			var content = value.Substring(start + 1, end - start - 1).Replace("(", "").Replace(")", "");
			// The index moves just past the closing parenthesis found above.
			currentIndex = end + 1;
			// A body with one point and no comma is doubled: "5 6" becomes "5 6,5 6", and Take(1)
			// then keeps the single point (5, 6). A body with commas is parsed as it is.
			return new WkbMultiPoint { Points = GeometryHelpers.ParsePoints(content + (content.Contains(",") ? "" : "," + content)).Select(p => new WkbPoint { X = p.Item1, Y = p.Item2 }).Take(content.Contains(",") ? int.MaxValue : 1).ToList() };
		}
	}

	/// <summary>
	/// Rings (polygon) or linestrings (multilinestring): lists of point lists.
	/// </summary>
	public abstract class WkbRings : IGeometryObject
	{
		public List<List<WkbPoint>> Rings = new List<List<WkbPoint>>();
		protected abstract GeometryType Type { get; }

		public byte[] ToBinary()
		{
			// The ring or line count comes first. Polygon rings are bare count-and-pairs lists, as
			// ReadRawPoints reads them. Multilinestring members are complete linestring records
			// with their own header, as WkbLineString.LoadFromBinary reads them.
			var content = new List<byte>(BitConverter.GetBytes(Rings.Count));
			foreach (var ring in Rings)
			{
				if (Type == GeometryType.MultiLineString)
					content.AddRange(new WkbLineString { Points = ring }.ToBinary());
				else
				{
					content.AddRange(BitConverter.GetBytes(ring.Count));
					foreach (var p in ring)
						content.AddRange(BitConverter.GetBytes(p.X).Concat(BitConverter.GetBytes(p.Y)));
				}
			}
			return MySqlGeometryHelper.Header(Type, content);
		}

		/// <summary>
		/// Each ring gets its own parentheses, e.g. "(0 0,1 0,0 0)", and ToText adds the outer pair
		/// to give "POLYGON((0 0,1 0,0 0))".
		/// </summary>
		public string ContentToString() => string.Join(",", Rings.Select(r => "(" + string.Join(",", r.Select(p => p.ContentToString())) + ")"));

		internal static List<List<WkbPoint>> ParseRings(string value, ref int currentIndex)
		{
			// The scan counts depth from the first "(" at or after currentIndex to its matching
			// ")", so it consumes exactly one parenthesized group; unbalanced text runs to the end
			// of the string. Example: "POLYGON((0 0,1 1,0 0))" gives start 7 and end 21.
			var start = value.IndexOf('(', currentIndex);
			var depth = 0;
			var end = start;
			for (; end < value.Length; end++)
			{
				if (value[end] == '(') depth++;
				if (value[end] == ')' && --depth == 0) break;
			}
			currentIndex = end + 1;
			// Only innermost parentheses match, and each match becomes one ring, so the body above
			// gives one ring of three points. Deeper groups are flattened into one list, so
			// multipolygon text must be passed one polygon at a time, as
			// WkbMultiPolygon.LoadFromText does.
			return System.Text.RegularExpressions.Regex.Matches(value.Substring(start + 1, end - start - 1), @"\(([^()]*)\)").Cast<System.Text.RegularExpressions.Match>()
				.Select(m => GeometryHelpers.ParsePoints(m.Groups[1].Value).Select(p => new WkbPoint { X = p.Item1, Y = p.Item2 }).ToList()).ToList();
		}
	}

	public class WkbPolygon : WkbRings
	{
		protected override GeometryType Type => GeometryType.Polygon;

		public static WkbPolygon LoadFromBinary(byte[] value, ref int currentIndex)
		{
			GeometryHelpers.CheckBinaryFormatAndGeometryType(GeometryType.Polygon, value, ref currentIndex, "Invalid polygon");
			var count = GeometryHelpers.ReadAndVerifyInt(value, ref currentIndex, "Invalid ring count");
			var polygon = new WkbPolygon();
			for (var i = 0; i < count; i++)
				polygon.Rings.Add(ReadRawPoints(value, ref currentIndex));
			return polygon;
		}

		internal static List<WkbPoint> ReadRawPoints(byte[] value, ref int currentIndex)
		{
			var n = GeometryHelpers.ReadAndVerifyInt(value, ref currentIndex, "Invalid point count");
			var points = new List<WkbPoint>();
			for (var j = 0; j < n; j++, currentIndex += 16)
				points.Add(new WkbPoint { X = BitConverter.ToDouble(value, currentIndex), Y = BitConverter.ToDouble(value, currentIndex + 8) });
			return points;
		}

		public static WkbPolygon LoadFromText(string value, ref int currentIndex) => new WkbPolygon { Rings = ParseRings(value, ref currentIndex) };
	}

	public class WkbMultiLineString : WkbRings
	{
		protected override GeometryType Type => GeometryType.MultiLineString;

		public static WkbMultiLineString LoadFromBinary(byte[] value, ref int currentIndex)
		{
			GeometryHelpers.CheckBinaryFormatAndGeometryType(GeometryType.MultiLineString, value, ref currentIndex, "Invalid multilinestring");
			var count = GeometryHelpers.ReadAndVerifyInt(value, ref currentIndex, "Invalid count");
			var result = new WkbMultiLineString();
			for (var i = 0; i < count; i++)
				result.Rings.Add(WkbLineString.LoadFromBinary(value, ref currentIndex).Points);
			return result;
		}

		public static WkbMultiLineString LoadFromText(string value, ref int currentIndex) => new WkbMultiLineString { Rings = ParseRings(value, ref currentIndex) };
	}

	public class WkbMultiPolygon : IGeometryObject
	{
		public List<WkbPolygon> Polygons = new List<WkbPolygon>();

		public byte[] ToBinary()
		{
			var content = new List<byte>();
			GeometryHelpers.ConvertListToBinary(content, Polygons);
			return MySqlGeometryHelper.Header(GeometryType.MultiPolygon, content);
		}

		public string ContentToString() => GeometryHelpers.ListToString(Polygons);

		public static WkbMultiPolygon LoadFromBinary(byte[] value, ref int currentIndex)
		{
			GeometryHelpers.CheckBinaryFormatAndGeometryType(GeometryType.MultiPolygon, value, ref currentIndex, "Invalid multipolygon");
			var count = GeometryHelpers.ReadAndVerifyInt(value, ref currentIndex, "Invalid count");
			var result = new WkbMultiPolygon();
			for (var i = 0; i < count; i++)
				result.Polygons.Add(WkbPolygon.LoadFromBinary(value, ref currentIndex));
			return result;
		}

		public static WkbMultiPolygon LoadFromText(string value, ref int currentIndex)
		{
			var start = value.IndexOf('(', currentIndex);
			var result = new WkbMultiPolygon();
			// Starts right after the outer "(". Each polygon must begin there or after separators,
			// because any other character ends the loop.
			var index = start + 1;
			while (index < value.Length && value[index] == '(')
			{
				// ParseRings starts at this polygon's own "(" and stops at its matching ")", so
				// only that polygon's rings are read. Example: "MULTIPOLYGON(((0 0,1 0,0 0)),((5
				// 5,6 5,5 5)))" yields two polygons of one ring each.
				result.Polygons.Add(new WkbPolygon { Rings = WkbRings.ParseRings(value, ref index) });
				while (index < value.Length && (value[index] == ',' || value[index] == ' ')) index++;
			}
			// For well-formed text, the loop stops on the outer ")", and adding 1 moves past it.
			currentIndex = index + 1;
			return result;
		}
	}

	/// <summary>
	/// Shapes of any kind; the text lists each member with its keyword.
	/// </summary>
	public class WkbGeometryCollection : IGeometryObject
	{
		public List<IGeometryObject> Geometries = new List<IGeometryObject>();

		public byte[] ToBinary()
		{
			var content = new List<byte>();
			GeometryHelpers.ConvertListToBinary(content, Geometries);
			return MySqlGeometryHelper.Header(GeometryType.GeometryCollection, content);
		}

		/// <summary>
		/// Each member keeps its own keyword, e.g. "POINT(1 2),LINESTRING(0 0,1 1)", which ToText
		/// wraps into "GEOMETRYCOLLECTION(POINT(1 2),LINESTRING(0 0,1 1))".
		/// </summary>
		public string ContentToString() => string.Join(",", Geometries.Select(MySqlGeometryHelper.ToText));

		public static WkbGeometryCollection LoadFromBinary(byte[] value, ref int currentIndex)
		{
			GeometryHelpers.CheckBinaryFormatAndGeometryType(GeometryType.GeometryCollection, value, ref currentIndex, "Invalid geometrycollection");
			var count = GeometryHelpers.ReadAndVerifyInt(value, ref currentIndex, "Invalid count");
			var result = new WkbGeometryCollection();
			for (var i = 0; i < count; i++)
				result.Geometries.Add(GeometryHelpers.LoadGeometryFromBinary(value, ref currentIndex));
			return result;
		}

		public static WkbGeometryCollection LoadFromText(string value, ref int currentIndex)
		{
			var index = value.IndexOf('(', currentIndex) + 1;
			var result = new WkbGeometryCollection();
			while (true)
			{
				// Commas and spaces between members are skipped. A ")" or the end of the text ends
				// the collection, so "GEOMETRYCOLLECTION()" has no members.
				while (index < value.Length && (value[index] == ',' || value[index] == ' '))
					index++;
				if (index >= value.Length || value[index] == ')')
					break;
				// A member that ParseGeometry cannot read throws here, whereas FromText returns
				// null for an unknown top-level keyword.
				result.Geometries.Add(GeometryHelpers.ParseGeometry(value, ref index) ?? throw new ArgumentException("Invalid geometrycollection"));
			}
			currentIndex = index + 1;
			return result;
		}
	}

	/// <summary>
	/// Shows WKB values of a preview as WKT.
	/// </summary>
	public class MultiPointPreviewFormatter
	{
		/// <summary>
		/// WKB bytes become WKT through ToText; any other value is shown by ToString, and null
		/// stays null.
		/// </summary>
		public string Format(object value) => value is byte[] b ? MySqlGeometryHelper.ToText(b) : value?.ToString();
	}

	public class PolygonPreviewFormatter : MultiPointPreviewFormatter
	{
	}
}

namespace Devart.DbForge.DataGeneration.MySql.Generators
{
	/// <summary>
	/// A WKB point inside the options' coordinate range, with a fractional part.
	/// </summary>
	public class MySqlPointGenerator : DataGenerator<byte[]>
	{
		public MySqlPointGenerator(IGeneratorOptions options) : base(options) { }

		protected override byte[] GenerateNextRandom(IDgContext context)
		{
			var o = (MySqlPointGeneratorOptions)Options;
			// Both coordinates are rounded to 4 decimals (for example, 12.345678 becomes 12.3457)
			// and written as a point WKB.
			return new WkbPoint { X = Math.Round(Random.Next((double)o.MinX, o.MaxX), 4), Y = Math.Round(Random.Next((double)o.MinY, o.MaxY), 4) }.ToBinary();
		}
	}

	/// <summary>
	/// 2 to 10 shapes of the six kinds, each drawn with the options of its tab.
	/// </summary>
	[DgMatchPattern(Table = ".*", Column = ".*", Priority = 1)]
	[DgGeneratedType("geometrycollection")]
	[DgGeneratedType("geomcollection")]
	[DgOptionsType(typeof(MySqlGeometryCollectionGeneratorOptions))]
	[DgOptionView(typeof(Views.MySqlGeometryCollectionGeneratorView), ViewModelType = typeof(Views.MySqlGeometryCollectionGeneratorOptionsViewModel))]
	[DgPreviewFormatter(typeof(MultiPointPreviewFormatter))]
	[System.Runtime.InteropServices.Guid("539d6546-b813-4592-9b47-8d703039b1a7")]
	public class MySqlGeometryCollectionGenerator : DataGenerator<byte[]>
	{
		private readonly MySqlGeometryCollectionGeneratorOptions collectionOptions;
		private readonly DataGenerator point, polygon, multiPoint, multiPolygon;

		public MySqlGeometryCollectionGenerator(IGeneratorOptions options) : base(options)
		{
			collectionOptions = (MySqlGeometryCollectionGeneratorOptions)options;
			point = new MySqlPointGenerator(collectionOptions.PointGeneratorOptions);
			polygon = new MySqlPolygonGenerator(collectionOptions.PolygonGeneratorOptions);
			multiPoint = new MySqlMultiPointGenerator(collectionOptions.MultiPointGeneratorOptions);
			// A second polygon generator, fed the multipolygon tab's options, draws each polygon
			// of a multipolygon.
			multiPolygon = new MySqlPolygonGenerator(collectionOptions.MultiPolygonGeneratorOptions);
		}

		/// <summary>
		/// The point count comes from the options' MinPointCount and MaxPointCount, and coordinates
		/// are drawn and rounded to 4 decimals as in the point generator.
		/// </summary>
		private List<WkbPoint> Line(MySqlMultiPointGeneratorOptions line) => Enumerable.Range(0, Random.Next(line.MinPointCount, line.MaxPointCount))
			.Select(i => new WkbPoint { X = Math.Round(Random.Next((double)line.MinX, line.MaxX), 4), Y = Math.Round(Random.Next((double)line.MinY, line.MaxY), 4) }).ToList();

		private IGeometryObject Next(IDgContext context)
		{
			var index = 0;
			switch (Random.Next(0, 5))
			{
				// Generated WKB is read back into shape objects from index 0, so the collection
				// can write all its members under its own header.
				case 0: return WkbPoint.LoadFromBinary((byte[])point.Generate(context), ref index);
				case 1: return new WkbLineString { Points = Line(collectionOptions.LineStringGeneratorOptions) };
				case 2: return WkbPolygon.LoadFromBinary((byte[])polygon.Generate(context), ref index);
				case 3: return WkbMultiPoint.LoadFromBinary((byte[])multiPoint.Generate(context), ref index);
				case 4: return new WkbMultiLineString { Rings = Enumerable.Range(0, Random.Next(1, 3)).Select(i => Line(collectionOptions.MultiLineStringGeneratorOptions)).ToList() };
				// Each polygon gets its own index j starting at 0, because every generated array
				// is a separate WKB.
				default: return new WkbMultiPolygon { Polygons = Enumerable.Range(0, Random.Next(1, 3)).Select(i => { var j = 0; return WkbPolygon.LoadFromBinary((byte[])multiPolygon.Generate(context), ref j); }).ToList() };
			}
		}

		/// <summary>
		/// The member count comes from MinSpatialObjectsCount and MaxSpatialObjectsCount. Each
		/// member is drawn by Next, and all are written as one GeometryCollection WKB.
		/// </summary>
		protected override byte[] GenerateNextRandom(IDgContext context) =>
			new WkbGeometryCollection { Geometries = Enumerable.Range(0, Random.Next(collectionOptions.MinSpatialObjectsCount, collectionOptions.MaxSpatialObjectsCount)).Select(i => Next(context)).ToList() }.ToBinary();
	}
}
