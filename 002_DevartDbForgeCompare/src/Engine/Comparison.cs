/*
 * Defines the model of a schema comparison: object definitions from each side, comparison objects
 * that pair them, the statuses and the comparison classes. SchemaComparison.Compare describes both
 * sides and filters them by object type. It then has SchemaComparisonObjectMapper pair the
 * definitions by type and name, and classifies each pair with Classify. Classify compares the DDL
 * after Normalize has removed counters, definers, the side's own schema qualifier and extra
 * whitespace. The new result replaces the old one only once every pair has been classified.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Devart.DbForge.Compare.Specifics;
using Devart.Shell;

namespace Devart.DbForge.Compare
{
	/// <summary>
	/// An object read from one side: its type (TABLE, VIEW, PROCEDURE…), name and DDL.
	/// </summary>
	public class SchemaObjectDefinition
	{
		public string Type { get; set; }
		public string Name { get; set; }
		public string Ddl { get; set; }
	}

	public interface IComparisonObject
	{
		ComparisonStatus Status { get; }
	}

	public enum ComparisonStatus
	{
		/// <summary>
		/// The declaration order is the sort order the schema view uses: equal objects first,
		/// target-only objects last.
		/// </summary>
		Equal,
		Different,
		OnlyInSource,
		OnlyInTarget
	}

	/// <summary>
	/// A pair of objects of the same type mapped by name; either side may be missing.
	/// </summary>
	public class SchemaComparisonObject : IComparisonObject
	{
		public string ObjectType { get; set; }
		public SchemaObjectDefinition Source { get; set; }
		public SchemaObjectDefinition Target { get; set; }
		public ComparisonStatus Status { get; set; }
		/// <summary>
		/// Prefers the source name; for target-only objects it is the target's name.
		/// </summary>
		public string Name => Source?.Name ?? Target?.Name;
	}

	public interface ISchemaComparison
	{
	}

	public interface IComparisonErrorProvider
	{
		void ShowError(string message);
	}

	public interface IComparisonDescriber
	{
		bool IsDone { get; }
		bool Canceled { get; }
	}

	public class ComparisonDescriber : IComparisonDescriber
	{
		public bool IsDone { get; set; }
		public bool Canceled { get; set; }
	}

	public class ComparisonResult
	{
		public List<IComparisonObject> ComparisonObjects { get; } = new List<IComparisonObject>();
	}

	public class ComparisonStatusBarProvider
	{
		public string Text { get; set; }
	}

	[Flags]
	public enum CompareOperationType
	{
		/// <summary>
		/// The values are distinct bits so they combine; Compare | Mapping is 5.
		/// </summary>
		None = 0,
		Compare = 1,
		FilterOut = 2,
		Mapping = 4,
		MetadataStage = 8,
		MappingStage = 16,
		SettingsStage = 32
	}

	public enum ComparisonType
	{
		Schema,
		DataComparison
	}

	public interface IComparisonService
	{
		IIocContainer Container { get; }
	}

	/// <summary>
	/// The comparison service of a provider; its container is the provider's.
	/// </summary>
	public class ComparisonService : IComparisonService
	{
		public ComparisonService(IIocContainer container)
		{
			Container = container;
		}

		public IIocContainer Container { get; }
	}

	public abstract class CompareUIConsts
	{
		public abstract string CommandGroup { get; }
		public abstract string ContextPrefix { get; }
		public abstract Guid ProviderId { get; }
	}

	/// <summary>
	/// The two sides, the options and the result of a comparison.
	/// </summary>
	public abstract class DatabaseComparison : IDisposable
	{
		public IOptionGroup Options { get; set; }
		public IMetadataProvider SourceProvider { get; set; }
		public IMetadataProvider TargetProvider { get; set; }
		public IComparisonDescriber Describer { get; protected set; }
		public ComparisonResult Result { get; protected set; } = new ComparisonResult();
		public IComparisonErrorProvider ErrorProvider { get; set; }
		public ComparisonStatusBarProvider StatusBarProvider { get; set; }
		public IComparisonSpecifics ProviderSpecifics { get; } = new ComparisonSpecifics();

		/// <summary>
		/// Both sides are chosen and can be reached; their server information is loaded.
		/// </summary>
		public bool IsMetadataProvidersValid
		{
			get
			{
				try
				{
					// The null checks run first, so Validate is never called on a missing side,
					// and the target is not validated once the source fails.
					return SourceProvider != null && TargetProvider != null && SourceProvider.Validate() && TargetProvider.Validate();
				}
				catch (Exception e)
				{
					// Any exception during validation is reported through ErrorProvider and counts
					// as invalid instead of propagating.
					ErrorProvider?.ShowError(e.Message);
					return false;
				}
			}
		}

		public virtual void CopyTo(DatabaseComparison target)
		{
			target.SourceProvider = SourceProvider;
			target.TargetProvider = TargetProvider;
			// The providers are shared by reference, but the options are cloned, so changes to the
			// copy's options leave this comparison's options alone.
			target.Options = Options == null ? null : (IOptionGroup)((ICloneable)Options).Clone();
		}

		public void Cancel()
		{
			// Only a ComparisonDescriber can be cancelled; Compare hands its Canceled flag to both
			// DescribeObjects calls as a callback.
			if (Describer is ComparisonDescriber describer)
				describer.Canceled = true;
		}

		public virtual void Clear()
		{
			Result = new ComparisonResult();
			Describer = null;
		}

		public virtual void Dispose()
		{
		}
	}

	public class SchemaComparisonObjectMapper
	{
		public bool MappingDone { get; private set; }
		public IList<SchemaComparisonObject> ComparisonObjects { get; private set; } = new List<SchemaComparisonObject>();

		/// <summary>
		/// Pairs the objects by type and name; names match without case when ignoreCase is set.
		/// </summary>
		public void Map(IEnumerable<SchemaObjectDefinition> source, IEnumerable<SchemaObjectDefinition> target, bool ignoreCase)
		{
			// The comparer applies to the whole key, so ignoring case also folds the object type.
			var comparer = ignoreCase ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal;
			string Key(SchemaObjectDefinition d) => d.Type + "\u0001" + d.Name;
			var targets = new Dictionary<string, SchemaObjectDefinition>(comparer);
			foreach (var t in target)
				targets[Key(t)] = t;
			var result = new List<SchemaComparisonObject>();
			foreach (var s in source)
			{
				// Removing the key right after the lookup matches each target to at most one
				// source; a second source with the same key gets no target and becomes
				// source-only.
				targets.TryGetValue(Key(s), out var t);
				targets.Remove(Key(s));
				result.Add(new SchemaComparisonObject { ObjectType = s.Type, Source = s, Target = t });
			}
			// Targets left unclaimed by any source are appended as target-only objects.
			result.AddRange(targets.Values.Select(t => new SchemaComparisonObject { ObjectType = t.Type, Target = t }));
			ComparisonObjects = result;
			MappingDone = true;
		}

		public void CopyTo(SchemaComparisonObjectMapper target)
		{
			// Copies the list but shares the comparison objects themselves.
			target.ComparisonObjects = ComparisonObjects.ToList();
			target.MappingDone = MappingDone;
		}
	}

	/// <summary>
	/// Describes both schemas, maps their objects and compares each pair's normalized DDL.
	/// </summary>
	public class SchemaComparison : DatabaseComparison, ISchemaComparison
	{
		/// <summary>
		/// The object types to compare (e.g. "TABLE", "VIEW"); null compares all.
		/// </summary>
		public object ObjectTypeFilter { get; set; }

		public SchemaComparisonObjectMapper Mapper { get; } = new SchemaComparisonObjectMapper();

		/// <summary>
		/// False when there are no options or the option is not supported, so a missing option
		/// reads as off.
		/// </summary>
		protected bool GetOption(string name) => Options != null && Options.IsOptionSupported(name) && Options.GetValue<bool>(name);

		public void Compare()
		{
			var describer = new ComparisonDescriber();
			Describer = describer;
			// Both sides are described before cancellation is checked; a cancelled run returns
			// with the previous Result untouched and IsDone still false.
			var source = SourceProvider.DescribeObjects(() => describer.Canceled);
			var target = TargetProvider.DescribeObjects(() => describer.Canceled);
			if (describer.Canceled)
				return;
			// Only a sequence of strings filters; any other value, including a single string,
			// leaves both sides unfiltered.
			var types = ObjectTypeFilter as IEnumerable<string>;
			if (types != null)
			{
				source = source.Where(o => types.Contains(o.Type)).ToList();
				target = target.Where(o => types.Contains(o.Type)).ToList();
			}
			var ignoreCase = GetOption("IgnoreCase");
			// A nonzero LowerCaseTableNames on the target server also makes name mapping
			// case-insensitive; a missing property counts as 0.
			var lowerCaseNames = Convert.ToInt32(TargetProvider.ServerInformation?.GetProperty("LowerCaseTableNames") ?? 0) != 0;
			Mapper.Map(source, target, GetOption("MappingIgnoreCase") || lowerCaseNames);
			var result = new ComparisonResult();
			foreach (var o in Mapper.ComparisonObjects)
			{
				o.Status = Classify(o, SourceProvider.SchemaName, TargetProvider.SchemaName, ignoreCase);
				result.ComparisonObjects.Add(o);
			}
			// Result is replaced only after every pair is classified, so readers never see a
			// half-built result.
			Result = result;
			describer.IsDone = true;
		}

		public static ComparisonStatus Classify(SchemaComparisonObject o, string sourceSchema, string targetSchema, bool ignoreCase)
		{
			// The target is checked first, so a pair with neither side would count as source-only;
			// Map never builds such a pair.
			if (o.Target == null)
				return ComparisonStatus.OnlyInSource;
			if (o.Source == null)
				return ComparisonStatus.OnlyInTarget;
			return Normalize(o.Source.Ddl, sourceSchema, ignoreCase) == Normalize(o.Target.Ddl, targetSchema, ignoreCase)
				? ComparisonStatus.Equal : ComparisonStatus.Different;
		}

		/// <summary>
		/// Drops what does not make objects differ: AUTO_INCREMENT counters, DEFINER clauses, the
		/// schema's own qualifier and whitespace; folds case when asked to.
		/// </summary>
		public static string Normalize(string ddl, string schema, bool ignoreCase)
		{
			if (ddl == null)
				return null;
			// For "CREATE TABLE `shop`.`t` (id int) ENGINE=InnoDB AUTO_INCREMENT=42" with schema
			// "shop", this step and the ones below give "CREATE TABLE `t` (id int) ENGINE=InnoDB".
			var text = Regex.Replace(ddl, @"\s+AUTO_INCREMENT=\d+", "", RegexOptions.IgnoreCase);
			// Removes clauses such as " DEFINER=`root`@`localhost`" with backquoted, single-quoted
			// or bare user and host parts.
			text = Regex.Replace(text, @"\s*DEFINER\s*=\s*(`[^`]*`|'[^']*'|[^\s@]+)@(`[^`]*`|'[^']*'|[^\s]+)", "", RegexOptions.IgnoreCase);
			if (!string.IsNullOrEmpty(schema))
				text = text.Replace("`" + schema + "`.", "");
			text = Regex.Replace(text, @"\s+", " ").Trim();
			// Case is folded only after the other steps, so the schema qualifier above is still
			// matched in its original case.
			return ignoreCase ? text.ToLowerInvariant() : text;
		}

		public override void CopyTo(DatabaseComparison target)
		{
			base.CopyTo(target);
			if (target is SchemaComparison schemaComparison)
			{
				schemaComparison.ObjectTypeFilter = ObjectTypeFilter;
				Mapper.CopyTo(schemaComparison.Mapper);
				// The result and describer are shared by reference rather than copied.
				schemaComparison.Result = Result;
				schemaComparison.Describer = Describer;
			}
		}
	}

	public class SchemaMapping
	{
		public global::Devart.DbForge.Data.ISchemaMappingData MappingData { get; set; } = new global::Devart.DbForge.Data.SchemaMappingData();
	}

	public interface ISchemaMappingProvider
	{
		SchemaMapping SchemaMapping { get; }
	}

	/// <summary>
	/// Cell text of a binary or text LOB in the data grid.
	/// </summary>
	public class LobStream
	{
		public static string DataString => "<DATA>";

		public LobStream(int length)
		{
			Length = length;
		}

		public int Length { get; }

		/// <summary>
		/// Every LOB cell shows the same placeholder whatever its Length.
		/// </summary>
		public override string ToString() => DataString;
	}
}
