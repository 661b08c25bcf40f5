using System;
using System.Collections.Generic;
using Devart.DbForge.DataGeneration.Enums;
using Devart.DbForge.DataGeneration.Interfaces;
using Devart.DbForge.DataGeneration.Options;

namespace Devart.DbForge.DataGeneration.Generators
{
	/// <summary>
	/// A seedable random source whose upper bounds are inclusive.
	/// </summary>
	public class DgRandom
	{
		private readonly Random random;

		public DgRandom(int? seed) { random = seed.HasValue ? new Random(seed.Value) : new Random(); }

		public int Next(int min, int max) => max <= min ? min : (int)(min + (long)(random.NextDouble() * ((long)max - min + 1)));
		public short Next(short min, short max) => (short)Next((int)min, max);
		public double Next(double min, double max) => min + random.NextDouble() * (max - min);
		public void NextBytes(byte[] buffer) => random.NextBytes(buffer);

		public ulong NextULong()
		{
			var bytes = new byte[8];
			random.NextBytes(bytes);
			return BitConverter.ToUInt64(bytes, 0);
		}

		/// <summary>
		/// A whole number in [min, max]; the span may reach 2^64.
		/// </summary>
		public decimal Next(decimal min, decimal max)
		{
			if (max <= min)
				return min;
			var span = max - min;
			return span >= ulong.MaxValue ? min + NextULong() : min + NextULong() % ((ulong)span + 1);
		}
	}

	/// <summary>
	/// The engine's view of a generator: one value per call.
	/// </summary>
	public abstract class DataGenerator
	{
		protected DataGenerator(IGeneratorOptions options)
		{
			Options = options;
			var distribution = options as IValueDistributionOptions;
			Random = new DgRandom(distribution != null && distribution.ValueDistributionMode != ValueDistributionMode.Random ? distribution.SeedValue : (int?)null);
		}

		public IGeneratorOptions Options { get; }

		public DgRandom Random { get; }

		public bool IsUniqueMode => (Options as IUniqueableOptions)?.Unique == true;

		protected bool IsSequential => (Options as IValueDistributionOptions)?.ValueDistributionMode == ValueDistributionMode.Sequential;

		public void ThrowCollisionException() => throw new InvalidOperationException(DataGeneratorSR.CollisionError);

		/// <summary>
		/// The next value: DBNull in the share of rows NullProportion asks for, otherwise a value that is
		/// not repeated when Unique is on.
		/// </summary>
		public abstract object Generate(IDgContext context);
	}

	public abstract class DataGenerator<T> : DataGenerator
	{
		private readonly HashSet<string> generated = new HashSet<string>();

		protected DataGenerator(IGeneratorOptions options) : base(options)
		{
		}

		public override object Generate(IDgContext context)
		{
			if (Options is INullableOptions nullable && nullable.AllowNulls && Random.Next(0, 99) < nullable.NullProportion)
				return DBNull.Value;
			for (var i = 0; ; i++)
			{
				var value = GenerateNextRandom(context);
				if (!IsUniqueMode || value == null || generated.Add(value is byte[] b ? Convert.ToBase64String(b) : value.ToString()))
					return value;
				if (i > 100)
					ThrowCollisionException();
			}
		}

		protected abstract T GenerateNextRandom(IDgContext context);
	}

	/// <summary>
	/// Whole numbers in the options' [MinValue, MaxValue], at random or one after another.
	/// </summary>
	public abstract class IntegralGeneratorBase<T> : DataGenerator<T>
	{
		private decimal next;

		protected IntegralGeneratorBase(IGeneratorOptions options) : base(options)
		{
			next = Range.Min;
		}

		private IIntegerRange Range => (IIntegerRange)Options;

		protected override T GenerateNextRandom(IDgContext context)
		{
			decimal value;
			if (IsSequential)
			{
				value = next;
				next = next >= Range.Max ? Range.Min : next + 1;
			}
			else
				value = Random.Next(Range.Min, Range.Max);
			return (T)Convert.ChangeType(value, typeof(T));
		}
	}
}
