/*
 * Offers the shared twaddle generator for MySQL character and text column types with
 * MySQL-specific twaddle options. It declares no match pattern and adds no behaviour to the base
 * class.
 */
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration.Generators;
using Devart.DbForge.DataGeneration.Interfaces;
using Devart.DbForge.DataGeneration.MySql.Options;

namespace Devart.DbForge.DataGeneration.MySql.Generators;

[DgGeneratedType("char")]
[DgGeneratedType("varchar")]
[DgGeneratedType("longtext")]
[DgGeneratedType("mediumtext")]
[DgGeneratedType("text")]
[DgGeneratedType("tinytext")]
[DgOptionsType(typeof(MySqlTwaddleGeneratorOptions))]
[Guid("6e8dc798-d4dd-4f7c-8a30-e3d3dd0fff88")]
public class MySqlTwaddleGenerator : TwaddleGenerator
{
    public MySqlTwaddleGenerator(IGeneratorOptions options)
        : base(options)
    {
    }
}
