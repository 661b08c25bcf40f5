/*
 * Holds the settings of one column's generator: the column it fills, the row count, nulls,
 * uniqueness and value distribution, plus a range, a length bound or a value source for each kind
 * of generator. A caller builds an options object and then calls Assign with the column and
 * settings. Assign sets the column, the row count and the type-dependent defaults, and each
 * override calls the base Assign first. Validate reports the first error that GetValidateResults
 * gives. Properties marked XmlIgnore are not saved, so they must be set again before generating.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using Devart.DbForge.DataGeneration.Enums;
using Devart.DbForge.DataGeneration.Interfaces;
using Devart.DbForge.MySql;
using Devart.Shell;

namespace Devart.DbForge.DataGeneration.Options
{
	/// <summary>
	/// The settings of one column's generator; saved in the .dgen file with its class name as xsi:type.
	/// </summary>
	[Serializable]
	public abstract class GeneratorOptions : IGeneratorOptions
	{
		protected GeneratorOptions()
		{
		}

		/// <summary>
		/// The registry's CreateOptions builds a type through a public constructor of exactly this
		/// signature when it has one. It still sets Container and calls Assign afterwards, so parts
		/// built here see the column early.
		/// </summary>
		protected GeneratorOptions(IIocContainer container, DgColumn column)
		{
			Container = container;
			Column = column;
		}

		protected GeneratorOptions(DgColumn column, DgSettings settings)
		{
			Column = column;
		}

		[XmlIgnore, System.ComponentModel.Browsable(false)]
		public IIocContainer Container { get; set; }

		[XmlIgnore, System.ComponentModel.Browsable(false)]
		public DgColumn Column { get; set; }

		/// <summary>
		/// Null whenever Column is unset, so callers such as the length check must test for null.
		/// </summary>
		[XmlIgnore, System.ComponentModel.Browsable(false)]
		public DgColumnType ColumnType => Column?.ColumnType;

		/// <summary>
		/// Assign fills this from the settings, and the populator sets it again to the table's row
		/// count just before it builds the generators.
		/// </summary>
		[XmlIgnore, System.ComponentModel.Browsable(false)]
		public int RowsCountToGenerate { get; set; }

		/// <summary>
		/// Fits the options to a column: the defaults that depend on its type.
		/// </summary>
		public virtual void Assign(DgColumn column, DgSettings settings)
		{
			Column = column;
			// With null settings the row count keeps whatever value it already had.
			if (settings != null)
				RowsCountToGenerate = settings.RowsCount;
		}

		/// <summary>
		/// Null here means no checks: Validate then finds no error and returns true.
		/// </summary>
		protected virtual List<ValidationResult> GetValidateResults() => null;

		/// <summary>
		/// False with the first error when the options cannot generate.
		/// </summary>
		public bool Validate(out ValidationResult result)
		{
			// Only results flagged IsError count, and non-error results are ignored. A null list
			// or a list with no errors leaves result null.
			result = GetValidateResults()?.FirstOrDefault(r => r.IsError);
			return result == null;
		}
	}

	/// <summary>
	/// Options with nulls, uniqueness and the value distribution.
	/// </summary>
	[Serializable]
	public abstract class CommonGeneratorOptions : GeneratorOptions, INullableOptions, IUniqueableOptions, IValueDistributionOptions
	{
		protected CommonGeneratorOptions() { }
		protected CommonGeneratorOptions(IIocContainer container, DgColumn column) : base(container, column) { }
		protected CommonGeneratorOptions(DgColumn column, DgSettings settings) : base(column, settings) { }

		public bool AllowNulls { get; set; }
		public int NullProportion { get; set; } = 10;
		public bool Unique { get; set; }
		public bool IsAlwaysUnique { get; set; }
		public ValueDistributionMode ValueDistributionMode { get; set; }
		public int SeedValue { get; set; } = 1;

		public override void Assign(DgColumn column, DgSettings settings)
		{
			base.Assign(column, settings);
			// Nulls stay allowed only when the column is nullable and they were already on. Assign
			// never turns them on: a new object has false, so it stays false.
			AllowNulls = column.IsNullable && AllowNulls;
		}
	}

	/// <summary>
	/// The range every integer generator reads.
	/// </summary>
	public interface IIntegerRange
	{
		decimal Min { get; }
		decimal Max { get; }
	}

	/// <summary>
	/// A range of T within the allowed limits of the column type.
	/// </summary>
	[Serializable]
	public abstract class RangeGeneratorOptions<T> : CommonGeneratorOptions, IIntegerRange where T : struct, IComparable<T>
	{
		protected RangeGeneratorOptions() { }
		protected RangeGeneratorOptions(DgColumn column, DgSettings settings) : base(column, settings) { }

		public T MinValue { get; set; }
		public T MaxValue { get; set; }

		protected abstract T LowerLimit { get; }
		protected abstract T UpperLimit { get; }

		/// <summary>
		/// Both bounds are widened to decimal, so long and short ranges are readable through the
		/// same interface as int.
		/// </summary>
		decimal IIntegerRange.Min => Convert.ToDecimal(MinValue);
		decimal IIntegerRange.Max => Convert.ToDecimal(MaxValue);

		public override void Assign(DgColumn column, DgSettings settings)
		{
			base.Assign(column, settings);
			// For an auto-increment column whose lower limit is zero or below, the minimum starts
			// at 1 instead. An int auto-increment column gets [1, int.MaxValue], while an ordinary
			// one gets the full int range.
			MinValue = column.IsAutoIncrement && LowerLimit.CompareTo(default(T)) <= 0 ? (T)Convert.ChangeType(1, typeof(T)) : LowerLimit;
			MaxValue = UpperLimit;
		}

		protected override List<ValidationResult> GetValidateResults()
		{
			// The order inside the range is checked before the limits. The range error message
			// shows the type's limits, formatted into the resource string.
			if (MinValue.CompareTo(MaxValue) > 0)
				return new List<ValidationResult> { ValidationResult.CreateError(DataGeneratorSR.ValidationMinGreaterThanMax) };
			if (MinValue.CompareTo(LowerLimit) < 0 || MaxValue.CompareTo(UpperLimit) > 0)
				return new List<ValidationResult> { ValidationResult.CreateError(string.Format(DataGeneratorSR.ValidationValueOutOfRange, LowerLimit, UpperLimit)) };
			return null;
		}
	}

	/// <summary>
	/// An int range whose limits and defaults the column type gives.
	/// </summary>
	[Serializable]
	public abstract class IntegerGeneratorOptions : RangeGeneratorOptions<int>
	{
		protected IntegerGeneratorOptions(DgColumn column, DgSettings settings) : base(column, settings) { }

		public virtual int DefaultMaxValue => int.MaxValue;
		public virtual int DefaultMinValue => int.MinValue;
		public virtual int MinAllowedValue => int.MinValue;
		public virtual int MaxAllowedValue => int.MaxValue;

		protected override int LowerLimit => MinAllowedValue;
		protected override int UpperLimit => MaxAllowedValue;

		/// <summary>
		/// True for an unsigned or auto-increment column.
		/// </summary>
		protected bool IsDefaultMinValueZero(DgColumn column) => column.ColumnType.IsUnsigned || column.IsAutoIncrement;

		/// <summary>
		/// Sets the range to the defaults, which a subclass's Assign may have changed.
		/// </summary>
		public void ApplyDefaults()
		{
			// This overwrites the range that Assign set, including the auto-increment minimum of
			// 1, unless a subclass overrides the defaults. CreateOptions calls it right after
			// Assign.
			MinValue = DefaultMinValue;
			MaxValue = DefaultMaxValue;
		}
	}

	[Serializable]
	public class BigIntegerGeneratorOptions : RangeGeneratorOptions<long>
	{
		public BigIntegerGeneratorOptions() { }
		public BigIntegerGeneratorOptions(DgColumn column, DgSettings settings) : base(column, settings) { }
		/// <summary>
		/// The limit depends on Column. Before Column is set, validation allows long.MinValue even
		/// for what will be an auto-increment column.
		/// </summary>
		protected override long LowerLimit => Column != null && Column.IsAutoIncrement ? 1 : long.MinValue;
		protected override long UpperLimit => long.MaxValue;
	}

	[Serializable]
	public class SmallIntegerGeneratorOptions : RangeGeneratorOptions<short>
	{
		public SmallIntegerGeneratorOptions() { }
		public SmallIntegerGeneratorOptions(DgColumn column, DgSettings settings) : base(column, settings) { }
		protected override short LowerLimit => Column != null && Column.IsAutoIncrement ? (short)1 : short.MinValue;
		protected override short UpperLimit => short.MaxValue;
	}

	/// <summary>
	/// Strings whose length lies in [MinLength, MaxLength], never beyond the column's length.
	/// </summary>
	[Serializable]
	public class TextGeneratorOptions : CommonGeneratorOptions
	{
		public TextGeneratorOptions() { }
		public TextGeneratorOptions(DgColumn column, DgSettings settings) : base(column, settings) { }

		public int MinLength { get; set; } = 1;
		public int MaxLength { get; set; } = 50;

		public override void Assign(DgColumn column, DgSettings settings)
		{
			base.Assign(column, settings);
			// A type with no length counts as 255, and any length is capped at 1000. VARCHAR(20)
			// gives MaxLength 20 and MinLength 1, a length of 0 gives both 0, and a length of
			// 65535 gives MaxLength 1000.
			var length = (int)Math.Min(column.ColumnType.Length ?? 255, 1000);
			MaxLength = Math.Min(MaxLength, length);
			// Keeps MinLength from exceeding the lowered MaxLength.
			MinLength = Math.Min(MinLength, MaxLength);
		}

		protected override List<ValidationResult> GetValidateResults()
		{
			if (MinLength > MaxLength || MinLength < 0)
				return new List<ValidationResult> { ValidationResult.CreateError(DataGeneratorSR.ValidationMinGreaterThanMax) };
			// Checks against the column's real length, not the 1000 cap that Assign applies.
			if (ColumnType?.Length != null && MaxLength > ColumnType.Length)
				return new List<ValidationResult> { ValidationResult.CreateError(string.Format(DataGeneratorSR.ValidationValueOutOfRange, 0, ColumnType.Length)) };
			return null;
		}
	}

	/// <summary>
	/// Options of a generator that reads its values from the server; the document hands them its
	/// connection, which is not saved with them.
	/// </summary>
	public interface IServerValuesOptions
	{
		/// <summary>
		/// Not saved in the options classes shown, so the connection must be handed in again after
		/// loading.
		/// </summary>
		string ConnectionString { get; set; }
		MySqlDataConnection Server { get; set; }
	}

	[Serializable]
	public class QueryValuesGeneratorOptions : CommonGeneratorOptions, IServerValuesOptions
	{
		public QueryValuesGeneratorOptions() { }
		[XmlIgnore, Browsable(false)]
		public string ConnectionString { get; set; }
		[XmlIgnore, Browsable(false)]
		public MySqlDataConnection Server { get; set; }
		public string Query { get; set; }
	}

	[Serializable]
	public class DatabaseTableValuesGeneratorOptions : CommonGeneratorOptions, IServerValuesOptions
	{
		public DatabaseTableValuesGeneratorOptions() { }
		[XmlIgnore, Browsable(false)]
		public string ConnectionString { get; set; }
		[XmlIgnore, Browsable(false)]
		public MySqlDataConnection Server { get; set; }
		/// <summary>
		/// The converter offers the server's databases, the chosen database's tables and the chosen
		/// table's columns as standard values.
		/// </summary>
		[TypeConverter(typeof(DgObjectNameConverter))]
		public string Database { get; set; }
		[TypeConverter(typeof(DgObjectNameConverter))]
		public string Table { get; set; }
		[TypeConverter(typeof(DgObjectNameConverter))]
		public string ColumnName { get; set; }
	}

	[Serializable]
	public class TextFileGeneratorOptions : CommonGeneratorOptions
	{
		public TextFileGeneratorOptions() { }
		public string FileName { get; set; }
	}

	[Serializable]
	public class RegularExpressionGeneratorOptions : CommonGeneratorOptions
	{
		public RegularExpressionGeneratorOptions() { }
		public RegularExpressionGeneratorOptions(DgColumn column, DgSettings settings) : base(column, settings) { }

		public string Expression { get; set; }

		[XmlIgnore]
		public int ColumnMaxSize { get; set; } = 1000;

		protected virtual string GetDefaultExpression(DgColumnType type) => "[A-Z][a-z]{2,10}";

		public override void Assign(DgColumn column, DgSettings settings)
		{
			base.Assign(column, settings);
			// Same rule as text lengths: no length counts as 1000, and no value goes above 1000.
			ColumnMaxSize = (int)Math.Min(column.ColumnType.Length ?? 1000, 1000);
			// Each Assign replaces any expression set earlier with the type's default.
			Expression = GetDefaultExpression(column.ColumnType);
		}
	}

	/// <summary>
	/// A member of an enum column used as a weighted-list value.
	/// </summary>
	[Serializable]
	public class EnumItem
	{
		public string Value { get; set; }
		public override string ToString() => Value;
	}
}
