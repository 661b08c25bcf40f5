/*
 * Makes the shared password generator available for MySQL under its own Guid, forwarding the
 * options unchanged to the base constructor.
 */
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration.Generators;
using Devart.DbForge.DataGeneration.Interfaces;

namespace Devart.DbForge.DataGeneration.MySql.Generators.Base;

[Guid("de8de50a-0af7-4717-9a68-50f6572fa251")]
public class MySqlPasswordGenerator : PasswordGenerator
{
    public MySqlPasswordGenerator(IGeneratorOptions options)
        : base(options)
    {
    }
}
