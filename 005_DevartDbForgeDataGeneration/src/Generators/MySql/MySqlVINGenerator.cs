using System;
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration;
using Devart.DbForge.MySql;
using Devart.DbForge.DataGeneration.Options;
using Devart.DbForge.DataGeneration.Interfaces;

namespace Devart.DbForge.DataGeneration.Generators.MySql
{
    /// <summary>
    /// Only the Guid is added here. Its behaviour, matching and column types are all inherited from
    /// VINGenerator.
    /// </summary>
    [Guid("e0bf0cfd-af3e-4b72-aea5-09e5bdef7884")]
    public class MySqlVINGenerator : VINGenerator
    {
        /// <summary>
        /// The options are passed straight to the VINGenerator base.
        /// </summary>
        public MySqlVINGenerator(Interfaces.IGeneratorOptions options)
            : base(options)
        {
        }

    }
}
