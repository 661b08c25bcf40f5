using System;
using System.Globalization;
using System.Text;
using System.Collections.Generic;
using System.Linq;

namespace Devart.DbForge.DataGeneration.MySql
{
  /// <summary>
  /// Parses and writes geometry values in text form and in a binary form of one byte-order byte
  /// followed by a 4-byte type code.
  /// </summary>
  internal class GeometryHelpers
  {
    /// <summary>
    /// Parsers take the whole text and advance currentIndex past what they consumed.
    /// </summary>
    private delegate IGeometryObject GeometryParseFunction(string value, ref int currentIndex);
    private static Dictionary<string, GeometryParseFunction> _geometryParsers;

    /// <summary>
    /// Requires at least 9 bytes from currentIndex and the expected type code; on success
    /// currentIndex points just past the 5-byte header.
    /// </summary>
    public static void CheckBinaryFormatAndGeometryType(GeometryType expectedType, byte[] value, ref int currentIndex, string errMessage)
    {
      // 9 bytes is the header (1 + 4) plus at least four more bytes.
      if (value == null || value.Length - currentIndex < 9)
        throw new ArgumentException(errMessage);

      currentIndex++; // skip byte order
      // BitConverter reads in machine byte order; the byte-order byte is skipped, not used.
      if (BitConverter.ToInt32(value, currentIndex) != (int)expectedType)
        throw new ArgumentException(errMessage);
      currentIndex += 4; // skip geometry type
    }

    /// <summary>
    /// Quick check whether binary geometry has the MySQL geometry format.
    /// </summary>
    public static bool IsMySqlBinaryGeometryType(byte[] value, out GeometryType? geometryType)
    {
      geometryType = null;
      // The type code sits at offset 1, after the byte-order byte, so fewer than 9 bytes cannot be
      // checked.
      if (value == null || value.Length < 9)
        return false;

      // skip byte order
      var wkbGeometryType = BitConverter.ToInt32(value, 1);

      // ensure type is defined
      if (Enum.IsDefined(typeof(GeometryType), wkbGeometryType))
      {
        geometryType = (GeometryType)wkbGeometryType;
        return true;
      }
      geometryType = null;
      
      return false;
    }

    /// <summary>
    /// Used for element counts; a negative value means the data is malformed.
    /// </summary>
    public static int ReadAndVerifyInt(byte[] value, ref int currentIndex, string errMessage)
    {
      int res = BitConverter.ToInt32(value, currentIndex);
      if (res < 0)
        throw new ArgumentException(errMessage);
      currentIndex += 4;
      return res;
    }

    /// <summary>
    /// Convert a list of WKBGeometryObject in the binary format.
    /// </summary>
    public static void ConvertListToBinary<T>(List<byte> binaryContent, IEnumerable<T> geometryObjList) where T : IGeometryObject
    {
      // Written as count then items, the same layout LoadGeometryFromBinary expects for lists. The
      // sequence is enumerated twice, once to count and once to write.
      var count = geometryObjList.Count();
      
      // now write the number of items
      binaryContent.AddRange(BitConverter.GetBytes(count));

      // Write each item in binary
      foreach (var item in geometryObjList)
        binaryContent.AddRange(item.ToBinary());
    }

    /// <summary>
    /// Convert a list of WKBGeometryObject to text representation.
    /// </summary>
    public static string ListToString<T>(IEnumerable<T> geometryObjList) where T : IGeometryObject
    {
      // Example: two items give "(a),(b)", with no spaces and no outer parentheses.
      var stringContent = new StringBuilder();
      var count = 0;
      foreach (var item in geometryObjList)
      {
        if (count++ > 0)
          stringContent.Append(",");
        stringContent.AppendFormat("({0})", item.ContentToString());
      }
     
      return stringContent.ToString();
    }

    public static Tuple<double, double> ParsePoint(string value)
    {
      // Expects exactly one space between the two coordinates; "1  2" splits into three parts and
      // is rejected.
      var coordinates = value.Trim().Split(new char[] { ' ' });
      if (coordinates.Length != 2)
        throw new ArgumentException("Invalid geometry point format");
      // Invariant culture so a decimal point always parses the same whatever the machine locale.
      var latitude = double.Parse(coordinates[0], NumberStyles.Any, CultureInfo.InvariantCulture);
      var longitude = double.Parse(coordinates[1], NumberStyles.Any, CultureInfo.InvariantCulture);
      return new Tuple<double, double>(latitude, longitude);
    }

    public static List<Tuple<double, double>> ParsePoints(string value)
    {
      // At least two comma-separated points are required; a single point throws.
      var items = value.Split(new char[] { ',' });
      if (items.Length < 2)
        throw new ArgumentException("Invalid geometry points format");
      var points = new List<Tuple<double, double>>();
      
      foreach (var item in items)
        points.Add(ParsePoint(item));

      return points;
    }

    public static List<Tuple<double, double>> ParsePointList(string prefix, string value, ref int currentIndex)
    {
      // The prefix must start exactly at currentIndex and match case-sensitively.
      if (currentIndex >= value.Length || !value.Substring(currentIndex, prefix.Length).Equals(prefix))
        throw new ArgumentException("Invalid geometry points format");
      currentIndex += prefix.Length;
      return ParsePoints(ExtractContent(value, ref currentIndex));
    }

    public static string ExtractContent(string value, ref int currentIndex)
    {
      // Takes the text up to the first ')', so nested parentheses are not handled here.
      // currentIndex ends on the ')' itself, not past it.
      var begin = value.IndexOf('(', currentIndex);
      var end = value.IndexOf(')', begin);
      // Also throws when either bracket is missing, or when the brackets are empty or reversed.
      if (begin >= end)
        throw new ArgumentException("Invalid geometry points format");
      currentIndex = end;
      return value.Substring(begin + 1, end - begin - 1);
    }

    /// <summary>
    /// Parse geometry objects in text format.
    /// Supported formats:
    /// - POINT(x y)
    /// - MULTIPOINT((x y), (x y),...)
    /// - LINESTRING(x y, x y, ...)
    /// - MULTILINESTRING((x y, x, y, ...), (x y, x, y, ...), ...)
    /// - POLYGON((x y, x y, x, ...), (x y, x y, x...), ...) note that the polygon specify the external bound and internal bound
    /// - MULTIPOLYGON(((x y, x y, x...), (x y, x y, x...)), (x y, x y, x...)...)
    /// </summary>
    public static IGeometryObject ParseGeometry(string value, ref int currentIndex)
    {
      // The keyword is everything from currentIndex up to the first '('; a space before '(' makes
      // the lookup fail and null is returned.
      var index = value.IndexOf('(', currentIndex);
      if (index < 0)
        return null;
      var geometryTypeString = value.Substring(currentIndex, index - currentIndex);
      
      // An unknown keyword yields null rather than an exception.
      if (!_geometryParsers.ContainsKey(geometryTypeString))
        return null;

      return _geometryParsers[geometryTypeString].Invoke(value, ref currentIndex);
    }

    /// <summary>
    /// Parse Geometry object in Binary format.
    /// The Binary format for a geometry object is:
    /// - byte: byte order
    /// - int: Geometry type (Point, LineString, ...)
    /// - then the geometry value dependending of the geometry type.
    /// 
    /// For example the binary format of a point is:
    /// - byte: byte order
    /// - int: geometry type
    /// - double: the latitude 
    /// - double: the longitude
    /// 
    /// A list is written with an integer to indicate the number of items, then each items.
    /// </summary>
    public static IGeometryObject LoadGeometryFromBinary(byte[] value, ref int currentIndex)
    {
      if (value == null || (value.Length - currentIndex < 9))
        throw new ArgumentException("Invalid geometry WKB format");

      // Peeks at the type code without moving currentIndex; the chosen loader reads the header
      // itself.
      var geometryType = (GeometryType)BitConverter.ToInt32(value, currentIndex + 1);
      IGeometryObject geometryObj = null;
      switch (geometryType)
      {
        case GeometryType.Point:
          geometryObj = WkbPoint.LoadFromBinary(value, ref currentIndex);
          break;
        case GeometryType.MultiPoint:
          geometryObj = WkbMultiPoint.LoadFromBinary(value, ref currentIndex);
          break;
        case GeometryType.Polygon:
          geometryObj = WkbPolygon.LoadFromBinary(value, ref currentIndex);
          break;
        case GeometryType.MultiPolygon:
          geometryObj = WkbMultiPolygon.LoadFromBinary(value, ref currentIndex);
          break;
        case GeometryType.LineString:
          geometryObj = WkbLineString.LoadFromBinary(value, ref currentIndex);
          break;
        case GeometryType.MultiLineString:
          geometryObj = WkbMultiLineString.LoadFromBinary(value, ref currentIndex);
          break;
        case GeometryType.GeometryCollection:
          geometryObj = WkbGeometryCollection.LoadFromBinary(value, ref currentIndex);
          break;
        default:
          throw new ArgumentException("Invalid geometry WKB format");
      }

      return geometryObj;
    }

    public const string PointKeyword = "POINT";
    public const string MultiPointKeyword = "MULTIPOINT";
    public const string LineStringKeyword = "LINESTRING";
    public const string MultiLineStringKeyword = "MULTILINESTRING";
    public const string PolygonKeyword = "POLYGON";
    public const string MultiPolygonKeyword = "MULTIPOLYGON";
    public const string GeometryCollectionKeyword = "GEOMETRYCOLLECTION";
    public const string GeomCollectionKeyword = "GEOMCOLLECTION";

    /// <summary>
    /// Keys are upper-case and matched exactly, so lower-case keywords are not recognised.
    /// </summary>
    static GeometryHelpers()
    {
      _geometryParsers = new Dictionary<string, GeometryParseFunction>();
      _geometryParsers.Add(PointKeyword, (string value, ref int currentIndex) => WkbPoint.LoadFromText(value, ref currentIndex));
      _geometryParsers.Add(MultiPointKeyword, (string value, ref int currentIndex) => WkbMultiPoint.LoadFromText(value, ref currentIndex));
      _geometryParsers.Add(PolygonKeyword, (string value, ref int currentIndex) => WkbPolygon.LoadFromText(value, ref currentIndex));
      _geometryParsers.Add(MultiPolygonKeyword, (string value, ref int currentIndex) => WkbMultiPolygon.LoadFromText(value, ref currentIndex));
      _geometryParsers.Add(LineStringKeyword, (string value, ref int currentIndex) => WkbLineString.LoadFromText(value, ref currentIndex));
      _geometryParsers.Add(MultiLineStringKeyword, (string value, ref int currentIndex) => WkbMultiLineString.LoadFromText(value, ref currentIndex));
      _geometryParsers.Add(GeometryCollectionKeyword, (string value, ref int currentIndex) => WkbGeometryCollection.LoadFromText(value, ref currentIndex));
      _geometryParsers.Add(GeomCollectionKeyword, (string value, ref int currentIndex) => WkbGeometryCollection.LoadFromText(value, ref currentIndex));
    }
  }
}
