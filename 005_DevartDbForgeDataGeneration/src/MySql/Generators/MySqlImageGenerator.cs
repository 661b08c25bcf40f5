/*
 * Makes the shared image generator available for MySQL under its own Guid, forwarding the options
 * unchanged to the base constructor.
 */
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration.Generators;
using Devart.DbForge.DataGeneration.Interfaces;

namespace Devart.DbForge.DataGeneration.MySql.Generators;

[Guid("8ce0a4ef-eade-4167-b91e-343a7b69e3f9")]
public class MySqlImageGenerator : ImageGenerator
{
    public MySqlImageGenerator(IGeneratorOptions options)
        : base(options)
    {
    }
}
