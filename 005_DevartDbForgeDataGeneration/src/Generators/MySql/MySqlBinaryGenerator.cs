/*
 * Declares MySQL's base generator for binary and varbinary columns, matched on any table and
 * column at priority 1. It adds nothing to BinaryGenerator and passes its options straight
 * through.
 */
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration.Generators;
using Devart.DbForge.DataGeneration.Interfaces;

namespace Devart.DbForge.DataGeneration.Generators.MySql
{
  [DgMatchPattern(Table = ".*", Column = ".*", Priority = 1)]
  [DgInfo(Name = "GeneratorNameBinary", Description = "GeneratorDescriptionBinary", ResourceSource = typeof(DataGeneratorSR), IsBaseGenerator = true)]
  [Guid("6ad798ad-e381-468e-b5a1-173fbfc43e31")]
  [DgGeneratedType("binary")]
  [DgGeneratedType("varbinary")]
  public class MySqlBinaryGenerator : BinaryGenerator
  {
    public MySqlBinaryGenerator(IGeneratorOptions options) : base(options)
    {
    }
  }
}
