/*
 * Declares the shared contracts the data generator builds on: a connection's name and string, a
 * tree of database objects whose members are filtered by kind, and a repository that returns the
 * roots of a kind. It also declares attributes that tag classes and properties with categories, a
 * controller type, a sort order and resource-backed texts. DbObjectModel is both a node and its
 * own member list, and the text attributes look up their value by reflection each time it is asked
 * for.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Devart.DbForge
{
	/// <summary>
	/// A connection as the data generator shows it: its name and its connection string.
	/// </summary>
	public interface IDataConnection
	{
		string Name { get; }
		string ConnectionString { get; }
	}

	public enum DbObjectType
	{
		Server,
		Database,
		Table,
		View,
		Column
	}

	public interface IDbObjectModel
	{
		string Name { get; }
		DbObjectType Type { get; }
		IDbObjectMembers Members { get; }
	}

	public interface IDbObjectMembers
	{
		IEnumerable<IDbObjectModel> GetMembersOfType(DbObjectType type);
	}

	/// <summary>
	/// A named object and its members, read from the server's catalog.
	/// </summary>
	public class DbObjectModel : IDbObjectModel, IDbObjectMembers
	{
		public DbObjectModel(string name, DbObjectType type) { Name = name; Type = type; }
		public string Name { get; }
		public DbObjectType Type { get; }
		/// <summary>
		/// The only store of a node's members: Members returns this same object, so whatever is
		/// added here is what GetMembersOfType later sees.
		/// </summary>
		public List<IDbObjectModel> Children { get; } = new List<IDbObjectModel>();
		public IDbObjectMembers Members => this;
		/// <summary>
		/// Filters lazily, so the result reflects Children as it is when enumerated. A node with no
		/// members of that kind yields an empty sequence, not null.
		/// </summary>
		public IEnumerable<IDbObjectModel> GetMembersOfType(DbObjectType type) => Children.Where(c => c.Type == type);
		public override string ToString() => Name;
	}
}

namespace Devart.DbForge.Repository
{
	public interface IObjectRepository
	{
		IEnumerable<IDbObjectModel> GetRootObjects(DbObjectType type);
	}
}

namespace Devart.ComponentModel.Runtime
{
}

namespace Devart.Shell
{
	/// <summary>
	/// AllowMultiple lets one class carry several categories, each with its own name, caption,
	/// image and order.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class CategoryInfoAttribute : Attribute
	{
		public CategoryInfoAttribute(string name, Type resource, string caption, string description, int imageIndex, int order)
		{
			Name = name; Resource = resource; Caption = caption; Description = description; ImageIndex = imageIndex; Order = order;
		}
		public string Name { get; }
		public Type Resource { get; }
		public string Caption { get; }
		public string Description { get; }
		public int ImageIndex { get; }
		public int Order { get; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class OptionGroupControllerAttribute : Attribute
	{
		public OptionGroupControllerAttribute(Type type) { Type = type; }
		public Type Type { get; }
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class SortOrderAttribute : Attribute
	{
		public SortOrderAttribute(int order) { Order = order; }
		public int Order { get; }
	}

	/// <summary>
	/// A text read by key from a resource class (a static string property of that class).
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class StringResourceAttribute : Attribute
	{
		public StringResourceAttribute(Type resource, string name) { Resource = resource; ResourceName = name; }
		public Type Resource { get; }
		public string ResourceName { get; }
		/// <summary>
		/// Finds a static property, public or not, named ResourceName on Resource and returns its
		/// value. A null Resource, no such property, or a value that is null or not a string all
		/// fall back to the key itself, so a missing text shows as its key. Example:
		/// (typeof(MySqlDataGeneratorSR), "GeneratorNameYear") returns that property's localized
		/// string.
		/// </summary>
		public string GetValue() => Resource?.GetProperty(ResourceName, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)?.GetValue(null) as string ?? ResourceName;
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class FullDescriptionAttribute : StringResourceAttribute
	{
		public FullDescriptionAttribute(Type resource, string name) : base(resource, name) { }
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class NameAttribute : StringResourceAttribute
	{
		public NameAttribute(Type resource, string name) : base(resource, name) { }
	}
}

namespace Devart.Shell.Controls
{
	/// <summary>
	/// A user control laid out in 96-DPI units and scaled by the font.
	/// </summary>
	public class ScalableControl : UserControl
	{
		/// <summary>
		/// Font mode rescales the child controls when the runtime font differs from the font they
		/// were designed with.
		/// </summary>
		public ScalableControl() { AutoScaleMode = AutoScaleMode.Font; }
	}
}
