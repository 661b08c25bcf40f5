/*
 * Makes ISMN13Generator available in the MySql namespace under its own fixed Guid; the constructor
 * passes options to the base unchanged.
 */
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration;
using Devart.DbForge.DataGeneration.Options;

namespace Devart.DbForge.DataGeneration.Generators.MySql
{
    [Guid("33153e96-ecb2-4cd3-9e69-1fdef91e2c28")]
    public class MySqlISMN13Generator : ISMN13Generator
    {
        public MySqlISMN13Generator(Interfaces.IGeneratorOptions options)
            : base(options)
        {
        }
    }
}
