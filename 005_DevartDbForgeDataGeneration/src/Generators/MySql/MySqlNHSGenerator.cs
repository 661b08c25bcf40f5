/*
 * Makes NHSGenerator available in the MySql namespace under its own fixed Guid; the constructor
 * forwards the options, and all generation logic stays in the base.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Devart.DbForge.DataGeneration;
using Devart.DbForge.DataGeneration.Interfaces;

namespace Devart.DbForge.DataGeneration.Generators.MySql
{
    [Guid("fdd24035-178a-42f1-bfdb-c1f696cae4ec")]
    public class MySqlNHSGenerator : NHSGenerator
    {
        public MySqlNHSGenerator(IGeneratorOptions options)
            : base(options)
        {
        }
    }
}
