/*
 * Declares the DataGeneration option group for the DataGenerator feature, adding nothing to
 * DgOptionGroup.
 */
using Devart.Shell;

namespace Devart.DbForge.DataGeneration.MySql
{
  [OptionGroup(Name = "DataGeneration", Feature = "DataGenerator")]
  class MySqlDgOptionGroup : DgOptionGroup
  {
  }
}
