/*
 * Source and target page of the MySQL schema comparison wizard. Scripts folders and source control
 * are added to the supported storage types when their features are available. Providers for those
 * two types are built and synchronized through MetadataProviderHelper.
 */
using System.Windows.Forms;
using Devart.Shell.UI;
using Devart.Shell;
using Devart.DbForge.Compare.MySql;
using Devart.DbForge.Compare.UI.MySql;
using Devart.DbForge.Controls;
using Devart.DbForge.Data;
using Devart.DbForge;
using Devart.DbForge.Compare.Wizards;
using Devart.DbForge.Utils;

namespace Devart.DbForge.Compare.Wizards
{
	public class MySqlSchemaComparisonSourceTargetPage : SchemaComparisonSourceTargetPage
	{
		public MySqlSchemaComparisonSourceTargetPage(IWizard wizard) : base(wizard)
		{			
		}

		/// <summary>
		/// The flags are ORed in separately, so either feature can be enabled without the other.
		/// </summary>
		protected override StorageTypes SupportedTypes
		{
			get
			{
				StorageTypes supportedTypes = base.SupportedTypes;
				if (ServiceManager.Features.IsAvailable("ComparerScriptsFolder"))
				{
					supportedTypes |= StorageTypes.ScriptsFolder;
				}

				if (ServiceManager.Features.IsAvailable("VersionControl"))
				{
					supportedTypes |= StorageTypes.SourceControl;
				}

				return supportedTypes;
			}
		}

		protected override global::Devart.DbForge.IMetadataProvider CreateMetadataProvider(IDestination destination)
		{
			global::Devart.DbForge.IMetadataProvider result;
			switch (destination.Type)
			{
			case StorageTypes.ScriptsFolder:
				result = MetadataProviderHelper.CreateScriptsFolderProvider(destination);
				break;
			case StorageTypes.SourceControl:
				result = MetadataProviderHelper.CreateSourceControlProvider(destination);
				break;
			default:
				result = base.CreateMetadataProvider(destination);
				break;
			}

			return result;
		}

		/// <summary>
		/// For scripts folders only the helper runs. For source control the helper writes to the
		/// destination first and the base update runs after it. Every other type goes straight to
		/// the base.
		/// </summary>
		protected override void UpdateMetadataProvider(StorageTypes type, IDestination destination, global::Devart.DbForge.IMetadataProvider provider)
		{
			if (type == StorageTypes.ScriptsFolder || type == StorageTypes.SourceControl)
			{
				MetadataProviderHelper.UpdateDestination(destination, (IMySqlScriptsFolderMetadataProvider)provider);
				if (type == StorageTypes.ScriptsFolder)
				{
					return;
				}
			}

			base.UpdateMetadataProvider(type, destination, provider);
		}

		protected override void UpdateScriptFolderProvider(ScriptFolderMetadataProvider provider, IDestination destination)
		{
			MetadataProviderHelper.UpdateScriptsFolderProvider((IMySqlScriptsFolderMetadataProvider)provider, destination);
		}
	}
}
