/*
 * Builds MySQL polygon values as byte arrays holding one ring. Each value is a byte-order byte of
 * 1, the polygon type code and a ring count of 1, followed by the ring's point count and each
 * point as two eight-byte doubles. The ring's vertices are drawn at random within the X and Y
 * options, sorted by angle around the leftmost vertex, and closed by that vertex at both ends. In
 * unique mode only the ring bytes are compared with earlier rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Devart.DbForge.DataGeneration.GeneralGenerator;
using Devart.DbForge.DataGeneration.Generators;
using Devart.DbForge.DataGeneration.Interfaces;
using Devart.DbForge.DataGeneration.MySql.Options;
using Devart.DbForge.DataGeneration.MySql.Views;
using Devart.DbForge.MySql;

namespace Devart.DbForge.DataGeneration.MySql.Generators;

[DgMatchPattern(Table = ".*", Column = ".*", Priority = 1)]
[DgGeneratedType("polygon")]
[DgInfo(Name = "GeneratorNamePolygon",
        Description = "GeneratorDescriptionPolygon",
        ResourceSource = typeof(MySqlDataGeneratorSR),
        IsBaseGenerator = true)]
[DgPreviewFormatter(typeof(PolygonPreviewFormatter))]
[DgOptionView(typeof(MySqlPolygonGeneratorView), ViewModelType = typeof(MySqlPolygonGeneratorOptionsViewModel))]
[DgOptionsType(typeof(MySqlPolygonGeneratorOptions))]
[Guid("507223ce-2abd-4854-8ab6-a7cc70cc107b")]
[Serializable]
public class MySqlPolygonGenerator : DataGenerator<byte[]>
{
    private readonly MySqlPolygonGeneratorOptions _options;
    /// <summary>
    /// Only created in unique mode; it holds every ring emitted so far, keyed by its bytes in
    /// base64, so it grows with the row count.
    /// </summary>
    private readonly HashSet<string> uniqueSet;

    public MySqlPolygonGenerator(IGeneratorOptions options)
        : base(options)
    {
        _options = (MySqlPolygonGeneratorOptions)options;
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
        result.AddRange(BitConverter.GetBytes((int)MySqlGeometryHelper.MySqlGeometryType.Polygon));
        result.AddRange(BitConverter.GetBytes(1)); // ring count

        if (IsUniqueMode)
        {
            var i = 0;
            byte[] uniqueData;
            while (true)
            {
                uniqueData = GenerateRing();
                if (uniqueSet.Add(Convert.ToBase64String(uniqueData)))
                {
                    break;
                }

                // The counter is tested before it increments, so ThrowCollisionException is
                // reached on the twelfth colliding ring in a row.
                if (i++ > 10)
                {
                    ThrowCollisionException();
                }
            }

            result.AddRange(uniqueData);
        }
        else
        {
            result.AddRange(GenerateRing());
        }

        return result.ToArray();
    }

    private byte[] GenerateRing()
    {
        var result = new List<byte>();
        // The written count includes the closing vertex. For example, 4 vertices give 5 points, so
        // the ring takes 4 + 5 × 16 = 84 bytes and the whole value takes 93.
        var verticesCount = Random.Next(_options.MinVertexCount, _options.MaxVertexCount);
        var points = GeneratePointSet(verticesCount);
        result.AddRange(BitConverter.GetBytes(points.Length ));
        foreach (var (xi, yi) in points)
        {
            result.AddRange(BitConverter.GetBytes(xi));
            result.AddRange(BitConverter.GetBytes(yi));
        }

        return result.ToArray();
    }

    private Tuple<double, double>[] GeneratePointSet(int n)
    {
        var points = new List<Tuple<double, double>>(n);
        for (var i = 0; i < n; i++)
        {
            // Each coordinate is first drawn as a whole short in its option range, then given a
            // random fraction by ConvertToDouble.
            var t = Random.Next(_options.MinX, _options.MaxX);
            var x = (double)ConvertToDouble(t, _options.MaxX, _options.MinX);
            t = Random.Next(_options.MinY, _options.MaxY);
            var y = (double)ConvertToDouble(t, _options.MaxY, _options.MinY);
            points.Add(new Tuple<double, double>(x, y));
        }

        // The first point with the smallest X becomes the anchor. With zero vertices, Min throws
        // on the empty list, so the vertex count must be at least 1.
        var pmin = points.Where(p => p.Item1 == points.Min(min => min.Item1)).First();

        int imin;
        imin = points.IndexOf(pmin);

        List<Tuple<double, double>> hpoints;

        // Every other point is ordered by its Atan2 angle from the anchor. Because the anchor has
        // the smallest X, the angles lie between minus and plus half pi, so the ring sweeps around
        // in one direction.
        hpoints = new List<Tuple<double, double>>(
            Enumerable.Range(0, points.Count)
                .Where(i => i != imin)
                .Select(i => new KeyValuePair<double, Tuple<double, double>>(Math.Atan2(points[i].Item2 - points[imin].Item2, points[i].Item1 - points[imin].Item1), points[i]))
                .OrderBy(pair => pair.Key)
                .Select(pair => pair.Value));
        // Putting the anchor both first and last closes the ring.
        hpoints.Insert(0, pmin);
        hpoints.Add(pmin);
        return hpoints.ToArray();
    }

    private decimal ConvertToDouble(short val, short max, short min)
    {
        // With equal bounds, the whole value is returned without a fraction.
        if (min == max)
        {
            return val;
        }

        // Clamping to max - 1 keeps the result below max once a fraction under 1 is added. For
        // example, val 5 with max 5 becomes 4, and adding 0.372 gives 4.372, returned as a decimal
        // that the caller casts to double.
        if (val >= max)
        {
            val = (short)(max - 1);
        }

        var r = Random.Next(0d, 999d) / 1000.0;
        return val + (decimal)r;
    }
}
