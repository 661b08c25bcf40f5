/*
 * Holds the small shared types that comparisons build on: what was read from a server, the
 * contract of a metadata provider, schema mappings, help page keys and MySQL version helpers.
 * ServerInformation keeps named properties in a dictionary and gets its numeric version from
 * MySqlCommonUtils, which takes the leading dotted number out of a version string and packs it
 * into one integer. SchemaMappingData copies and compares its map by target schema names in order.
 * ComparisonSpecifics turns the display names of a comparison's two sides into a file name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Devart.Shell;

namespace Devart.DbForge
{
	public interface IServerInformation
	{
		int ServerVersionNumber { get; }

		object GetProperty(string name);
	}

	/// <summary>
	/// What was read from a server (or stated for a scripts folder): the version and named properties.
	/// </summary>
	public class ServerInformation : IServerInformation, IPropertyProvider
	{
		/// <summary>
		/// A name that was never set reads back as null from GetProperty; SetProperty overwrites
		/// any value already stored under the same name.
		/// </summary>
		private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		public string ServerVersion { get; set; }

		/// <summary>
		/// Computed again on every read from ServerVersion; "8.0.35" gives 80035, and a null or
		/// unparsable version gives 0.
		/// </summary>
		public int ServerVersionNumber => Common.MySql.MySqlCommonUtils.GetServerVersionNumber(ServerVersion);

		public object GetProperty(string name) => properties.TryGetValue(name, out var value) ? value : null;

		public void SetProperty(string name, object value) => properties[name] = value;
	}

	public interface IMetadataProvider
	{
		string SchemaName { get; set; }

		IServerInformation ServerInformation { get; }

		Controls.StorageTypes Type { get; }

		/// <summary>
		/// Shown in documents and file names, e.g. "connection.schema".
		/// </summary>
		string DisplayName { get; }

		/// <summary>
		/// Reaches the side and loads its server information; false when it cannot.
		/// </summary>
		bool Validate();

		/// <summary>
		/// The objects of SchemaName with their DDL.
		/// </summary>
		IList<Compare.SchemaObjectDefinition> DescribeObjects(Func<bool> canceled);
	}

	public enum SynchronizeType
	{
		None,
		OpenInEditor,
		SaveToFile,
		Execute
	}

	public class SchemaMappingObject
	{
		public string TargetSchema { get; set; }
	}

	public interface IDbProject
	{
		string FolderPath { get; }
	}

	public enum ComparisonState
	{
		None,
		Source,
		Target
	}
}

namespace Devart.DbForge.Data
{
	public interface ISchemaMappingData
	{
		IDictionary<string, IList<SchemaMappingObject>> SchemasMap { get; }
	}

	/// <summary>
	/// Which target schemas each source schema is compared with.
	/// </summary>
	public class SchemaMappingData : ISchemaMappingData, ICloneable
	{
		public IDictionary<string, IList<SchemaMappingObject>> SchemasMap { get; } = new Dictionary<string, IList<SchemaMappingObject>>();

		public object Clone()
		{
			var clone = new SchemaMappingData();
			foreach (var pair in SchemasMap)
				clone.SchemasMap[pair.Key] = pair.Value.Select(o => new SchemaMappingObject { TargetSchema = o.TargetSchema }).ToList();
			return clone;
		}

		public override bool Equals(object obj)
		{
			// Two maps are equal when they have the same number of source schemas and, for each
			// source, the same target schema names in the same order; the order of the keys does
			// not matter.
			return obj is ISchemaMappingData other && other.SchemasMap.Count == SchemasMap.Count && SchemasMap.All(p =>
				other.SchemasMap.TryGetValue(p.Key, out var targets) && targets.Select(t => t.TargetSchema).SequenceEqual(p.Value.Select(t => t.TargetSchema)));
		}

		/// <summary>
		/// Equal maps always have the same number of keys, so they also get equal hashes.
		/// </summary>
		public override int GetHashCode() => SchemasMap.Count;
	}
}

namespace Devart.DbForge.Utils
{
	public static class DbHelpKeywords
	{
		public const string SchemaComparisonSourceTargetPage = "schema_comparison_source_target";
		public const string SchemaComparisonOptionsPage = "schema_comparison_options";
		public const string DataComparisonConnectionsPage = "data_comparison_connections";
		public const string DataComparisonOptionsPage = "data_comparison_options";
		public const string DataComparisonMappingPage = "data_comparison_mapping";
		public const string SchemaComparisonMappingPage = "schema_comparison_mapping";
	}
}

namespace Devart.DbForge.VersionControl
{
	public interface IRepositoryInfo
	{
		string WorkingCopy { get; }
	}
}

namespace Devart.DbForge.Common.MySql.Constants
{
	public enum MySqlServerType
	{
		MySql,
		MariaDb
	}
}

namespace Devart.DbForge.Common.MySql
{
	using Devart.DbForge.Common.MySql.Constants;

	public class MySqlServerVersion
	{
		public MySqlServerVersion(Version value, MySqlServerType serverType)
		{
			Value = value;
			ServerType = serverType;
		}

		public Version Value { get; }

		public MySqlServerType ServerType { get; }
	}

	public static class MySqlCommonUtils
	{
		/// <summary>
		/// The leading "x.y.z" of a server's version string, e.g. "10.11.6" of "10.11.6-MariaDB-0+deb12u1".
		/// </summary>
		public static string GetServerVersionString(string version)
		{
			// Needs digits followed by one to three ".n" parts, after optional leading whitespace;
			// a bare "8" or "abc" does not match and is returned unchanged.
			var match = Regex.Match(version ?? "", @"^\s*(\d+(\.\d+){1,3})");
			return match.Success ? match.Groups[1].Value : version;
		}

		/// <summary>
		/// major·10000 + minor·100 + patch; 0 when the string holds no version.
		/// </summary>
		public static int GetServerVersionNumber(string version)
		{
			var parts = (GetServerVersionString(version) ?? "").Split('.').Select(p => int.TryParse(p, out var n) ? n : 0).Concat(new[] { 0, 0, 0 }).Take(3).ToArray();
			return parts[0] * 10000 + parts[1] * 100 + parts[2];
		}

		public static MySqlServerType GetServerType(string version)
		{
			// "MariaDB" anywhere in the string, in any case, means MariaDB; every other string,
			// null included, counts as MySQL.
			return (version ?? "").IndexOf("MariaDB", StringComparison.OrdinalIgnoreCase) >= 0 ? MySqlServerType.MariaDb : MySqlServerType.MySql;
		}
	}
}

namespace Devart.DbForge.DbObjects.CommandLine
{
}

namespace Devart.Shell.Common.Document
{
}

namespace Devart.DbForge.Compare.Specifics
{
	public interface IComparisonSpecifics
	{
		string GenerateComparisonFileName(SchemaComparison comparison);
	}

	/// <summary>
	/// Names a comparison after its sides: "source vs target".
	/// </summary>
	public class ComparisonSpecifics : IComparisonSpecifics
	{
		public string GenerateComparisonFileName(SchemaComparison comparison)
		{
			// A missing provider falls back to the word "source" or "target", so a name such as
			// "conn.db vs target" is possible.
			var name = (comparison.SourceProvider?.DisplayName ?? "source") + " vs " + (comparison.TargetProvider?.DisplayName ?? "target");
			// Every character that Path.GetInvalidFileNameChars lists becomes '_', so "a/b vs c"
			// turns into "a_b vs c".
			return string.Concat(name.Select(c => System.IO.Path.GetInvalidFileNameChars().Contains(c) ? '_' : c));
		}
	}
}
