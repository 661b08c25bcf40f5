/*
 * MySQL schema comparison wizard. It registers the source/target, mapping and options pages,
 * supports navigation, and allows command-line saving when the SchemaComparerCmd feature is
 * available. It rejects low server versions on the source/target page and marks the options page
 * as touching option pages and options. It also carries the schema mapping through the wizard
 * memento.
 */
using System;
using Devart.Shell;
using Devart.DbForge.Compare;
using Devart.DbForge.Data;
using Devart.DbForge.MySql;
using Devart.DbForge.Utils;

namespace Devart.DbForge.Compare.Wizards
{
	public class MySqlSchemaComparisonWizard : SchemaComparisonWizard
	{
		public MySqlSchemaComparisonWizard(IIocContainer container) : base(container)
		{
		}

		public override bool IsNavigationSupported
		{
			get
			{
				return true;
			}
		}

		protected override bool AllowSaveToCommandLine
		{
			get
			{
				return ServiceManager.Features.IsAvailable("SchemaComparerCmd");
			}
		}

		protected override void RegisterPages()
		{
			base.RegisterPage(typeof(MySqlSchemaComparisonSourceTargetPage), "PageSchemaComparisonSourceTarget", CompareSR.ComparisonSourceTargetPageCaption, CompareSR.ComparisonSourceTargetPageDescription, DbHelpKeywords.SchemaComparisonSourceTargetPage);
			base.RegisterPage(typeof(SchemaComparisonTableMappingPage), "PageSchemaComparisonMapping", CompareSR.SchemaComparisonMappingPageCaption, CompareSR.SchemaComparisonMappingPageDescription, DbHelpKeywords.SchemaComparisonMappingPage);
			base.RegisterPage(typeof(MySqlSchemaComparisonOptionsPage), "PageSchemaComparisonOptions", CompareSR.SchemaComparisonOptionsPageCaption, CompareSR.SchemaComparisonOptionsPageDescription, DbHelpKeywords.SchemaComparisonOptionsPage);
		}

		protected override bool IsPageValid(string pageId)
		{
			if (!base.IsPageValid(pageId))
			{
				return false;
			}

			if (pageId == "PageSchemaComparisonSourceTarget")
			{
				// Both source and target must report at least 40100. If either is lower, an error
				// is shown and the page stays invalid; for example, 40099 fails and 40100 passes.
				if (base.SchemaComparison.SourceProvider.ServerInformation.ServerVersionNumber < 40100 || base.SchemaComparison.TargetProvider.ServerInformation.ServerVersionNumber < 40100)
				{
					ServiceManager.Messages.ShowError(base.Window, MySqlCompareSR.SchemaComparison_ServerVersionNotSupported);
					return false;
				}
			}

			return true;
		}

		protected override UISequenceSteps GetUISequenceStep(string pageId)
		{
			if (pageId == "PageSchemaComparisonOptions")
			{
				return UISequenceSteps.AccessOptionPages | UISequenceSteps.AccessOptions;
			}

			return base.GetUISequenceStep(pageId);
		}

		/// <summary>
		/// The mapping is cloned, so later edits to the live mapping leave the memento unchanged.
		/// SetMemento assigns the stored object back without cloning.
		/// </summary>
		protected override SchemaComparisonWizardMemento CreateMemento()
		{
			SchemaComparisonWizardMemento schemaComparisonWizardMemento = base.CreateMemento();
			schemaComparisonWizardMemento.SchemaMapping = (ISchemaMappingData)((ICloneable)((MySqlSchemaComparison)base.SchemaComparison).SchemaMapping.MappingData).Clone();
			return schemaComparisonWizardMemento;
		}

		public override void SetMemento(SchemaComparisonWizardMemento memento)
		{
			base.SetMemento(memento);
			((MySqlSchemaComparison)base.SchemaComparison).SchemaMapping.MappingData = memento.SchemaMapping;
		}
	}
}
