/*
 * Makes the shared birth date generator available for MySQL under its own Guid, forwarding the
 * options unchanged to the base constructor.
 */
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration.Generators;
using Devart.DbForge.DataGeneration.Interfaces;

namespace Devart.DbForge.DataGeneration.MySql.Generators;

[Guid("a19851ad-9a48-4445-b3f2-629f987bf26a")]
public class MySqlBirthDateGenerator : BirthDateGenerator
{
    public MySqlBirthDateGenerator(IGeneratorOptions options)
        : base(options)
    {
    }
}
