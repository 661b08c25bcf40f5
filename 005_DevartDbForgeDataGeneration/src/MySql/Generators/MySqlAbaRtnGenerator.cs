/*
 * Makes the shared AbaRtnGenerator available for MySQL under its own Guid, forwarding the options
 * unchanged to the base constructor.
 */
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration.Generators;
using Devart.DbForge.DataGeneration.Interfaces;

namespace Devart.DbForge.DataGeneration.MySql.Generators;

[Guid("60dbac75-03ea-410b-9751-23015e339884")]
public class MySqlAbaRtnGenerator : AbaRtnGenerator
{
    public MySqlAbaRtnGenerator(IGeneratorOptions options)
        : base(options)
    {
    }
}
