/*
 * Registers the XML generator for MySQL's four text column types, matched on any table and column
 * at priority 0, with no behaviour beyond XmlGenerator.
 */
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration.Generators;
using Devart.DbForge.DataGeneration.Interfaces;

namespace Devart.DbForge.DataGeneration.Generators.MySql
{
  [DgGeneratedType("text")]
  [DgGeneratedType("tinytext")]
  [DgGeneratedType("mediumtext")]
  [DgGeneratedType("longtext")]
  [Guid("0B099B98-5C4E-4FBE-993C-684A1B21BA70")]
  [DgMatchPattern(Table = ".*", Column = ".*", Priority = 0)]
  public class MySqlXmlGenerator : XmlGenerator
  {
    public MySqlXmlGenerator(IGeneratorOptions options) : base(options)
    {
    }
  }
}
