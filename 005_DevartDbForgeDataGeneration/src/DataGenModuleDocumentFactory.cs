/*
 * Registers the document factory that opens "dgen" files under the DataGenerator feature with its
 * own open-file filter. The constructor only passes the MySQL provider id to the base factory.
 */
using System.Runtime.InteropServices;
using Devart.Shell;

namespace Devart.DbForge.DataGeneration
{
  [Guid("09051F3E-172F-4DB8-8488-C014A2F875AE")]
  [DocumentFactory("09051F3E-172F-4DB8-8488-C014A2F875AE", Feature = "DataGenerator")]
  [DocumentFactoryFilter(Name = "DocumentDataGeneratorFileFilter", Resource = typeof(DataGeneratorSR), Order = 8192, Usage = FilterUsages.Open)]
  [DocumentFactoryExtension(Extension = "dgen", Order = 233)]
  internal class DataGenModuleDocumentFactory : DocumentFactory
  {
    public DataGenModuleDocumentFactory() : base(Constants.MySqlProviderId)
    {
    }
  }
}
