/*
 * Holds the MySQL-specific option objects that generators read their settings from, plus the
 * weighted item types and the persisted option groups for generation and population. Each options
 * class extends a shared base (RangeGeneratorOptions<T>, TextGeneratorOptions,
 * CommonGeneratorOptions and others) and overrides only what differs: numeric limits, default
 * patterns, starting values taken from the column in Assign, and checks in GetValidateResults. A
 * GetValidateResults override returns null when it finds nothing and otherwise a list of errors.
 * The geometry classes form a chain where each class checks its own counts first and then defers
 * to the point bounds check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Devart.DbForge.DataGeneration.Options;
using Devart.DbForge.MySql;
using Devart.Shell;

namespace Devart.DbForge.DataGeneration.MySql.Options
{
	/// <summary>
	/// TINYINT: -128..127, or 0..255 when the column is unsigned.
	/// </summary>
	[Serializable]
	public class MySqlTinyIntegerGeneratorOptions : RangeGeneratorOptions<short>
	{
		public MySqlTinyIntegerGeneratorOptions() { }
		/// <summary>
		/// A null ColumnType is treated as signed. short is used because it holds both -128 and
		/// 255.
		/// </summary>
		protected override short LowerLimit => ColumnType?.IsUnsigned == true ? (short)0 : (short)-128;
		protected override short UpperLimit => ColumnType?.IsUnsigned == true ? (short)255 : (short)127;
	}

	/// <summary>
	/// MEDIUMINT: -8388608..8388607, or 0..16777215 when unsigned.
	/// </summary>
	[Serializable]
	public class MySqlMediumIntegerGeneratorOptions : RangeGeneratorOptions<int>
	{
		public MySqlMediumIntegerGeneratorOptions() { }
		/// <summary>
		/// The 24-bit MEDIUMINT range: -2^23 to 2^23-1 signed, 0 to 2^24-1 unsigned.
		/// </summary>
		protected override int LowerLimit => ColumnType?.IsUnsigned == true ? 0 : -8388608;
		protected override int UpperLimit => ColumnType?.IsUnsigned == true ? 16777215 : 8388607;
	}

	[Serializable]
	public class MySqlUnsignedSmallIntegerGeneratorOptions : RangeGeneratorOptions<ushort>
	{
		public MySqlUnsignedSmallIntegerGeneratorOptions() { }
		protected override ushort LowerLimit => 0;
		/// <summary>
		/// The whole 0 to 65535 range of ushort.
		/// </summary>
		protected override ushort UpperLimit => ushort.MaxValue;
	}

	[Serializable]
	public class MySqlUnsignedBigIntGeneratorOptions : RangeGeneratorOptions<ulong>
	{
		public MySqlUnsignedBigIntGeneratorOptions() { }
		protected override ulong LowerLimit => 0;
		/// <summary>
		/// The whole ulong range, 0 to 18446744073709551615, which long cannot hold.
		/// </summary>
		protected override ulong UpperLimit => ulong.MaxValue;
	}

	[Serializable]
	public class MySqlYearGeneratorOptions : RangeGeneratorOptions<short>
	{
		public MySqlYearGeneratorOptions() { }
		/// <summary>
		/// The range of MySQL's YEAR type.
		/// </summary>
		protected override short LowerLimit => 1901;
		protected override short UpperLimit => 2155;
	}

	/// <summary>
	/// Strings of the characters in CharacterSet.
	/// </summary>
	[Serializable]
	public class MySqlVarcharGeneratorOptions : TextGeneratorOptions
	{
		public MySqlVarcharGeneratorOptions() { }
		/// <summary>
		/// 63 characters by default: upper and lower case letters, digits and a space.
		/// </summary>
		public string CharacterSet { get; set; } = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789 ";
	}

	[Serializable]
	public class MySqlLoremIpsumGeneratorOptions : TextGeneratorOptions
	{
		public MySqlLoremIpsumGeneratorOptions() { }
	}

	[Serializable]
	public class MySqlShuffledTextGeneratorOptions : TextGeneratorOptions
	{
		public MySqlShuffledTextGeneratorOptions() { }
		public string SourceText { get; set; } = "The quick brown fox jumps over the lazy dog while the cat sleeps in the warm sun.";
	}

	[Serializable]
	public class MySqlTwaddleGeneratorOptions : TextGeneratorOptions
	{
		public MySqlTwaddleGeneratorOptions() { }
	}

	[Serializable]
	public class MySqlTextFileGeneratorOptions : TextFileGeneratorOptions
	{
		public MySqlTextFileGeneratorOptions() { }
	}

	[Serializable]
	public class MySqlDatabaseTableValuesGeneratorOptions : DatabaseTableValuesGeneratorOptions
	{
		public MySqlDatabaseTableValuesGeneratorOptions() { }
	}

	[Serializable]
	public class MySqlRegularExpressionGeneratorOptions : RegularExpressionGeneratorOptions
	{
		public MySqlRegularExpressionGeneratorOptions() { }

		/// <summary>
		/// Chooses a pattern by the upper-case Name that DgColumnType.Parse sets, so lower-case
		/// names reach the default branch.
		/// </summary>
		protected override string GetDefaultExpression(DgColumnType type)
		{
			switch (type.Name)
			{
				case "BIT": case "BOOL": return "[01]";
				case "DATE": return "20[0-2][0-9]-0[1-9]-[0-2][1-8]";
				case "DATETIME": case "TIMESTAMP": return "20[0-2][0-9]-0[1-9]-[0-2][1-8] [01][0-9]:[0-5][0-9]:[0-5][0-9]";
				case "TIME": return "[01][0-9]:[0-5][0-9]:[0-5][0-9]";
				case "YEAR": return "19[0-9][0-9]";
				case "UUID": return "[0-9a-f]{8}-[0-9a-f]{4}-4[0-9a-f]{3}-[89ab][0-9a-f]{3}-[0-9a-f]{12}";
				// Each value is regex-escaped and joined as alternatives. Example: Values "a.b"
				// and "c" give "(a\.b|c)". With no values the expression is empty.
				case "ENUM": case "SET": return type.Values.Count > 0 ? "(" + string.Join("|", type.Values.ConvertAll(System.Text.RegularExpressions.Regex.Escape)) + ")" : "";
				case "FLOAT": case "DOUBLE": case "DECIMAL": return "[1-9][0-9]{0,2}\\.[0-9]{2}";
				// A name ending in INT gets a number from 1 to 99. Anything else gets a
				// capitalised word of 3 to 11 letters.
				default: return type.Name.EndsWith("INT") ? "[1-9][0-9]{0,1}" : "[A-Z][a-z]{2,10}";
			}
		}
	}

	public class WeightedListItem
	{
		public string Value { get; set; }
		/// <summary>
		/// Relative weight, 1 by default.
		/// </summary>
		public int Weight { get; set; } = 1;
	}

	/// <summary>
	/// Bounds as text of the column's type: numbers, dates or times.
	/// </summary>
	public class WeightedRangeItem
	{
		public string From { get; set; }
		public string To { get; set; }
		public int Weight { get; set; } = 1;
	}

	public class WeightedRegexItem
	{
		public string Expression { get; set; }
		public int Weight { get; set; } = 1;
	}

	/// <summary>
	/// A value, a pattern or, when Items is not empty, a weighted list of its own.
	/// </summary>
	public class WeightedNestedItem
	{
		public string Value { get; set; }
		public string Expression { get; set; }
		public int Weight { get; set; } = 1;
		/// <summary>
		/// Starts empty, which makes the item a plain value or pattern.
		/// </summary>
		public List<WeightedNestedItem> Items { get; set; } = new List<WeightedNestedItem>();
	}

	[Serializable]
	public class MySqlWeightedListGeneratorSingleValuesOptions : CommonGeneratorOptions
	{
		public MySqlWeightedListGeneratorSingleValuesOptions() { }
		/// <summary>
		/// Tells the property grid to edit this list with WeightedListEditor. The same attribute
		/// appears on the other three weighted lists.
		/// </summary>
		[Editor(typeof(DataGeneration.Views.WeightedListEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public List<WeightedListItem> Items { get; set; } = new List<WeightedListItem>();
	}

	[Serializable]
	public class MySqlWeightedListGeneratorRangeValuesOptions : CommonGeneratorOptions
	{
		public MySqlWeightedListGeneratorRangeValuesOptions() { }
		[Editor(typeof(DataGeneration.Views.WeightedListEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public List<WeightedRangeItem> Items { get; set; } = new List<WeightedRangeItem>();
	}

	[Serializable]
	public class MySqlWeightedListGeneratorRegexValuesOptions : CommonGeneratorOptions
	{
		public MySqlWeightedListGeneratorRegexValuesOptions() { }
		[Editor(typeof(DataGeneration.Views.WeightedListEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public List<WeightedRegexItem> Items { get; set; } = new List<WeightedRegexItem>();
	}

	[Serializable]
	public class MySqlWeightedListGeneratorNestedValuesOptions : CommonGeneratorOptions
	{
		public MySqlWeightedListGeneratorNestedValuesOptions() { }
		[Editor(typeof(DataGeneration.Views.WeightedListEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public List<WeightedNestedItem> Items { get; set; } = new List<WeightedNestedItem>();
	}

	[Serializable]
	public class MySqlConstantGeneratorOptions : CommonGeneratorOptions
	{
		public MySqlConstantGeneratorOptions() { }
		public string Value { get; set; } = "";

		/// <summary>
		/// Starts from a value the column accepts: 0 for numbers, a date for dates, a point for geometry.
		/// </summary>
		public override void Assign(DgColumn column, DgSettings settings)
		{
			// base.Assign runs first, so the base state is set before Value is replaced.
			base.Assign(column, settings);
			var name = column.ColumnType.Name;
			// The conditions are tested in order, and a name ending in INT (e.g. TINYINT, BIGINT)
			// gets "0". When no branch applies, the first ENUM/SET value is used, or "" when
			// Values is empty, as for VARCHAR. A null Name would throw here.
			Value = name == "BOOL" ? "False" : name.EndsWith("INT") || name == "BIT" || name == "DECIMAL" || name == "FLOAT" || name == "DOUBLE" ? "0"
				: name == "YEAR" ? "2000" : name == "DATE" ? "2000-01-01" : name == "DATETIME" || name == "TIMESTAMP" ? "2000-01-01 00:00:00" : name == "TIME" ? "00:00:00"
				: name == "POINT" || name == "GEOMETRY" ? "POINT(0 0)" : column.ColumnType.Values.FirstOrDefault() ?? "";
		}
	}

	[Serializable]
	public class MySqlEnumGeneratorOptions : CommonGeneratorOptions
	{
		public MySqlEnumGeneratorOptions() { }
		public List<string> SelectedValues { get; set; } = new List<string>();

		public override void Assign(DgColumn column, DgSettings settings)
		{
			base.Assign(column, settings);
			// Copies the column's values into a new list, so every value starts selected and
			// changing the selection leaves the column's list untouched.
			SelectedValues = new List<string>(column.ColumnType.Values);
		}

		/// <summary>
		/// Only an ENUM with nothing selected is an error. A SET with no selection passes, and null
		/// means no problems.
		/// </summary>
		protected override List<ValidationResult> GetValidateResults() =>
			SelectedValues.Count == 0 && ColumnType?.Name == "ENUM" ? new List<ValidationResult> { ValidationResult.CreateError(DataGeneratorSR.ValidationNoValueSelected) } : null;
	}

	[Serializable]
	public class MySqlPythonGeneratorOptions : CommonGeneratorOptions
	{
		public MySqlPythonGeneratorOptions() { }
		/// <summary>
		/// The default script is just "row_index".
		/// </summary>
		public string Script { get; set; } = "row_index";
	}

	[Serializable]
	public class MySqlTimeGeneratorOptions : CommonGeneratorOptions
	{
		public MySqlTimeGeneratorOptions() { }
		public string MinValue { get; set; } = "00:00:00";
		public string MaxValue { get; set; } = "23:59:59";

		/// <summary>
		/// Both bounds inside MySQL's -838:59:59..838:59:59, the minimum not above the maximum.
		/// </summary>
		protected override List<ValidationResult> GetValidateResults()
		{
			// 838 hours, 59 minutes, 59 seconds, MySQL's TIME limit in each direction.
			var limit = new TimeSpan(838, 59, 59);
			TimeSpan min, max;
			// A bound that ParseTime cannot read is reported as the same out-of-range error. Only
			// FormatException and OverflowException are caught, so other exceptions still
			// propagate.
			try
			{
				min = global::Devart.DbForge.DataGeneration.Generators.ColumnValue.ParseTime(MinValue);
				max = global::Devart.DbForge.DataGeneration.Generators.ColumnValue.ParseTime(MaxValue);
			}
			catch (Exception e) when (e is FormatException || e is OverflowException)
			{
				return new List<ValidationResult> { ValidationResult.CreateError(string.Format(DataGeneratorSR.ValidationValueOutOfRange, "-838:59:59", "838:59:59")) };
			}
			// The range is checked before the order, so a bound past the limit reports only the
			// range error.
			if (min < -limit || max > limit)
				return new List<ValidationResult> { ValidationResult.CreateError(string.Format(DataGeneratorSR.ValidationValueOutOfRange, "-838:59:59", "838:59:59")) };
			// Equal bounds are accepted, and null means both checks passed.
			return min > max ? new List<ValidationResult> { ValidationResult.CreateError(DataGeneratorSR.ValidationMinGreaterThanMax) } : null;
		}
	}

	[Serializable]
	public class MySqlFloatGeneratorOptions : CommonGeneratorOptions { }

	[Serializable]
	public class MySqlDoubleGeneratorOptions : CommonGeneratorOptions { }

	[Serializable]
	public class MySqlDateGeneratorOptions : CommonGeneratorOptions { }

	/// <summary>
	/// Points inside [MinX, MaxX] x [MinY, MaxY].
	/// </summary>
	[Serializable]
	public class MySqlPointGeneratorOptions : CommonGeneratorOptions
	{
		public MySqlPointGeneratorOptions() { }
		public MySqlPointGeneratorOptions(IIocContainer container, DgColumn column) : base(container, column) { }
		/// <summary>
		/// The default box is 360 units wide and 180 high, centred on the origin.
		/// </summary>
		public short MinX { get; set; } = -180;
		public short MaxX { get; set; } = 180;
		public short MinY { get; set; } = -90;
		public short MaxY { get; set; } = 90;

		protected override List<ValidationResult> GetValidateResults()
		{
			// One error covers both axes, and equal bounds are allowed.
			if (MinX > MaxX || MinY > MaxY)
				return new List<ValidationResult> { ValidationResult.CreateError(MySqlDataGeneratorSR.ValidationMinPointLessOrEqualToMaxPoint) };
			return null;
		}
	}

	[Serializable]
	public class MySqlMultiPointGeneratorOptions : MySqlPointGeneratorOptions
	{
		public MySqlMultiPointGeneratorOptions() { }
		public MySqlMultiPointGeneratorOptions(IIocContainer container, DgColumn column) : base(container, column) { }
		public int MinPointCount { get; set; } = 1;
		public int MaxPointCount { get; set; } = 5;

		protected override List<ValidationResult> GetValidateResults()
		{
			// The count is checked before the point bounds, so only one error is returned at a
			// time. Example: MinPointCount 0 fails even when MaxPointCount is 5.
			if (MinPointCount < 1 || MinPointCount > MaxPointCount)
				return new List<ValidationResult> { ValidationResult.CreateError(MySqlDataGeneratorSR.ValidationMinPointLessOrEqualToMaxPoint) };
			return base.GetValidateResults();
		}
	}

	[Serializable]
	public class MySqlPolygonGeneratorOptions : MySqlPointGeneratorOptions
	{
		public MySqlPolygonGeneratorOptions() { }
		public MySqlPolygonGeneratorOptions(IIocContainer container, DgColumn column) : base(container, column) { }
		public int MinVertexCount { get; set; } = 3;
		public int MaxVertexCount { get; set; } = 6;

		protected override List<ValidationResult> GetValidateResults()
		{
			// A polygon needs at least three vertices, and the minimum may not exceed the maximum.
			if (MinVertexCount < 3 || MinVertexCount > MaxVertexCount)
				return new List<ValidationResult> { ValidationResult.CreateError(MySqlDataGeneratorSR.ValidationMinPointLessOrEqualToMaxPoint) };
			return base.GetValidateResults();
		}
	}

	[Serializable]
	public class MySqlLineStringGeneratorOptions : MySqlMultiPointGeneratorOptions
	{
		public MySqlLineStringGeneratorOptions() { }
		/// <summary>
		/// Only this constructor raises the minimum to 2. The parameterless one keeps the inherited
		/// 1.
		/// </summary>
		public MySqlLineStringGeneratorOptions(IIocContainer container, DgColumn column) : base(container, column) { MinPointCount = 2; }
	}

	[Serializable]
	public class MySqlMultiLineStringGeneratorOptions : MySqlMultiPointGeneratorOptions
	{
		public MySqlMultiLineStringGeneratorOptions() { }
		public MySqlMultiLineStringGeneratorOptions(IIocContainer container, DgColumn column) : base(container, column) { MinPointCount = 2; }
	}

	[Serializable]
	public class MySqlMultiPolygonGeneratorOptions : MySqlPolygonGeneratorOptions
	{
		public MySqlMultiPolygonGeneratorOptions() { }
		public MySqlMultiPolygonGeneratorOptions(IIocContainer container, DgColumn column) : base(container, column) { }
	}

	/// <summary>
	/// The options page of the synchronization group: its options in a property grid.
	/// </summary>
	public class MySqlDgDataSynchronizationOptionGroupController
	{
		/// <summary>
		/// Builds a new property grid for each call, showing the group's options by category and
		/// filling its parent.
		/// </summary>
		public System.Windows.Forms.Control CreateControl(IOptionGroup group) =>
			new System.Windows.Forms.PropertyGrid { SelectedObject = group, Dock = System.Windows.Forms.DockStyle.Fill, PropertySort = System.Windows.Forms.PropertySort.Categorized };
	}
}

namespace Devart.DbForge.DataGeneration
{
	/// <summary>
	/// The persisted base of the general data generator options.
	/// </summary>
	[Serializable]
	public class DgOptionGroup : OptionGroup
	{
		[Persistent, DefaultValue(1000)]
		public int DefaultRowsCount { get; set; }

		[Persistent, DefaultValue(10)]
		public int PreviewRowsCount { get; set; }
	}

	/// <summary>
	/// Data population options; equal when every option is.
	/// </summary>
	[Serializable]
	public class DgDataSynchronizationOptions : OptionGroup, IOptionGroup
	{
		[Persistent, DefaultValue(SynchronizeType.Execute)]
		public SynchronizeType SynchronizeType { get; set; }

		/// <summary>
		/// Unlike SynchronizeType, this property carries no Persistent or DefaultValue attribute.
		/// </summary>
		public virtual bool IncludeUseDatabase { get; set; }

		[Browsable(false)]
		public virtual string OptionsId => Name;

		/// <summary>
		/// new virtual hides the base member and opens a point that derived groups can override.
		/// Calls made through a DgDataSynchronizationOptions reference reach those overrides, and
		/// here it just forwards to the base.
		/// </summary>
		public new virtual object GetValue(string name) => base.GetValue(name);

		public new virtual void SetValue(string name, object value) => base.SetValue(name, value);

		public new virtual bool IsOptionSupported(string name) => base.IsOptionSupported(name);

		/// <summary>
		/// Only the exact runtime type and IncludeUseDatabase are compared, so two instances with
		/// different SynchronizeType values are still equal.
		/// </summary>
		public override bool Equals(object obj) => obj is DgDataSynchronizationOptions other && other.GetType() == GetType() && IncludeUseDatabase == other.IncludeUseDatabase;

		/// <summary>
		/// Hashes the type alone. This stays consistent with Equals, because equal instances always
		/// share a type.
		/// </summary>
		public override int GetHashCode() => GetType().GetHashCode();
	}
}
