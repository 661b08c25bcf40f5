/*
 * Describes MySQL columns and the attributes through which generator classes declare what they
 * serve. DgColumnType.Parse turns a column's data type and full COLUMN_TYPE text into a
 * DgColumnType, and its Key puts that type in the same form that DgGeneratedTypeAttribute carries.
 * DgMatchPatternAttribute tests table and column names against anchored, case-insensitive
 * patterns. The other attributes attach option types, views, descriptive text and preview
 * formatters to a generator class. The interfaces give options and generators access to the column
 * type, the current row and connection, null and uniqueness settings, value distribution and UI
 * text, and DgSettings and ValidationResult carry run settings and validation messages between
 * them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace Devart.DbForge.DataGeneration
{
	/// <summary>
	/// A column type key the generator serves: the lower-case MySQL name, "u" before it when unsigned.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public class DgGeneratedTypeAttribute : Attribute
	{
		/// <summary>
		/// The key is stored exactly as given, so it compares only against a Key built the same
		/// way, e.g. "uint" for an unsigned INT.
		/// </summary>
		public DgGeneratedTypeAttribute(string type) { Type = type; }
		public string Type { get; }
	}

	/// <summary>
	/// Table and Column are regular expressions over the names; the highest Priority is chosen first.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public class DgMatchPatternAttribute : Attribute
	{
		/// <summary>
		/// The default ".*" accepts any name, including an empty one, so an attribute that sets
		/// only Column applies to every table.
		/// </summary>
		public string Table { get; set; } = ".*";
		public string Column { get; set; } = ".*";
		/// <summary>
		/// Defaults to 0 when not set.
		/// </summary>
		public int Priority { get; set; }

		/// <summary>
		/// Wrapping each pattern in ^(?:...)$ forces a match of the whole name rather than a
		/// substring, and the group keeps an alternation anchored at both ends. Null names are
		/// tested as empty strings. Example: with Column "id|.*_id", "user_id" and "ID" match but
		/// "idx" does not.
		/// </summary>
		public bool IsMatch(string table, string column) =>
			Regex.IsMatch(table ?? "", "^(?:" + Table + ")$", RegexOptions.IgnoreCase) && Regex.IsMatch(column ?? "", "^(?:" + Column + ")$", RegexOptions.IgnoreCase);
	}

	[AttributeUsage(AttributeTargets.Class, Inherited = true)]
	public class DgOptionsTypeAttribute : Attribute
	{
		public DgOptionsTypeAttribute(Type type) { Type = type; }
		public Type Type { get; }
	}

	[AttributeUsage(AttributeTargets.Class, Inherited = true)]
	public class DgOptionViewAttribute : Attribute
	{
		public DgOptionViewAttribute(Type view) { ViewType = view; }
		public Type ViewType { get; }
		/// <summary>
		/// Optional and settable, unlike ViewType, which must be passed to the constructor.
		/// </summary>
		public Type ViewModelType { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, Inherited = true)]
	public class DgInfoAttribute : Attribute
	{
		public string Name { get; set; }
		public string Description { get; set; }
		public Type ResourceSource { get; set; }
		public bool IsBaseGenerator { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, Inherited = true)]
	public class DgPreviewFormatterAttribute : Attribute
	{
		public DgPreviewFormatterAttribute(Type type) { Type = type; }
		public Type Type { get; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class DgCategoryDescriptionAttribute : Attribute
	{
		public Type ResourceSource { get; set; }
		public string ResourceName { get; set; }
	}

	/// <summary>
	/// Where the population goes (the same members as the compare parts' synchronization output).
	/// </summary>
	public enum SynchronizeType
	{
		None,
		OpenInEditor,
		SaveToFile,
		Execute
	}

	public enum GeneratorCategory
	{
		/// <summary>
		/// Each member names a string in DataGeneratorSR by its property name, so renaming that
		/// property breaks the link.
		/// </summary>
		[DgCategoryDescription(ResourceSource = typeof(DataGeneratorSR), ResourceName = "CategoryBasic")]
		Basic,
		[DgCategoryDescription(ResourceSource = typeof(DataGeneratorSR), ResourceName = "CategoryMeaningful")]
		Meaningful,
		[DgCategoryDescription(ResourceSource = typeof(DataGeneratorSR), ResourceName = "CategoryUserDefined")]
		UserDefined
	}

	/// <summary>
	/// A column type: Name upper-case without "unsigned"; Length for strings, Values for enum/set.
	/// </summary>
	[Serializable]
	public class DgColumnType
	{
		public string Name { get; set; }
		public bool IsUnsigned { get; set; }
		/// <summary>
		/// Length, Precision and Scale stay null when the metadata passed to Parse has none.
		/// </summary>
		public long? Length { get; set; }
		public int? Precision { get; set; }
		public int? Scale { get; set; }
		/// <summary>
		/// Starts as an empty list and is filled only for ENUM and SET.
		/// </summary>
		public List<string> Values { get; set; } = new List<string>();

		/// <summary>
		/// The key generators declare in [DgGeneratedType].
		/// </summary>
		[XmlIgnore]
		public string Key => (IsUnsigned ? "u" : "") + (Name ?? "").ToLowerInvariant();

		/// <summary>
		/// Reads a MySQL COLUMN_TYPE such as "int(10) unsigned", "varchar(20)" or "enum('a','b')".
		/// </summary>
		public static DgColumnType Parse(string dataType, string columnType, long? length, int? precision, int? scale)
		{
			// dataType and columnType are dereferenced, so neither may be null. "unsigned" is
			// found anywhere in columnType, ignoring case.
			var type = new DgColumnType { Name = dataType.ToUpperInvariant(), IsUnsigned = columnType.IndexOf("unsigned", StringComparison.OrdinalIgnoreCase) >= 0, Length = length, Precision = precision, Scale = scale };
			// Only the display width 1 turns TINYINT into BOOL. "tinyint(1) unsigned" still sets
			// IsUnsigned, which gives the Key "ubool".
			if (type.Name == "TINYINT" && columnType.StartsWith("tinyint(1)", StringComparison.OrdinalIgnoreCase))
				type.Name = "BOOL";
			if (type.Name == "ENUM" || type.Name == "SET")
				foreach (Match m in Regex.Matches(columnType, "'((?:[^']|'')*)'"))
					type.Values.Add(m.Groups[1].Value.Replace("''", "'"));
			return type;
		}
	}

	[Serializable]
	public class DgColumn
	{
		public string Name { get; set; }
		public DgColumnType ColumnType { get; set; } = new DgColumnType();
		public bool IsAutoIncrement { get; set; }
		public bool IsNullable { get; set; }
		public bool IsGenerated { get; set; }
	}

	/// <summary>
	/// Settings of a generation run shared by every column.
	/// </summary>
	[Serializable]
	public class DgSettings
	{
		/// <summary>
		/// Defaults to 1000 rows.
		/// </summary>
		public int RowsCount { get; set; } = 1000;
	}

	public class DgDatabaseName
	{
		private readonly string name;
		public DgDatabaseName(string name) { this.name = name; }
		/// <summary>
		/// A null instance converts to null instead of throwing.
		/// </summary>
		public static explicit operator string(DgDatabaseName n) => n?.name;
		public override string ToString() => name;
	}

	/// <summary>
	/// A validation message; Error is false for a warning.
	/// </summary>
	public class ValidationResult
	{
		public string Message { get; set; }
		public bool IsError { get; set; }
		/// <summary>
		/// Messages built without this helper have IsError false and are warnings.
		/// </summary>
		public static ValidationResult CreateError(string message) => new ValidationResult { Message = message, IsError = true };
		public override string ToString() => Message;
	}
}

namespace Devart.DbForge.DataGeneration.Enums
{
	public enum ValueDistributionMode
	{
		Random,
		RandomBySeed,
		Sequential
	}
}

namespace Devart.DbForge.DataGeneration.Interfaces
{
	using System.Data;
	using Devart.DbForge.DataGeneration.Enums;
	using Devart.DbForge.DataGeneration.Views;

	public interface IGeneratorOptions
	{
		DgColumnType ColumnType { get; }
	}

	/// <summary>
	/// What a generator sees of the run: the row being generated and the open target session.
	/// </summary>
	public interface IDgContext
	{
		/// <summary>
		/// The index of the row currently being generated.
		/// </summary>
		int RowIndex { get; }
		IDbConnection Connection { get; }
	}

	public interface IDgColumnTypeHelper
	{
		bool IsUnsigned(DgColumnType type);
		bool IsInteger(DgColumnType type);
		bool IsFloat(DgColumnType type);
		bool IsNumeric(DgColumnType type);
		bool IsDateTimeOffset(DgColumnType type);
		bool IsDateTime(DgColumnType type);
	}

	public interface INullableOptions
	{
		bool AllowNulls { get; set; }
		int NullProportion { get; set; }
	}

	public interface IUniqueableOptions
	{
		bool Unique { get; set; }
		bool IsAlwaysUnique { get; set; }
	}

	public interface IValueDistributionOptions
	{
		ValueDistributionMode ValueDistributionMode { get; set; }
		int SeedValue { get; set; }
	}

	public interface IDgObjectRepositoryWrapper
	{
		List<IDbObjectModel> GetModels(DbObjectType type);
	}

	public interface IDgUiHelper
	{
		string TooltipProviderDatabase { get; }
		string OptionsPageDescription { get; }
		string DescribeDatabaseText { get; }
		string ArrowButtonHint { get; }
		string SqlQueryWelcomeMessage { get; }
		bool IsEmptyStringSupported { get; }
		string GetDestinationServerName(IDataConnection connection);
		string DatabaseNameToString(DgDatabaseName databaseName);
		string GetDgCategoryDescription(GeneratorCategory category);
	}

	public interface IGeneratorOptionsView
	{
		GeneratorOptionsViewModel ViewModel { get; set; }
		void OnReady();
	}
}
