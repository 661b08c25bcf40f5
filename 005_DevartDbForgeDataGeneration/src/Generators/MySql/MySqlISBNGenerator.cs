/*
 * Makes ISBNGenerator available in the MySql namespace under its own fixed Guid; the constructor
 * passes options to the base unchanged.
 */
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration;
using Devart.DbForge.DataGeneration.Options;

namespace Devart.DbForge.DataGeneration.Generators.MySql
{
    [Guid("429da718-278b-43c1-b01c-910bd571a51f")]
    public class MySqlISBNGenerator : ISBNGenerator
    {
        public MySqlISBNGenerator(Interfaces.IGeneratorOptions options)
            : base(options)
        {
        }
    }
}
