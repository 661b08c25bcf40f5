using System;
using System.Collections.Generic;

namespace Devart.Shell.Integration.Interfaces;

/// <summary>
///   <para>IDE module interface, that can provide a set of Shell interfaces.</para>
/// </summary>
/// <remarks>
///   <para>Entries that use this interface in DevartShellExtensions assembly will be treated as <see cref="T:Devart.Shell.Integration.Interfaces.IModuleBase" /> instances. The main advantage of using this interface is that the resulting package can have no common base with other DevartShellExtensions packages.</para>
/// </remarks>
public interface IExportModule
{
	/// <summary>
	///   <para>Returns an <see cref="T:System.Collections.Generic.IEnumerable`1" /> instance containing the <see cref="T:System.Type" /> instances of interfaces provided by integrating package.</para>
	/// </summary>
	/// <returns>
	///   <para>Collection of <see cref="T:System.Type" /> instances.</para>
	/// </returns>
	IEnumerable<Type> GetExports();
}
