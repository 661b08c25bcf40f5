/*
 * Keeps named groups of options and persists them. An OptionGroup's options are its public
 * read-write properties. Its constructor sets each option to a default taken from a
 * ChangeDefaultValue override or a DefaultValue attribute, and values set by name are converted to
 * the property type. OptionService holds groups by name; on Register it reads the group's saved
 * Persistent options from an XML file over those defaults, and Save writes every OptionGroup back
 * as Options/Group/Option elements.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Devart.Shell;

[AttributeUsage(AttributeTargets.Class)]
public class OptionGroupAttribute : Attribute
{
	public string Name { get; set; }
	public string Feature { get; set; }
}

/// <summary>
/// Marks an option whose value is saved with the options and read back at the next start.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class PersistentAttribute : Attribute
{
}

public interface IOptionGroup
{
	string Name { get; }

	bool IsOptionSupported(string name);

	object GetValue(string name);

	T GetValue<T>(string name);

	void SetValue(string name, object value);

	void CopyTo(IOptionGroup target);
}

public class OptionsChangedEventArgs : EventArgs
{
	public OptionsChangedEventArgs(string optionGroupId)
	{
		OptionGroupId = optionGroupId;
	}

	public string OptionGroupId { get; }
}

/// <summary>
/// Options are the group's public read-write properties; a property's DefaultValue attribute gives
/// its default.
/// </summary>
[Serializable]
public class OptionGroup : IOptionGroup, ICloneable
{
	private readonly Dictionary<string, object> defaults = new Dictionary<string, object>();

	public OptionGroup()
	{
		// Runs before a derived constructor's body, so settings made there win; a derived property
		// initializer runs earlier and is overwritten wherever a DefaultValue attribute exists.
		SetDefaults();
	}

	[Browsable(false)]
	public virtual string Name => GetType().GetCustomAttribute<OptionGroupAttribute>()?.Name ?? GetType().Name;

	/// <summary>
	/// Read-only properties such as Name are not options.
	/// </summary>
	internal IEnumerable<PropertyInfo> Options => GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
		.Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0);

	public void SetDefaults()
	{
		foreach (var property in Options)
		{
			var attribute = property.GetCustomAttribute<DefaultValueAttribute>();
			// An override from ChangeDefaultValue wins over the attribute; a property with neither
			// keeps its value.
			if (defaults.TryGetValue(property.Name, out var value))
				property.SetValue(this, value);
			else if (attribute != null)
				property.SetValue(this, Convert(attribute.Value, property.PropertyType));
		}
	}

	/// <summary>
	/// Gives an option another default and sets it to that default.
	/// </summary>
	protected void ChangeDefaultValue(string name, object value)
	{
		defaults[name] = value;
		Find(name).SetValue(this, value);
	}

	public object GetDefaultValue(string name)
	{
		// Null when the option has neither; an unknown name throws ArgumentException.
		return defaults.TryGetValue(name, out var value) ? value : Convert(Find(name).GetCustomAttribute<DefaultValueAttribute>()?.Value, Find(name).PropertyType);
	}

	public bool IsOptionSupported(string name) => Options.Any(p => p.Name == name);

	public object GetValue(string name) => Find(name).GetValue(this);

	/// <summary>
	/// A plain cast: an int option read as long throws InvalidCastException.
	/// </summary>
	public T GetValue<T>(string name) => (T)GetValue(name);

	/// <summary>
	/// Converts to the property type, so "5" sets an int option to 5; an unknown name throws
	/// ArgumentException.
	/// </summary>
	public void SetValue(string name, object value) => Find(name).SetValue(this, Convert(value, Find(name).PropertyType));

	public void CopyTo(IOptionGroup target)
	{
		// Only options the target supports are copied, each through the target's own SetValue.
		foreach (var property in Options)
			if (target.IsOptionSupported(property.Name))
				target.SetValue(property.Name, property.GetValue(this));
	}

	public virtual object Clone()
	{
		// The copy is a fresh instance of the same type with defaults set by its constructor,
		// which CopyTo then overwrites.
		var clone = (IOptionGroup)Activator.CreateInstance(GetType(), true);
		CopyTo(clone);
		return clone;
	}

	private PropertyInfo Find(string name)
	{
		return Options.FirstOrDefault(p => p.Name == name) ?? throw new ArgumentException("Unknown option " + name + " in " + Name);
	}

	internal static object Convert(object value, Type type)
	{
		if (value == null || type.IsInstanceOfType(value))
			return value;
		var converter = TypeDescriptor.GetConverter(type);
		// Strings go through the type's converter with invariant culture, so "True" becomes true;
		// other values go through ChangeType to the underlying type, so 5L fits an int? option as
		// 5.
		return value is string text && converter.CanConvertFrom(typeof(string))
			? converter.ConvertFromInvariantString(text)
			: System.Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type, System.Globalization.CultureInfo.InvariantCulture);
	}
}

/// <summary>
/// Which documents the shell opens again at start.
/// </summary>
[OptionGroup(Name = "RestoreDocuments")]
public class RestoreDocumentsOptionGroup : OptionGroup
{
	[Persistent, DefaultValue(true)]
	public bool RestoreOpenDocuments { get; set; }

	[Persistent, DefaultValue(true)]
	public bool ActivateLastActiveWindow { get; set; }

	[Persistent, DefaultValue("sql")]
	public string RestorableFileTypes { get; set; }

	/// <summary>
	/// The files that were open at the last exit, saved so that they can be restored.
	/// </summary>
	[Persistent, Browsable(false), DefaultValue("")]
	public string OpenDocuments { get; set; }
}

public interface IOptionService
{
	object GetValue(string group, string name);

	void SetValue(string group, string name, object value);

	IOptionGroup GetGroup(string name);

	IEnumerable<IOptionGroup> Groups { get; }

	event EventHandler<OptionsChangedEventArgs> OptionsChanged;

	void Save();
}

/// <summary>
/// Keeps the option groups and writes their persistent options to an XML file.
/// </summary>
public class OptionService : IOptionService
{
	private readonly Dictionary<string, IOptionGroup> groups = new Dictionary<string, IOptionGroup>();
	private readonly string fileName;

	public OptionService(string fileName)
	{
		this.fileName = fileName;
	}

	public event EventHandler<OptionsChangedEventArgs> OptionsChanged;

	public IEnumerable<IOptionGroup> Groups => groups.Values;

	/// <summary>
	/// A group registered under a name that is taken replaces the earlier one, and the saved values
	/// are read into it.
	/// </summary>
	public void Register(IOptionGroup group)
	{
		// Groups are keyed by Name, so an equal name replaces the earlier group.
		groups[group.Name] = group;
		Load(group);
	}

	public IOptionGroup GetGroup(string name) => groups.TryGetValue(name, out var group) ? group : null;

	public object GetValue(string group, string name) => GetGroup(group)?.GetValue(name);

	public void SetValue(string group, string name, object value)
	{
		// The group must be registered; listeners are given the group name after the value is set.
		GetGroup(group).SetValue(name, value);
		OnOptionsChanged(group);
	}

	public void OnOptionsChanged(string group) => OptionsChanged?.Invoke(this, new OptionsChangedEventArgs(group));

	private void Load(IOptionGroup group)
	{
		// Without a file, or for groups that are not OptionGroup, the defaults stay.
		if (!File.Exists(fileName) || !(group is OptionGroup optionGroup))
			return;
		var element = XDocument.Load(fileName).Root.Elements("Group").FirstOrDefault(e => (string)e.Attribute("Name") == group.Name);
		if (element == null)
			return;
		foreach (var option in element.Elements("Option"))
		{
			// Only Persistent options are read back; names in the file that match no option are
			// ignored.
			var property = optionGroup.Options.FirstOrDefault(p => p.Name == (string)option.Attribute("Name") && p.IsDefined(typeof(PersistentAttribute)));
			if (property != null)
				property.SetValue(group, OptionGroup.Convert(option.Value, property.PropertyType));
		}
	}

	public void Save()
	{
		var root = new XElement("Options");
		// Groups that are not OptionGroup are not saved; values are written as invariant text,
		// which the ConvertFromInvariantString in Convert reads back as written.
		foreach (var group in groups.Values.OfType<OptionGroup>())
			root.Add(new XElement("Group", new XAttribute("Name", group.Name),
				group.Options.Where(p => p.IsDefined(typeof(PersistentAttribute))).Select(p =>
					new XElement("Option", new XAttribute("Name", p.Name), TypeDescriptor.GetConverter(p.PropertyType).ConvertToInvariantString(p.GetValue(group)))))); 
		// GetFullPath lets a bare file name resolve against the current directory, so its folder
		// can be created.
		Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
		// The file is rewritten whole, so saved groups that are not registered now are dropped
		// from it.
		new XDocument(root).Save(fileName);
	}
}
