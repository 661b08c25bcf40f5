/*
 * Supplies the default regular expression for MySQL spatial columns, written as well-known text
 * such as POINT(x y), and picks it by the column type name. GetDefaultExpression hands each type
 * name to a static builder, and the builders are assembled from shared pieces: one coordinate
 * number pattern, a two-coordinate point, two five-point line templates and two polygon ring
 * templates. GEOMETRY and GEOMETRYCOLLECTION reuse all six single-type builders as alternatives.
 * Assign fixes the column size limit once the base assignment has run.
 */
using System;
using System.Text;
using Devart.DbForge.DataGeneration.Interfaces;
using Devart.DbForge.DataGeneration.MySql;
using Devart.DbForge.DataGeneration.Options;
using Devart.Shell;

namespace Devart.DbForge.DataGeneration.MySql.Options
{
	/// <summary>
	/// Configures a geometry type generation options for values being inserted into the MySQL database while generating data.
	/// </summary>
	[Serializable]
	public class MySqlGeometryRegularExpressionGeneratorOptions : RegularExpressionGeneratorOptions
	{		
		/// <summary>
		/// Matches one coordinate: up to five digits, an optional dot, one or two digits, then an
		/// optional exponent whose first digit is 0 to 3, so "123.45E-12" matches.
		/// </summary>
		static string unsignedDoubleDefaultRegexp = "\\d{0,5}\\.?\\d{1,2}(E[-+]?[0-3]\\d)?";
		// 5 points
		static string lineContentFormat = "1\\d\\.\\d{{1,3}} {0}, 3\\d\\.\\d{{1,3}} {0}, 5\\d\\.\\d{{1,3}} {0}, 7\\d\\.\\d{{1,3}} {0}, 9\\d\\.\\d{{1,3}} {0}";
		// 5 points
		static string lineContentFormat2 = "10\\d\\.\\d{{1,3}} {0}, 30\\d\\.\\d{{1,3}} {0}, 50\\d\\.\\d{{1,3}} {0}, 70\\d\\.\\d{{1,3}} {0}, 90\\d\\.\\d{{1,3}} {0}";
		// 5 points
		static string polygonContent = "10 10, (2\\d\\.\\d{1,2} 1\\d\\.\\d{1,2},)? 4\\d\\.\\d{1,2} 1\\d\\.\\d{1,2}, (5\\d\\.\\d{1,2} 3\\d\\.\\d{1,2},)? 5\\d\\.\\d{1,2} 5\\d\\.\\d{1,2}, (3\\d\\.\\d{1,2} 5\\d\\.\\d{1,2},)? 1\\d\\.\\d{1,2} 5\\d\\.\\d{1,2}, 10 10";
		// 5 points
		static string polygonContent2 = "100 100, (12\\d\\.\\d{1,2} 11\\d\\.\\d{1,2},)? 14\\d\\.\\d{1,2} 11\\d\\.\\d{1,2}, (15\\d\\.\\d{1,2} 13\\d\\.\\d{1,2},)? 15\\d\\.\\d{1,2} 15\\d\\.\\d{1,2}, (13\\d\\.\\d{1,2} 15\\d\\.\\d{1,2},)? 11\\d\\.\\d{1,3} 15\\d\\.\\d{1,2}, 100 100";

		#region Methods
		/// <inheritdoc cref="RegularExpressionGeneratorOptions.GetDefaultExpression(DgColumnType)"/>
		protected override string GetDefaultExpression(DgColumnType dbColumnType)
		{
			Container.Resolve<IDgColumnTypeHelper>().IsUnsigned(dbColumnType);
			// Matching is by exact type name, so a name in another letter case falls to the
			// default branch.
			switch (dbColumnType.Name)
			{
				case "POINT":
					return CreatePointRegex();
				case "LINESTRING":
					return CreateLineStringRegex();
				case "MULTILINESTRING":
					return CreateMultiLineStringRegex();
				case "POLYGON":
					return CreatePolygonRegex();
				case "MULTIPOLYGON":
					return CreateMultiPolygonRegex();
				case "MULTIPOINT":
					return CreateMultiPointRegex();
				case "GEOMETRY":
					return CreateGeometryRegex();
				case "GEOMETRYCOLLECTION":
				case "GEOMCOLLECTION":
					return CreateGeometryCollectionRegex();
				default:
					// Any non-spatial type name gets an empty expression.
					return string.Empty;
			}
		}
		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="MySqlGeometryRegularExpressionGeneratorOptions"/> class.
		/// </summary>
		public MySqlGeometryRegularExpressionGeneratorOptions()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MySqlGeometryRegularExpressionGeneratorOptions"/> class.
		/// </summary>
		/// <param name="column">Corresponding <see cref="DgColumn"/> instance.</param>
		/// <param name="settings">Corresponding <see cref="DgSettings"/> instance.</param>
		public MySqlGeometryRegularExpressionGeneratorOptions(DgColumn column, DgSettings settings)
			: base(column, settings)
		{
		}
		#endregion

		/// <inheritdoc cref="RegularExpressionGeneratorOptions.Assign"/>
		public override void Assign(DgColumn column, DgSettings settings)
		{
			base.Assign(column, settings);
			// This runs after base.Assign so that the value of 1000 replaces whatever size the
			// base set from the column.
			ColumnMaxSize = 1000;
		}

		#region **** Generate Regex methods for geometry types *****

		static string CreatePointContentRegex()
		{
			StringBuilder regexBuilder = new StringBuilder();
			// Puts two copies of the coordinate pattern side by side with one space between them,
			// which gives the "x y" pair.
			regexBuilder.AppendFormat("{0} {0}", unsignedDoubleDefaultRegexp);
			return regexBuilder.ToString();
		}

		static string CreatePointRegex()
		{
			StringBuilder regexBuilder = new StringBuilder();
			regexBuilder.AppendFormat(@"POINT\({0}\)", CreatePointContentRegex());
			return regexBuilder.ToString();
		}

		static string CreateMultiPointContentRegex()
		{
			StringBuilder regexBuilder = new StringBuilder();
			// The doubled braces survive AppendFormat as "{1,10}". The result is one point
			// followed by 1 to 10 more ", point" groups, so 2 to 11 points in all.
			var repeats = @"{{1,10}}";
			regexBuilder.AppendFormat(@"{0}(, {0})" + repeats, CreatePointContentRegex());
			return regexBuilder.ToString();
		}

		static string CreateMultiPointRegex()
		{
			StringBuilder regexBuilder = new StringBuilder();
			regexBuilder.AppendFormat(@"MULTIPOINT\({0}\)", CreateMultiPointContentRegex());
			return regexBuilder.ToString();
		}

		static string CreateLineStringRegex()
		{
			StringBuilder regexBuilder = new StringBuilder();
			regexBuilder.Append(@"LINESTRING\(");
			// The line template has a fixed X range for each point (10–19.x, 30–39.x, and so on,
			// always ascending), and each {0} becomes the Y coordinate. Its doubled braces turn
			// into {1,3} quantifiers.
			regexBuilder.AppendFormat(lineContentFormat, unsignedDoubleDefaultRegexp);
			regexBuilder.Append(@"\)");
			return regexBuilder.ToString();
		}

		static string CreatePolygonRegex()
		{
			StringBuilder regexBuilder = new StringBuilder();
			// polygonContent goes in as a format argument and is never parsed as a format string,
			// so its single braces are safe here. The ring opens and closes on "10 10" and has
			// three fixed corners between them, with three optional vertices marked by "?", so 5
			// to 8 points.
			regexBuilder.AppendFormat(@"POLYGON\(\({0}\)\)", polygonContent);
			return regexBuilder.ToString();
		}

		static string CreateMultiLineStringRegex()
		{
			StringBuilder regexBuilder = new StringBuilder();
			regexBuilder.Append(@"MULTILINESTRING\(\(");
			regexBuilder.AppendFormat(lineContentFormat, unsignedDoubleDefaultRegexp);
			regexBuilder.Append(@"\),\(");
			// The second line uses X ranges that start at 100, so the two member lines cover
			// separate X ranges.
			regexBuilder.AppendFormat(lineContentFormat2, unsignedDoubleDefaultRegexp);
			regexBuilder.Append(@"\)\)");
			return regexBuilder.ToString();
		}

		static string CreateMultiPolygonRegex()
		{
			StringBuilder regexBuilder = new StringBuilder();
			regexBuilder.Append(@"MULTIPOLYGON\(\(\(");
			// Append is used here and not AppendFormat because the polygon templates contain
			// literal braces.
			regexBuilder.Append(polygonContent);
			regexBuilder.Append(@"\)\),\(\(");
			regexBuilder.Append(polygonContent2);
			regexBuilder.Append(@"\)\)\)");
			return regexBuilder.ToString();
		}

		static string CreateGeometryRegex()
		{
			StringBuilder stringBuilder = new StringBuilder();
			// The six alternatives are unanchored, and each one is wrapped in its own group so
			// that "|" separates whole shapes.
			stringBuilder.AppendFormat("({0})|({1})|({2})|({3})|({4})|({5})", CreatePointRegex(), CreateMultiPointRegex(), CreatePolygonRegex(), CreateMultiPolygonRegex(), CreateLineStringRegex(), CreateMultiLineStringRegex());
			return stringBuilder.ToString();
		}
		static string CreateGeometryCollectionRegex()
		{
			StringBuilder stringBuilder = new StringBuilder();
			// The collection wraps exactly one shape, chosen from the same six alternatives.
			stringBuilder.AppendFormat(@"GEOMETRYCOLLECTION\((({0})|({1})|({2})|({3})|({4})|({5}))\)", CreatePointRegex(), CreateMultiPointRegex(), CreatePolygonRegex(), CreateMultiPolygonRegex(), CreateLineStringRegex(), CreateMultiLineStringRegex());
			return stringBuilder.ToString();
		}
		#endregion
	}
}
