/*
 * MySQL schema synchronization wizard. Its constructor names it SchemaSynchronizationWizard. It
 * allows command-line saving when the SchemaComparerCmd feature is available and uses the MySQL
 * options page for SchemaComparisonObject.
 */
using System;
using Devart.Shell;
using Devart.DbForge.Compare.UI.MySql;

namespace Devart.DbForge.Compare.Wizards
{
	public class MySqlSchemaSynchronizationWizard : SchemaSynchronizationWizard
	{
		public MySqlSchemaSynchronizationWizard(IIocContainer container) : base(container)
		{
			base.Name = "SchemaSynchronizationWizard";
		}

		protected override bool AllowSaveToCommandLine
		{
			get
			{
				return ServiceManager.Features.IsAvailable("SchemaComparerCmd");
			}
		}

		protected override Type OptionsPageType
		{
			get
			{
				return typeof(MySqlSchemaSynchronizationOptionsPage<SchemaComparisonObject>);
			}
		}
	}
}
