using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Devart.ComponentModel.Runtime;
using Devart.DbForge.DataGeneration.Enums;
using Devart.DbForge.DataGeneration.Interfaces;
using Devart.DbForge.DataGeneration.Options;
using Devart.DbForge.MySql;
using Devart.Shell;

namespace Devart.DbForge.DataGeneration.MySql.Options
{
	/// <summary>
	/// Configures a geometry collection type generation options for values being inserted into the MySQL database while generating data.
	/// </summary>
	[Serializable]
	public class MySqlGeometryCollectionGeneratorOptions : MySqlGeometryGeneratorOptions
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="MySqlGeometryCollectionGeneratorOptions"/> class.
		/// </summary>
		public MySqlGeometryCollectionGeneratorOptions()
        {
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="MySqlGeometryCollectionGeneratorOptions"/> class.
		/// </summary>
		/// <param name="container"></param>
		/// <param name="column"></param>
		public MySqlGeometryCollectionGeneratorOptions(IIocContainer container, DgColumn column) : base(container, column)
		{
			// A new collection option starts with the widest allowed range, 2 to 10 spatial
			// objects, so it passes its own range checks until a user narrows it.
			MinSpatialObjectsCount = MinAllowedSpatialObjectsCount;
			MaxSpatialObjectsCount = MaxAllowedSpatialObjectsCount;
		}

		#endregion

		#region Values Properties
		/// <summary>
		/// Gets or sets a minimum number of spatial objects, users want to be included in geometry collection value.
		/// </summary>
		public short MinSpatialObjectsCount { get; set; }

		/// <summary>
		/// Gets a minimum allowed number of spatial objects, users want to be included in geometry collection value.
		/// </summary>
		[XmlIgnore]
		public short MinAllowedSpatialObjectsCount => 2;

		/// <summary>
		/// Gets or sets a maximum number of spatial objects, users want to be included in geometry collection value.
		/// </summary>
		public short MaxSpatialObjectsCount { get; set; }

		/// <summary>
		/// Gets a maximum allowed number of spatial objects, users want to be included in geometry collection value.
		/// </summary>
		[XmlIgnore]
		public short MaxAllowedSpatialObjectsCount => 10;
		#endregion

		#region Methods

		/// <summary>
		/// Retrieves validation results for geometry collection options.
		/// </summary>
		/// <returns>A list of validation results indicating any errors or issues with the configured options.</returns>
		protected sealed override List<ValidationResult> GetValidateResults()
		{
			// Errors from the base checks take precedence, and the collection bounds are not
			// checked while any of them are present.
			List<ValidationResult> results = base.GetValidateResults();
			if (results != null && results.Count > 0)
			{
				return results;
			}

			// From here on, only the first failed check is reported, because each check returns
			// straight away.
			if (results == null)
			{
				results = new List<ValidationResult>();
			}

			// The checks run in this order: lower bound, then upper bound, then min against max.
			// With Min = 1 and Max = 20, only the lower-bound error is returned.
			if (MinSpatialObjectsCount < MinAllowedSpatialObjectsCount)
			{
				results.Add(ValidationResult.CreateError(string.Format(MySqlDataGeneratorSR.ValidationMinPointCannotBeLessThanMinAllowed, MinAllowedSpatialObjectsCount)));
				return results;
			}
			if (MaxSpatialObjectsCount > MaxAllowedSpatialObjectsCount)
			{
				results.Add(ValidationResult.CreateError(string.Format(MySqlDataGeneratorSR.ValidationMaxPointCannotBeMoreThanMaxAllowed, MaxAllowedSpatialObjectsCount)));
				return results;
			}
			if (MinSpatialObjectsCount > MaxSpatialObjectsCount)
			{
				results.Add(ValidationResult.CreateError(string.Format(MySqlDataGeneratorSR.ValidationMinPointLessOrEqualToMaxPoint)));
				return results;
			}
			// A valid configuration returns null rather than an empty list, so callers must treat
			// null as success.
			return null;
		}

		/// <summary>
		/// Assigns the provided column and settings to the geometry collection options.
		/// </summary>
		/// <param name="column">The column to set for the geometry options.</param>
		/// <param name="settings">The settings to set for the geometry options.</param>
		public override void Assign(DgColumn column, DgSettings settings)
		{
			// This must come after base.Assign, because the base sets the flag to true. Reversing
			// the order would leave the child generators copying Unique from the collection.
			base.Assign(column, settings);
			// Set duplicateUniqueMode flag as false,
			//because we are generate unique value for collection element in other logic.
			duplicateUniqueModeForInternalGenerators = false;
		}

		#endregion
	}

    /// <summary>
    /// Configures a geometry type generation options for values being inserted into the MySQL database while generating data.
    /// </summary>
    [Serializable]
    public class MySqlGeometryGeneratorOptions : GeneratorOptions, INullableOptions, IUniqueableOptions, IValueDistributionOptions
    {
	    /// <summary>
	    /// These backing fields exist so the setters below can push each new value down to the six
	    /// child option objects.
	    /// </summary>
	    private bool unique;
	    private ValueDistributionMode valueDistributionMode;
	    private int seedValue;

		/// <summary>
		/// Flag indicates that it’s a geometry or geometry collection generator option?
		/// </summary>
		protected bool duplicateUniqueModeForInternalGenerators;

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="MySqlGeometryGeneratorOptions"/> class.
		/// </summary>
		public MySqlGeometryGeneratorOptions()
        {
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="MySqlGeometryGeneratorOptions"/> class.
		/// </summary>
		/// <param name="container"></param>
		/// <param name="column"></param>
		public MySqlGeometryGeneratorOptions(IIocContainer container, DgColumn column) : base(container, column)
		{
			// Every child is created non-nullable. A child copies Unique from this object only if
			// the flag is already true at this point. Distribution mode and seed are copied as
			// they stand now.
			PointGeneratorOptions = new MySqlPointGeneratorOptions(container, column)
			{
				AllowNulls = false,
				Unique = duplicateUniqueModeForInternalGenerators ? Unique : false,
				ValueDistributionMode = ValueDistributionMode,
				SeedValue = SeedValue
			};
			LineStringGeneratorOptions = new MySqlLineStringGeneratorOptions(container, column)
			{
				AllowNulls = false,
				Unique = duplicateUniqueModeForInternalGenerators ? Unique : false,
				ValueDistributionMode = ValueDistributionMode,
				SeedValue = SeedValue
			};
			PolygonGeneratorOptions = new MySqlPolygonGeneratorOptions(container, column)
			{
				AllowNulls = false,
				Unique = duplicateUniqueModeForInternalGenerators ? Unique : false,
				ValueDistributionMode = ValueDistributionMode,
				SeedValue = SeedValue
			};
			MultiPointGeneratorOptions = new MySqlMultiPointGeneratorOptions(container, column)
			{
				AllowNulls = false,
				Unique = duplicateUniqueModeForInternalGenerators ? Unique : false,
				ValueDistributionMode = ValueDistributionMode,
				SeedValue = SeedValue
			};
			MultiLineStringGeneratorOptions = new MySqlMultiLineStringGeneratorOptions(container, column)
			{
				AllowNulls = false,
				Unique = duplicateUniqueModeForInternalGenerators ? Unique : false,
				ValueDistributionMode = ValueDistributionMode,
				SeedValue = SeedValue
			};
			MultiPolygonGeneratorOptions = new MySqlMultiPolygonGeneratorOptions(container, column)
			{
				AllowNulls = false,
				Unique = duplicateUniqueModeForInternalGenerators ? Unique : false,
				ValueDistributionMode = ValueDistributionMode,
				SeedValue = SeedValue
			};
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets a value that indicates whether to insert null values when generating data.
		/// </summary>
		public bool AllowNulls { get; set; }
		/// <summary>
		/// Gets or sets percentage of null values proportion in total amount of values for nullable columns, users need to generate.
		/// </summary>
		public int NullProportion { get; set; }
		/// <summary>
		/// Gets or sets a value that indicates whether unique values be generated automatically based on the column schema.
		/// </summary>
		public bool Unique
		{
			get
			{
				return unique;
			}
			set
			{
				unique = value;
				// Set unique flag for internal generators
				if (duplicateUniqueModeForInternalGenerators && PointGeneratorOptions != null)
				{
					// Only PointGeneratorOptions is null-checked. All six children are assumed to
					// be assigned together, as the constructor does.
					PointGeneratorOptions.Unique = LineStringGeneratorOptions.Unique = 
						PolygonGeneratorOptions.Unique = MultiPointGeneratorOptions.Unique = 
							MultiLineStringGeneratorOptions.Unique = MultiPolygonGeneratorOptions.Unique = this.unique;
				}
			}
		}
		/// <summary>
		/// Gets or sets a value that indicates whether to always generate unique values for the column or not.
		/// </summary>
		public bool IsAlwaysUnique { get; set; }
		/// <summary>
		/// Gets or sets a value indicates that value distribution mode user want to generate value for column.
		/// </summary>
		public ValueDistributionMode ValueDistributionMode
		{
			get
			{
				return valueDistributionMode;
			}
			set
			{
				// Unlike Unique, distribution mode is always pushed to the children, whatever the
				// flag says, so all parts share one mode.
				valueDistributionMode = value;

				// Set value distribution mode for internal generators
				if (PointGeneratorOptions != null)
				{
					PointGeneratorOptions.ValueDistributionMode = LineStringGeneratorOptions.ValueDistributionMode = 
						PolygonGeneratorOptions.ValueDistributionMode = MultiPointGeneratorOptions.ValueDistributionMode = 
							MultiLineStringGeneratorOptions.ValueDistributionMode = MultiPolygonGeneratorOptions.ValueDistributionMode = valueDistributionMode;
				}
			}
		}
		/// <summary>
		/// Gets or sets seed, users want to be used for generating random values.
		/// </summary>
		public int SeedValue
		{
			get
			{
				return seedValue;
			}
			set
			{
				// The seed is always pushed to all children, so a single seed drives every spatial
				// part.
				seedValue = value;
				// Set Seed Value for internal generators
				if (PointGeneratorOptions != null)
				{
					PointGeneratorOptions.SeedValue = LineStringGeneratorOptions.SeedValue = PolygonGeneratorOptions.SeedValue = 
						MultiPointGeneratorOptions.SeedValue = MultiLineStringGeneratorOptions.SeedValue = 
							MultiPolygonGeneratorOptions.SeedValue = seedValue;
				}
			}
		}

		/// <summary>
		/// Gets or sets an options for generation of MySQL POINT type values.
		/// </summary>
		public MySqlPointGeneratorOptions PointGeneratorOptions { get; set; }
		/// <summary>
		/// Gets or sets an options for generation of MySQL LINESTRING type values.
		/// </summary>
		public MySqlLineStringGeneratorOptions LineStringGeneratorOptions { get; set; }
		/// <summary>
		/// Gets or sets an options for generation of MySQL POLYGON  type values.
		/// </summary>
		public MySqlPolygonGeneratorOptions PolygonGeneratorOptions { get; set; }
		/// <summary>
		/// Gets or sets an options for generation of MySQL MULTIPOINT  type values.
		/// </summary>
		public MySqlMultiPointGeneratorOptions MultiPointGeneratorOptions { get; set; }
		/// <summary>
		/// Gets or sets an options for generation of MySQL MULTILINESTRING type values.
		/// </summary>
		public MySqlMultiLineStringGeneratorOptions MultiLineStringGeneratorOptions { get; set; }
		/// <summary>
		/// Gets or sets an options for generation of MySQL MULTIPOLYGON type values.
		/// </summary>
		public MySqlMultiPolygonGeneratorOptions MultiPolygonGeneratorOptions { get; set; }
		#endregion

		#region Methods
		/// <summary>
		/// Retrieves validation results for the geometry options.
		/// </summary>
		/// <returns>A list of validation results indicating any errors or issues with the configured options.</returns>
		protected override List<ValidationResult> GetValidateResults()
        {
			// This requires all six child options to be non-null. The parameterless constructor
			// leaves them unset, so they must be filled in, for example by deserialization, before
			// validation runs.
			List<ValidationResult> results = base.GetValidateResults();
			if (results != null && results.Count > 0)
			{
				return results;
			}

			if (results == null)
			{
				results = new List<ValidationResult>();
			}

			// Children are validated in a fixed order, and only the first failing child's result
			// is returned.
			ValidationResult validationResult;
			if (!PointGeneratorOptions.Validate(out validationResult))
			{
				results.Add(validationResult);
				return results;
			}
			if (!LineStringGeneratorOptions.Validate(out validationResult))
			{
				results.Add(validationResult);
				return results;
			}
			if (!PolygonGeneratorOptions.Validate(out validationResult))
			{
				results.Add(validationResult);
				return results;
			}
			if (!MultiPointGeneratorOptions.Validate(out validationResult))
			{
				results.Add(validationResult);
				return results;
			}

			if (!MultiLineStringGeneratorOptions.Validate(out validationResult))
			{
				results.Add(validationResult);
				return results;
			}

			if (!MultiPolygonGeneratorOptions.Validate(out validationResult))
			{
				results.Add(validationResult);
				return results;
			}
			// As in the derived class, success is signalled by null, not by an empty list.
			return null;
		}

		/// <summary>
		/// Assigns the provided column and settings to the geometry options.
		/// </summary>
		/// <param name="column">The column to set for the geometry options.</param>
		/// <param name="settings">The settings to set for the geometry options.</param>
		public override void Assign(DgColumn column, DgSettings settings)
		{
			// This runs after base.Assign so the plain geometry option mirrors Unique into its
			// child generators. The collection subclass then sets the flag back to false.
			base.Assign(column, settings);
			// Set duplicateUniqueMode flag as true,
			// because we want to generate unique combination value for geometry element  in other logic.
			duplicateUniqueModeForInternalGenerators = true;
		}
		#endregion
	}
}
