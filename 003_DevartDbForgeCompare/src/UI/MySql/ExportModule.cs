/*
 * Lists the types this MySQL compare UI module exports for the shell to load: the IoC
 * configuration and registration, the initializer, and the data and schema compare modules.
 */
using System;
using System.Collections.Generic;
using Devart.Shell.Integration;
using Devart.Shell.Integration.Interfaces;

namespace Devart.DbForge.Compare.UI.MySql
{
	public class ExportModule : IExportModule
	{
		public IEnumerable<Type> GetExports()
		{
			return new Type[]
			{
				typeof(IocConfiguration),
				typeof(ModuleInitializer),
				typeof(IocModuleRegistration),
				typeof(MySqlDataCompareModule),
				typeof(MySqlSchemaCompareModule)
			};
		}
	}
}
