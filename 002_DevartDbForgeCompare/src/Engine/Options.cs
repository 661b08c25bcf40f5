/*
 * Defines the option groups of a schema comparison, plus a container that presents a comparison
 * group and a synchronization group as one IOptionGroup. The container sends each option name to
 * the comparison group when that group supports it and to the synchronization group otherwise. It
 * compares two containers by the property values of both groups. SchemaComparisonOptions resolves
 * both groups from the IoC container and fills each one from the stored options group of the same
 * name. A small helper holds the report options for one comparison type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Devart.Shell;

namespace Devart.DbForge.Compare
{
	/// <summary>
	/// Comparison options; a provider names its own group (e.g. "MySqlSchemaComparison").
	/// </summary>
	public class SchemaComparisonOptionGroup : OptionGroup
	{
		[Persistent, DefaultValue(false), Description("Compare names and DDL without regard to letter case.")]
		public bool IgnoreCase { get; set; }

		[Persistent, DefaultValue(true), Description("Map the objects of source and target by name without regard to letter case.")]
		public bool MappingIgnoreCase { get; set; }
	}

	public class SchemaSynchronizationOptionGroup : OptionGroup
	{
		[Persistent, DefaultValue(SynchronizeType.OpenInEditor), Description("Open the script, save it to a file or execute it.")]
		public SynchronizeType SynchronizeType { get; set; }

		[Persistent, DefaultValue(""), Description("The file the script is saved to.")]
		public string SynchronizationFileName { get; set; }

		[Persistent, DefaultValue(true), Description("Drop the objects that exist only in the target.")]
		public bool DropObjectsOnlyInTarget { get; set; }

		[Persistent, DefaultValue(true), Description("Wrap the script in SET FOREIGN_KEY_CHECKS=0/1.")]
		public bool DisableForeignKeyChecks { get; set; }
	}

	/// <summary>
	/// The comparison and the synchronization options of one comparison, read as one group: a name
	/// is looked up in the comparison options first.
	/// </summary>
	public class ComparisonOptionsContainer : IOptionGroup, ICloneable
	{
		public ComparisonOptionsContainer(IOptionGroup comparisonOptions, IOptionGroup synchronizationOptions)
		{
			ComparisonOptions = comparisonOptions;
			SynchronizationOptions = synchronizationOptions;
		}

		public IOptionGroup ComparisonOptions { get; }
		public IOptionGroup SynchronizationOptions { get; }
		public string Name => ComparisonOptions.Name;

		/// <summary>
		/// A name that both groups support resolves to the comparison group; a name that neither
		/// supports goes to the synchronization group, whose own GetValue and SetValue then decide
		/// the outcome.
		/// </summary>
		private IOptionGroup Owner(string name) => ComparisonOptions.IsOptionSupported(name) ? ComparisonOptions : SynchronizationOptions;

		public bool IsOptionSupported(string name) => ComparisonOptions.IsOptionSupported(name) || SynchronizationOptions.IsOptionSupported(name);
		public object GetValue(string name) => Owner(name).GetValue(name);
		/// <summary>
		/// For value types the cast is an unboxing, so T must match the stored type exactly; for
		/// example, GetValue&lt;int&gt; on a bool option throws InvalidCastException.
		/// </summary>
		public T GetValue<T>(string name) => (T)GetValue(name);
		public void SetValue(string name, object value) => Owner(name).SetValue(name, value);

		/// <summary>
		/// Copies group to group when the target is also a container; otherwise both groups are
		/// copied into the single target, the synchronization group second.
		/// </summary>
		public void CopyTo(IOptionGroup target)
		{
			if (target is ComparisonOptionsContainer container)
			{
				ComparisonOptions.CopyTo(container.ComparisonOptions);
				SynchronizationOptions.CopyTo(container.SynchronizationOptions);
				return;
			}
			ComparisonOptions.CopyTo(target);
			SynchronizationOptions.CopyTo(target);
		}

		/// <summary>
		/// Both groups must implement ICloneable, or the cast throws InvalidCastException.
		/// </summary>
		public object Clone() => new ComparisonOptionsContainer((IOptionGroup)((ICloneable)ComparisonOptions).Clone(), (IOptionGroup)((ICloneable)SynchronizationOptions).Clone());

		/// <summary>
		/// Every option of both groups with its value.
		/// </summary>
		public IEnumerable<KeyValuePair<string, object>> Values => new[] { ComparisonOptions, SynchronizationOptions }.SelectMany(OptionValues);

		/// <summary>
		/// Reflection picks up every public readable and writable property without indexers,
		/// inherited ones included, and not only the options declared above.
		/// </summary>
		public static IEnumerable<KeyValuePair<string, object>> OptionValues(IOptionGroup group) => group.GetType().GetProperties()
			.Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
			.Select(p => new KeyValuePair<string, object>(p.Name, p.GetValue(group)));

		/// <summary>
		/// Two containers are equal when they yield the same name and value pairs in the same
		/// order.
		/// </summary>
		public override bool Equals(object obj) => obj is ComparisonOptionsContainer other && Values.SequenceEqual(other.Values);

		/// <summary>
		/// Hashes by Name alone, so containers with different values but the same group name share
		/// a hash code.
		/// </summary>
		public override int GetHashCode() => Name.GetHashCode();
	}

	/// <summary>
	/// The options of a new schema comparison: the provider's groups, starting from the values in
	/// Tools → Options.
	/// </summary>
	public class SchemaComparisonOptions : ComparisonOptionsContainer
	{
		public SchemaComparisonOptions(IIocContainer container)
			: base(FromOptions(container.Resolve<SchemaComparisonOptionGroup>()), FromOptions(container.Resolve<SchemaSynchronizationOptionGroup>()))
		{
		}

		/// <summary>
		/// Copies the stored values of the same-named group into this group when an options service
		/// and such a group exist; otherwise the group keeps its current values.
		/// </summary>
		public static IOptionGroup FromOptions(IOptionGroup group)
		{
			ServiceManager.Options?.GetGroup(group.Name)?.CopyTo(group);
			return group;
		}
	}

	public enum ReportFormat
	{
		Html,
		Xml,
		Excel
	}

	public class ComparisonReportOptionGroup : OptionGroup
	{
		[DefaultValue(ReportFormat.Html)]
		public ReportFormat ReportFormat { get; set; }

		[DefaultValue("DifferentOnly")]
		public string IncludeObjects { get; set; }
	}

	/// <summary>
	/// The report options of a comparison's command line.
	/// </summary>
	public class ComparisonReportFormatHelper
	{
		public ComparisonType ComparisonType { get; private set; }

		public IOptionGroup OptionGroup { get; private set; }

		/// <summary>
		/// Must run before OptionGroup is read, and each call replaces it with a fresh group.
		/// </summary>
		public void Initialize(ComparisonType comparisonType)
		{
			ComparisonType = comparisonType;
			OptionGroup = new ComparisonReportOptionGroup();
		}
	}
}
