/*
 * Builds MySQL multipoint values as byte arrays. Each value is a byte-order byte of 1, then the
 * multipoint type code and a point count as four-byte integers, then that many point blobs. The
 * blobs come from an inner MySqlPointGenerator, which the constructor builds from the same range,
 * distribution and seed. In unique mode each row's count-plus-points bytes are recorded, and a
 * repeat is redrawn.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration.GeneralGenerator;
using Devart.DbForge.DataGeneration.Generators;
using Devart.DbForge.DataGeneration.Interfaces;
using Devart.DbForge.DataGeneration.MySql.Options;
using Devart.DbForge.DataGeneration.MySql.Views;
using Devart.DbForge.MySql;

namespace Devart.DbForge.DataGeneration.MySql.Generators;

[DgMatchPattern(Table = ".*", Column = ".*", Priority = 1)]
[DgGeneratedType("multipoint")]
[DgInfo(Name = "GeneratorNameMultiPoint",
        Description = "GeneratorDescriptionMultiPoint",
        ResourceSource = typeof(MySqlDataGeneratorSR),
        IsBaseGenerator = true)]
[DgPreviewFormatter(typeof(MultiPointPreviewFormatter))]
[DgOptionView(typeof(MySqlMultiPointGeneratorView), ViewModelType = typeof(MySqlMultiPointGeneratorOptionsViewModel))]
[DgOptionsType(typeof(MySqlMultiPointGeneratorOptions))]
[Guid("fecf9896-94ea-445f-9172-4b893cd22b61")]
[Serializable]
public class MySqlMultiPointGenerator : DataGenerator<byte[]>
{
    private readonly MySqlMultiPointGeneratorOptions _options;
    private MySqlPointGenerator _pointGenerator;
    /// <summary>
    /// This set is null unless unique mode is on. It holds the base64 of every row's count and
    /// point bytes, so it grows with the row count.
    /// </summary>
    private readonly HashSet<string> uniqueSet;

    public MySqlMultiPointGenerator(IGeneratorOptions options)
        : base(options)
    {
        _options = (MySqlMultiPointGeneratorOptions)options;
        // Scaling the row budget by MaxPointCount covers the most points a row can request. For
        // example, 100 rows with MaxPointCount 5 gives the point generator 500.
        var pointOptions = new MySqlPointGeneratorOptions
        {
            MinX = _options.MinX,
            MaxX = _options.MaxX,
            MinY = _options.MinY,
            MaxY = _options.MaxY,
            ValueDistributionMode = _options.ValueDistributionMode,
            SeedValue = _options.SeedValue,
            RowsCountToGenerate = _options.RowsCountToGenerate * _options.MaxPointCount,
        };

        _pointGenerator = new MySqlPointGenerator(pointOptions);
        if (IsUniqueMode)
        {
            uniqueSet = new HashSet<string>();
        }
    }

    /// <summary>
    /// Provides the specific generating function for each data generator
    /// </summary>
    /// <param name="context">The dg context</param>
    /// <returns>The random generated value</returns>
    protected override byte[] GenerateNextRandom(IDgContext context)
    {
        var result = new List<byte>();

        result.Add((byte)1); // byte order
        result.AddRange(BitConverter.GetBytes((int)MySqlGeometryHelper.MySqlGeometryType.MultiPoint));

        if (IsUniqueMode)
        {
            var i = 0;
            List<byte> uniqueData;
            while (true)
            {
                uniqueData = new List<byte>();
                int pointCount = Random.Next(_options.MinPointCount, _options.MaxPointCount);
                uniqueData.AddRange(BitConverter.GetBytes(pointCount));

                for (var j = 0; j < pointCount; j++)
                {
                    uniqueData.AddRange((byte[])_pointGenerator.Generate(context));
                }

                // Only the count and points form the key, because the five header bytes are the
                // same for every row.
                if (uniqueSet.Add(Convert.ToBase64String(uniqueData.ToArray())))
                {
                    break;
                }

                // The counter is tested before it increments. Failures 1 to 11 see i from 0 to 10,
                // so ThrowCollisionException is reached on the twelfth colliding draw in a row.
                if (i++ > 10)
                {
                    ThrowCollisionException();
                }
            }

            result.AddRange(uniqueData.ToArray());
        }
        else
        {
            // For 3 points of P bytes each, the finished value is 1 + 4 + 4 + 3P bytes long.
            int pointsCount = Random.Next(_options.MinPointCount, _options.MaxPointCount);
            result.AddRange(BitConverter.GetBytes(pointsCount));
            for (var i = 0; i < pointsCount; i++)
            {
                result.AddRange((byte[])_pointGenerator.Generate(context));
            }
        }

        return result.ToArray();
    }
}
