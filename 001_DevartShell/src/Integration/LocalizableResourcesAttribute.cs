/*
 * An assembly can apply this attribute several times to name resource types; Localize sets the
 * static Culture property of each named type.
 */
using System;
using System.Globalization;
using System.Reflection;
using Devart.Shell.Integration.Interfaces;

namespace Devart.Shell.Integration;

[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
public class LocalizableResourcesAttribute : Attribute, ILocalizable
{
	private readonly Lazy<PropertyInfo> cultureInfoProperty;

	public LocalizableResourcesAttribute(Type localizableType)
	{
		// The reflection lookup waits until the first Localize call, and its result is then
		// cached.
		this.cultureInfoProperty = new Lazy<PropertyInfo>(() => localizableType.GetProperty("Culture"));
	}

	public void Localize(CultureInfo lang)
	{
		// The target is null, so Culture must be a static property.
		this.cultureInfoProperty.Value.SetValue(null, lang);
	}
}
