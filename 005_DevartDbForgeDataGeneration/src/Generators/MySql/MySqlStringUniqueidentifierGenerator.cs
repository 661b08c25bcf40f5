/*
 * Lets UniqueidentifierGenerator fill MySQL char, varchar and text columns. The name key marks
 * this as the string variant, while the description key is the general uniqueidentifier one.
 */
using System;
using System.Security.Cryptography;
using Devart.DbForge.DataGeneration;
using System.Runtime.InteropServices;

namespace Devart.DbForge.DataGeneration.Generators.MySql
{
    [Guid("d3383707-ef79-425d-afe9-cdcea4d3ff96")]
    [DgInfo(Name = "GeneratorNameStringUniqueidentifier", Description = "GeneratorDescriptionUniqueidentifier", ResourceSource = typeof(DataGeneratorSR))]
    [DgMatchPattern(Table = ".*", Column = ".*", Priority = 0)]
    [DgGeneratedType("char")]
    [DgGeneratedType("varchar")]
    [DgGeneratedType("tinytext")]
    [DgGeneratedType("mediumtext")]
    [DgGeneratedType("text")]
    [DgGeneratedType("longtext")]
    public class MySqlStringUniqueidentifierGenerator : UniqueidentifierGenerator
    {
        public MySqlStringUniqueidentifierGenerator(Interfaces.IGeneratorOptions options)
            : base(options)
        {
        }
    }
}
