/*
 * Connection page of the MySQL data comparison wizard. It adds scripts folders as a source or
 * target when the ComparerScriptsFolder feature is on. Scripts-folder and source-control
 * destinations are sent to MetadataProviderHelper instead of the base. The page clears the
 * mapping-changed flag on load and, on save, asks the controller to rerun the metadata stage if
 * the mapping changed.
 */
using Devart.DbForge.Compare.Wizards;
using Devart.DbForge.Controls;
using Devart.DbForge.Compare.UI.MySql;

namespace Devart.DbForge.Compare.Wizards
{
public class MySqlDataComparisonConnectionPage : DataComparisonConnectionsPage
{
	public MySqlDataComparisonConnectionPage(global::Devart.Shell.IWizard wizard)
		: base(wizard)
	{
	}

	protected override StorageTypes SupportedTypes
	{
		get
		{
			StorageTypes supportedTypes = base.SupportedTypes;
			if (global::Devart.Shell.ServiceManager.Features.IsAvailable("ComparerScriptsFolder"))
			{
				supportedTypes |= StorageTypes.ScriptsFolder;
			}

			return supportedTypes;
		}
	}

	protected override void LoadStateInternal(bool reload)
	{
		base.LoadStateInternal(reload);
		// Cleared after the base load, so the flag SaveState checks reflects only changes made
		// after this point.
		base.SourceTargetControl.MappingChanged = false;
	}

	public override void SaveState()
	{
		base.SaveState();
		// The wizard must be a DataComparisonWizard; the OR keeps any stages that were already
		// requested.
		if (base.SourceTargetControl.MappingChanged)
		{
			((DataComparisonWizard)base.Wizard).Controller.CompareOperations |= CompareOperationType.MetadataStage;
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
	/// Chooses by the provider's type, not the destination's. Providers of these two types must be
	/// MySqlScriptsFolderMetadataProvider, or the cast throws.
	/// </summary>
	protected override void UpdateMetadataProvider(IDestination destination, global::Devart.DbForge.IMetadataProvider provider)
	{
		StorageTypes type = provider.Type;
		if (type == StorageTypes.ScriptsFolder || type == StorageTypes.SourceControl)
		{
			MetadataProviderHelper.UpdateDestination(destination, (MySqlScriptsFolderMetadataProvider)provider);
		}
		else
		{
			base.UpdateMetadataProvider(destination, provider);
		}
	}

	protected override void UpdateScriptFolderProvider(ScriptFolderMetadataProvider provider, IDestination destination)
	{
		MetadataProviderHelper.UpdateScriptsFolderProvider((IMySqlScriptsFolderMetadataProvider)provider, destination);
	}
}
}
