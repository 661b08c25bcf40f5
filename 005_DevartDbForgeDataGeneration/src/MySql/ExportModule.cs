/*
 * Lists the types this MySQL data-generation module exports to the shell through IExportModule:
 * the document converter, document factory, IoC registration, module and two option groups.
 */
using System;
using System.Collections.Generic;
using Devart.DbForge.DataGeneration.MySql.Options;
using Devart.Shell;
using Devart.Shell.Integration.Interfaces;

namespace Devart.DbForge.DataGeneration.MySql
{
  public class ExportModule : IExportModule
  {
    public IEnumerable<Type> GetExports()
    {
      yield return typeof(MySqlDgDocumentConverter);
      yield return typeof(DataGenModuleDocumentFactory);
      yield return typeof(IocModuleRegistration);
      yield return typeof(Module);
      yield return typeof(MySqlDgOptionGroup);
      yield return typeof(DataSyncOptionGroup);
    }
  }
}
