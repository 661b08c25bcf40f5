/*
 * Offers the shared constant generator for the MySQL column types listed, with the common constant
 * option view and view model and MySQL-specific constant options. Unlike the Python generator, it
 * declares no match pattern and leaves out ufloat. The class adds no behaviour of its own.
 */
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration.Generators;
using Devart.DbForge.DataGeneration.Interfaces;
using Devart.DbForge.DataGeneration.MySql.Options;
using Devart.DbForge.DataGeneration.Views;

namespace Devart.DbForge.DataGeneration.MySql.Generators;

// The spatial names in this list use mixed case, such as geometryCollection and multiLineString,
// while the regular expression and Python generators list them in lower case. A change to the
// supported types has to be repeated in each list by hand.
[DgGeneratedType("bit")]
[DgGeneratedType("bool")]
[DgGeneratedType("int")]
[DgGeneratedType("tinyint")]
[DgGeneratedType("smallint")]
[DgGeneratedType("mediumint")]
[DgGeneratedType("umediumint")]
[DgGeneratedType("uint")]
[DgGeneratedType("UUID")]
[DgGeneratedType("utinyint")]
[DgGeneratedType("usmallint")]
[DgGeneratedType("ubigint")]
[DgGeneratedType("bigint")]
[DgGeneratedType("char")]
[DgGeneratedType("varchar")]
[DgGeneratedType("text")]
[DgGeneratedType("tinytext")]
[DgGeneratedType("longtext")]
[DgGeneratedType("mediumtext")]
[DgGeneratedType("float")]
[DgGeneratedType("double")]
[DgGeneratedType("udecimal")]
[DgGeneratedType("decimal")]
[DgGeneratedType("time")]
[DgGeneratedType("date")]
[DgGeneratedType("datetime")]
[DgGeneratedType("year")]
[DgGeneratedType("timestamp")]
[DgGeneratedType("tinyblob")]
[DgGeneratedType("mediumblob")]
[DgGeneratedType("blob")]
[DgGeneratedType("longblob")]
[DgGeneratedType("json")]
[DgGeneratedType("set")]
[DgGeneratedType("enum")]
[DgGeneratedType("varbinary")]
[DgGeneratedType("binary")]
[DgGeneratedType("INET6")]
[DgGeneratedType("geometry")]
[DgGeneratedType("geometryCollection")]
[DgGeneratedType("multiLineString")]
[DgGeneratedType("lineString")]
[DgGeneratedType("geomcollection")]
[DgGeneratedType("point")]
[DgGeneratedType("multiPolygon")]
[DgGeneratedType("multiPoint")]
[DgGeneratedType("polygon")]
[DgOptionView(typeof(ConstantGeneratorView), ViewModelType = typeof(ConstantGeneratorOptionsViewModel))]
[DgOptionsType(typeof(MySqlConstantGeneratorOptions))]
[Guid("d3c7005a-0447-49ef-83d4-7fe194f9809b")]
public class MySqlConstantGenerator : ConstantGenerator
{
    public MySqlConstantGenerator(IGeneratorOptions options)
        : base(options)
    {
    }
}
