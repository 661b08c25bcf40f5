using System;
using Devart.DbForge.DataGeneration.Options;
using Devart.DbForge.MySql;

namespace Devart.DbForge.DataGeneration.MySql.Options
{
	/// <summary>
	/// Configures an integer type generation options for values being inserted into the database for MySql while generating data.
	/// </summary>
	[Serializable]
	public class MySqlIntegerGeneratorOptions : IntegerGeneratorOptions
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="MySqlIntegerGeneratorOptions"/> class.
		/// </summary>
		public MySqlIntegerGeneratorOptions() : this(null, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MySqlIntegerGeneratorOptions"/> class.
		/// </summary>
		/// <param name="column">Corresponding <see cref="DgColumn"/> instance.</param>
		/// <param name="settings">Corresponding <see cref="DgSettings"/> instance.</param>
		public MySqlIntegerGeneratorOptions(DgColumn column, DgSettings settings) : base(column, settings)
		{
		}

		#endregion

		#region **** IntegerGeneratorOptions ****

		/// <inheritdoc cref="IntegerGeneratorOptions.DefaultMaxValue"/>
		public override int DefaultMaxValue => defaultMaxValue;

		/// <inheritdoc cref="IntegerGeneratorOptions.DefaultMinValue"/>
		public override int DefaultMinValue => defaultMinValue;

		/// <inheritdoc cref="IntegerGeneratorOptions.MinAllowedValue"/>
		public override int MinAllowedValue => minAllowedValue;

		/// <inheritdoc cref="IntegerGeneratorOptions.MaxAllowedValue"/>
		public override int MaxAllowedValue => maxAllowedValue;
		#endregion

		#region **** GeneratorOptions ****

		/// <inheritdoc cref="GeneratorOptions.Assign"/>
		public override void Assign(DgColumn column, DgSettings settings)
		{
			base.Assign(column, settings);

			// This dereferences column, so Assign needs a non-null column even though the
			// parameterless constructor passes null. When the condition holds, negative values are
			// disallowed, and an auto-increment column starts at 1 instead of 0.
			if (IsDefaultMinValueZero(column))
			{
				minAllowedValue = 0;
				defaultMinValue = column.IsAutoIncrement ? 1 : 0;
			}

			if (column.IsAutoIncrement)
			{
				// This caps the default maximum for auto-increment columns. With the initial
				// int.MaxValue, the result is 9999999.
				defaultMaxValue = Math.Min(9999999, defaultMaxValue);
			}
		}
		#endregion

		#region Values

		/// <summary>
		/// These start at the full int range, and Assign narrows them per column.
		/// </summary>
		private int defaultMinValue = int.MinValue;
		private int defaultMaxValue = int.MaxValue;
		private int minAllowedValue = int.MinValue;
		private int maxAllowedValue = int.MaxValue;

		#endregion
	}
}
