using System;


using System.ComponentModel;

using Devart.Shell;

using Devart.DbForge.DataGeneration.MySql;

using Devart.DbForge.MySql;
namespace Devart.DbForge.DataGeneration.MySql.Options
{
	/// <summary>
	/// Contains settings for data synchronization, used for generating data.
	/// </summary>
	[Serializable]
	[CategoryInfo("ScriptComments", typeof(CompareSR), "Synchronization_CategoryScriptCommentsOptions", "Synchronization_CategoryScriptCommentsDescription", -1, 2)]
	[CategoryInfo("Common", typeof(CompareSR), "Synchronization_CategoryCommonOptions", "Synchronization_CategoryCommonDescription", -1, 1)]
	[OptionGroupController(typeof(MySqlDgDataSynchronizationOptionGroupController))]
	[OptionGroup(Name = "MySqlDataGenerationSync", Feature = "DataGenerator")]	
    public class DataSyncOptionGroup : DgDataSynchronizationOptions
	{
		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="DataSyncOptionGroup"/> class.
		/// </summary>
		public DataSyncOptionGroup()
			: base()
		{
			SetDefaults();
		}
		#endregion

		#region Additional options

		/// <summary>
		/// Gets or sets a value indicating whether to use delimiter while generating data.
		/// </summary>
		[DefaultValue(false), Persistent]
		public bool UseDelimiter
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating that schema name prefix need to be added in code while generating data.
		/// </summary>
		[DefaultValue(true), Persistent, Category("Common")]
		public bool UseSchemaNamePrefix
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating that statements are generated for data.
		/// </summary>
		[Persistent, SortOrder(3)]
		[FullDescription(typeof(CompareSR), "DataSynchronizationOptionDesc_UseCommitMode")]
		[DefaultValue(false), Category("Common")]
        [Name(typeof(MySqlDataGeneratorSR), "DataGenerationOptionName_UseCommitMode")]
        public bool UseCommitMode
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value that indicates the number of rows affected by a single transaction that is committed to the database.
		/// </summary>
		[Persistent, DefaultValue(200)]
		public int CommitPageLength
		{
			// By default, each commit covers 200 rows.
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value that indicates whether insert statements need to be bulked or not.
		/// </summary>
		public bool BulkInsert
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the maximum size of insert statements is limited.
		/// </summary>
		[Name(typeof(MySqlDataGeneratorSR), "DataGenerationOptionName_LimitBulk")]
		[FullDescription(typeof(MySqlCompareSR), "DataSynchronizationOptionDesc_LimitBulkSize")]
		[SortOrder(4)]
		[DefaultValue(true), Persistent, Category("Common")]
		public bool LimitBulk
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating the maximum values 
		/// </summary>
		[DefaultValue(300000), Persistent]
		public int BulkMaxSize
		{
			// By default, the bulk size limit is 300000.
			get;
			set;
		}
		#endregion

		#region DataSynchronization Options

		/// <summary>
		/// A value that indicates whether statements are including use db  value or not..
		/// </summary>
		[StringResource(typeof(CompareSR), "IncludeUseDatabase")]
		[FullDescription(typeof(CompareSR), "IncludeUseDatabaseDescription")]
		[DefaultValue(true), Category("Common"), Persistent, SortOrder(-1)]
		public override bool IncludeUseDatabase { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether or not to drop/restore check constraints on the target.
		/// </summary>
		[SortOrder(-1)]
		[Name(typeof(CompareSR), "DataSynchronizationOptions_DropCheckConstraints")]
		[FullDescription(typeof(DataGeneratorSR), "DataGenerationOptionDesc_DropCheckConstraints")]
		[Persistent, Category("Common"), DefaultValue(false)]
		public bool DropCheckConstraints { get; set; }

		/// <summary>
		/// Gets or sets a value that indicates whether target db need to be disabled after schema is synced.
		/// </summary>
		[Category("Common"), Persistent]
        [FullDescription(typeof(DataGeneratorSR), "DataGenerationOptionDesc_DisableForeignKeys")]
        [SortOrder(5)]
		[DefaultValue(false)]
        [Name(typeof(CompareSR), "DataSynchronizationOptions_DisableForeignKeys")]
        public bool DisableForeignKeys { get; set; }

		/// <summary>
		/// Gets or sets a value that indicates whether target db need to be dropped, key objects need to be created after data is synced.
		/// </summary>
		[Category("Common"), Persistent, SortOrder(6)]
		[DefaultValue(false), Name(typeof(CompareSR), "DataSynchronizationOptions_DropKeys")]
        [FullDescription(typeof(DataGeneratorSR), "DataGenerationOptionDesc_DropKeys")]
        public bool DropKeys { get; set; }

		/// <summary>
		/// Gets or sets a value that indicates whether target db need to be disabled while data is being synced.
		/// </summary>
		[FullDescription(typeof(MySqlDataGeneratorSR), "DataGenerationOptionDesc_DisableDmlTriggers")]
		[SortOrder(9)]
		[Name(typeof(CompareSR), "DataSynchronizationOptions_DisableDmlTrigger")]		
		[Persistent, Category("Common"), DefaultValue(true)]
		public bool DisableDmlTriggers { get; set; }

		/// <summary>
		/// Gets or sets a value that indicates whether to check if table has been modified while synchronizing data.
		/// </summary>
		[DefaultValue(false), Category("Common"), Persistent]
		public bool CheckConcurrencyUpdates { get; set; }

		/// <summary>
		/// Gets or sets a value whether generated Script should not contain any Script Comment.
		/// </summary>
		[Name(typeof(CompareSR), "DataSynchronizationOptions_ExcludeComments")]
		[FullDescription(typeof(DataGeneratorSR), "DataGenerationOptionDesc_ExcludeComments")]
		[DefaultValue(false), Persistent, Category("ScriptComments"), SortOrder(12)]
		public bool ExcludeComments { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether the ARCHIVE engine tables must be converted to another engine before data generating or not .
		/// </summary>
		[Name(typeof(MySqlCompareSR), "DataSynchronizationOptionName_ConvertFromArchiveEngine")]
		[FullDescription(typeof(MySqlCompareSR), "DataSynchronizationOptionDesc_ConvertFromArchiveEngine")]
		[DefaultValue(false), Persistent, Category("Common")]
		public bool ConvertFromArchiveEngine { get; set; }

		/// <summary>
		/// Gets or sets a value indicates whether If exists is appended to drop if exists/create if not exists statement or not.
		/// </summary>
		[DefaultValue(false)]
		public bool IncludeIfExists { get; set; }
		#endregion

		#region DataGeneration Methods
		/// <summary>
		/// A unique string identifying option group for the specific database type.
		/// </summary>
		public override string OptionsId => "MySqlDataGenerationSync";

		/// <summary>
		/// Gets the value of an option property based on its name.
		/// </summary>
		/// <param name="optionName">The name of an option property, of which value need to be obtained.</param>
		public override object GetValue(string optionName)
		{
			// The option names are matched exactly and are case-sensitive. Names not listed here
			// fall through to the base group.
			switch (optionName)
			{
				// UseSubSchemaNamePrefix is an alias; both names read and write the same
				// UseSchemaNamePrefix property.
				case "UseSubSchemaNamePrefix":
					return UseSchemaNamePrefix;
				case "SynchronizeType":
					return SynchronizeType;
				case "ExecuteAsSingleTransaction":
					// This option always reads as false here. SetValue rejects it as read-only.
					return false;
				case "UseSchemaNamePrefix":
					return UseSchemaNamePrefix;
				case "IncludePrintComments":
					return false;
				case "ExcludeComments":
					return ExcludeComments;
				case "DisableForeignKeys":
					return DisableForeignKeys;
				case "DisableDmlTriggers":
					return DisableDmlTriggers;
				case "DropKeys":
					return DropKeys;
				case "CheckConcurrencyUpdates":
					return CheckConcurrencyUpdates;
				case "BulkInsert":
					return BulkInsert;
				case "UseDelimiter":
					return UseDelimiter;
				case "LimitBulk":
					return LimitBulk;
				case "BulkMaxSize":
					return BulkMaxSize;
				case "UseCommitMode":
					return UseCommitMode;
				case "CommitPageLength":
					return CommitPageLength;
				// These options always read as false. Most of them throw on SetValue.
				case "DropDefaultConstraints":
				case "DropNotNullConstraints":
				case "SynchronizeViaFiles":
				case "DisableDdlTriggers":
				case "BackupDatabase":
					return false;
				case "ConvertFromArchiveEngine":
					return ConvertFromArchiveEngine;
				case "IncludeIfExists":
					return IncludeIfExists;
				case "IncludeUseDatabase":
					return IncludeUseDatabase;
				case "DropCheckConstraints":
					return DropCheckConstraints;
				default:
					return base.GetValue(optionName);
			}
		}

		/// <summary>
		/// Sets the value of an option property.
		/// </summary>
		/// <param name="optionName">The name of an option property, of which value needs to be set.</param>
		/// <param name="value">Corresponding value.</param>
		public override void SetValue(string optionName, object value)
		{
			// The casts throw on a null value or a value of the wrong type, for example an int
			// given for a bool option.
			switch (optionName)
			{
				case "UseSubSchemaNamePrefix":
					UseSchemaNamePrefix = (bool)value;
					break;
				case "SynchronizeType":
					SynchronizeType = (SynchronizeType)value;
					break;
				case "UseSchemaNamePrefix":
					UseSchemaNamePrefix = (bool)value;
					break;
				// Writes to IncludePrintComments are accepted but ignored, so reading it back
				// still returns false.
				case "IncludePrintComments":
					break;
				case "ExcludeComments":
					ExcludeComments = (bool)value;
					break;
				case "DisableForeignKeys":
					DisableForeignKeys = (bool)value;
					break;
				case "DisableDmlTriggers":
					DisableDmlTriggers = (bool)value;
					break;
				case "DropKeys":
					DropKeys = (bool)value;
					break;
				case "CheckConcurrencyUpdates":
					CheckConcurrencyUpdates = (bool)value;
					break;
				case "BulkInsert":
					BulkInsert = (bool)value;
					break;
				case "UseDelimiter":
					UseDelimiter = (bool)value;
					break;
				case "LimitBulk":
					LimitBulk = (bool)value;
					break;
				case "BulkMaxSize":
					BulkMaxSize = (int)value;
					break;
				case "UseCommitMode":
					UseCommitMode = (bool)value;
					break;
				case "CommitPageLength":
					CommitPageLength = (int)value;
					break;
				case "ConvertFromArchiveEngine":
					ConvertFromArchiveEngine = (bool)value;
					break;
				case "DropDefaultConstraints":
				case "DropNotNullConstraints":
				case "SynchronizeViaFiles":
				case "ExecuteAsSingleTransaction":
				case "BackupDatabase":
					// This throws instead of quietly ignoring the write, so callers learn the
					// value cannot be changed.
					throw new NotSupportedException("This option is readonly.");
				case "IncludeIfExists":
					IncludeIfExists = (bool)value;
					break;
				case "IncludeUseDatabase":
					IncludeUseDatabase = (bool)value;
					break;
				case "DropCheckConstraints":
					DropCheckConstraints = (bool)value;
					break;
				default:
					base.SetValue(optionName, value);
					break;
			}
		}

		/// <summary>
		/// Determines whether or not a specified data generator option is supported.
		/// </summary>
		/// <param name="optionName">The name of an option property, of which value needs to be obtained.</param>
		public override bool IsOptionSupported(string optionName)
		{
			// Options with fixed values are still reported as supported. Supported does not mean
			// the option can be written.
			switch (optionName)
			{
				case "UseSubSchemaNamePrefix":
				case "DropNotNullConstraints":
				case "DropDefaultConstraints":
				case "SynchronizeType":
				case "ExcludeComments":
				case "IncludeIfExists":
				case "ExecuteAsSingleTransaction":
				case "UseSchemaNamePrefix":
				case "SynchronizeViaFiles":
				case "DisableForeignKeys":
				case "DisableDmlTriggers":
				case "DisableDdlTriggers":
				case "IncludeUseDatabase":
				case "DropKeys":
				case "CheckConcurrencyUpdates":
				case "BulkInsert":
				case "UseDelimiter":
				case "LimitBulk":
				case "BulkMaxSize":
				case "UseCommitMode":
				case "CommitPageLength":
				case "ConvertFromArchiveEngine":
				case "DropCheckConstraints":
					return true;
				default:
					return base.IsOptionSupported(optionName);
			}
		}
		/// <summary>
		/// Overridden.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			// An instance of another type, or null, is never equal to this one.
			DataSyncOptionGroup another = obj as DataSyncOptionGroup;
			if (another == null)
				return false;

			return base.Equals(obj) &&
				   SynchronizeType == another.SynchronizeType &&
				   UseSchemaNamePrefix == another.UseSchemaNamePrefix &&
				   UseDelimiter == another.UseDelimiter &&
				   ExcludeComments == another.ExcludeComments &&
				   DisableForeignKeys == another.DisableForeignKeys &&
				   DisableDmlTriggers == another.DisableDmlTriggers &&
				   DropKeys == another.DropKeys &&
				   CheckConcurrencyUpdates == another.CheckConcurrencyUpdates &&
				   UseCommitMode == another.UseCommitMode &&
				   CommitPageLength == another.CommitPageLength &&
				   BulkMaxSize == another.BulkMaxSize &&
				   LimitBulk == another.LimitBulk &&
				   BulkInsert == another.BulkInsert &&
				   ConvertFromArchiveEngine == another.ConvertFromArchiveEngine &&
				   IncludeUseDatabase == another.IncludeUseDatabase &&
				   DropCheckConstraints == another.DropCheckConstraints;
		}

		/// <summary>
		/// Overridden.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			// This hashes on base state only. That stays consistent with Equals, because equal
			// groups must also be equal at the base level.
			return base.GetHashCode();
		}
		#endregion
	}
}
