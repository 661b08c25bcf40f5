/*
 * Makes the shared post tracking number generator available for MySQL under its own Guid,
 * forwarding the options unchanged to the base constructor.
 */
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration.Generators;
using Devart.DbForge.DataGeneration.Interfaces;

namespace Devart.DbForge.DataGeneration.MySql.Generators.Base;

[Guid("b37b81d2-a92d-4548-b43e-4c10c7b1c503")]
public class MySqlPostTrackingNumberGenerator : PostTrackingNumberGenerator
{
    public MySqlPostTrackingNumberGenerator(IGeneratorOptions options)
        : base(options)
    {
    }
}
