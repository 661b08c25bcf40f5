using System;
using System.ComponentModel;
using Devart.DbForge.Common.MySql;
using Devart.DbForge.Common.MySql.Constants;
using Devart.DbForge.Controls;
using Devart.DbForge.VersionControl;
using Devart.Shell;

namespace Devart.DbForge.Compare
{
	/// <summary>
	/// A MySQL schema comparison: its sides are mapped schema to schema.
	/// </summary>
	public class MySqlSchemaComparison : SchemaComparison, ISchemaMappingProvider
	{
		public MySqlSchemaComparison(IIocContainer container)
		{
			Options = new SchemaComparisonOptions(container);
		}

		public SchemaMapping SchemaMapping { get; } = new SchemaMapping();

		public override void CopyTo(DatabaseComparison target)
		{
			base.CopyTo(target);
			if (target is MySqlSchemaComparison mySql)
				mySql.SchemaMapping.MappingData = (global::Devart.DbForge.Data.ISchemaMappingData)((ICloneable)SchemaMapping.MappingData).Clone();
		}
	}

	public interface IMySqlScriptsFolderMetadataProvider : IScriptFolderMetadataProvider
	{
		string ServerVersion { get; set; }
		MySqlServerType ServerType { get; set; }
		string Collation { get; set; }
	}

	/// <summary>
	/// A folder of MySQL scripts, read as written for the given server version, type and collation.
	/// </summary>
	public class MySqlScriptsFolderMetadataProvider : ScriptFolderMetadataProvider, IMySqlScriptsFolderMetadataProvider
	{
		public MySqlScriptsFolderMetadataProvider(IIocContainer container)
		{
		}

		public string ServerVersion
		{
			get => serverInformation.ServerVersion;
			set => serverInformation.ServerVersion = value;
		}

		public MySqlServerType ServerType
		{
			get => (MySqlServerType)(serverInformation.GetProperty("ServerType") ?? MySqlServerType.MySql);
			set => serverInformation.SetProperty("ServerType", value);
		}

		public string Collation { get; set; }
	}

	[OptionGroup(Name = "MySqlSchemaComparison")]
	public class MySqlSchemaComparisonOptionGroup : SchemaComparisonOptionGroup
	{
	}

	[OptionGroup(Name = "MySqlSchemaSynchronization")]
	public class MySqlSchemaSynchronizationOptionGroup : SchemaSynchronizationOptionGroup
	{
	}

	[OptionGroup(Name = "MySqlDataComparison")]
	public class MySqlDataComparisonOptionGroup : DataComparisonOptionGroup
	{
	}

	[OptionGroup(Name = "MySqlDataSynchronization")]
	public class MySqlDataSynchronizationOptionGroup : DataSynchronizationOptionGroup
	{
	}

	/// <summary>
	/// How the data grids show values.
	/// </summary>
	[OptionGroup(Name = "DataEditor")]
	public class DataEditorOptionGroup : OptionGroup
	{
		[Persistent, DefaultValue("G")]
		public string FloatFormat { get; set; }

		[Persistent, DefaultValue("yyyy-MM-dd HH:mm:ss")]
		public string DateTimeEditFormat { get; set; }
	}
}

namespace Devart.DbForge.Compare.MySql
{
	/// <summary>
	/// The working copy of a repository, read like a scripts folder; without a working copy there is
	/// nothing to read, since no version control client is available.
	/// </summary>
	public class MySqlSourceControlMetadataProvider : MySqlScriptsFolderMetadataProvider
	{
		public MySqlSourceControlMetadataProvider(IIocContainer container) : base(container)
		{
		}

		public IRepositoryInfo RepositoryInfo { get; set; }

		public string RevisionId { get; set; }

		public override StorageTypes Type => StorageTypes.SourceControl;

		public override string FolderPath
		{
			get => RepositoryInfo?.WorkingCopy ?? base.FolderPath;
			set => base.FolderPath = value;
		}

		public override bool Validate()
		{
			if (string.IsNullOrEmpty(FolderPath))
				throw new InvalidOperationException(DbErrorsRes.Comparison_SourceControlNotAvailable);
			return base.Validate();
		}
	}
}
