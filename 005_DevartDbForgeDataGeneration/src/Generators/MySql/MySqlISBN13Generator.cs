/*
 * Makes ISBN13Generator available in the MySql namespace under its own fixed Guid; the constructor
 * passes options to the base unchanged.
 */
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration;
using Devart.DbForge.DataGeneration.Options;

namespace Devart.DbForge.DataGeneration.Generators.MySql
{
    [Guid("546d6256-26ea-4f25-9895-f9fc31979045")]
    public class MySqlISBN13Generator : ISBN13Generator
    {
        public MySqlISBN13Generator(Interfaces.IGeneratorOptions options)
            : base(options)
        {
        }
    }
}
