/*
 * Connects the types that assemblies export to the shell. Load gathers each assembly's exports and
 * then works in a fixed order: IoC registrations against ServiceManager.Container, option groups,
 * document factories, tool window types, and finally modules, which are created and attached.
 * Anything whose feature is unavailable is skipped. Registrations come before modules, so services
 * that a module registers through RegisterService can be resolved from the container. Attached
 * modules are kept in order and detached in reverse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Devart.Shell.Integration.Interfaces;

namespace Devart.Shell.Integration;

/// <summary>
/// Finds what each part hands to the shell and connects it: IoC registrations, modules, option
/// groups, tool windows and document factories, each only while its feature is available.
/// </summary>
public class ModuleLoader : IShellIntegration, IServicesIntegration
{
	private readonly List<IModuleBase> modules = new List<IModuleBase>();

	public ModuleLoader(ICommandsIntegration commands)
	{
		Commands = commands;
	}

	public ICommandsIntegration Commands { get; }

	public IServicesIntegration Services => this;

	public IList<IModuleBase> Modules => modules;

	public IList<Type> ToolWindows { get; } = new List<Type>();

	/// <summary>
	/// The types an assembly exports: those its IExportModule classes list, or else every type that
	/// carries a shell attribute or implements a shell interface.
	/// </summary>
	public static IEnumerable<Type> GetExports(Assembly assembly)
	{
		Type[] types;
		try
		{
			types = assembly.GetTypes();
		}
		catch (ReflectionTypeLoadException e)
		{
			// Types that failed to load come back as null and are dropped, so one bad type does
			// not hide the rest.
			types = e.Types.Where(t => t != null).ToArray();
		}
		var exportModules = types.Where(t => typeof(IExportModule).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface).ToList();
		// Any IExportModule replaces the attribute scan: only the types it lists are exported.
		if (exportModules.Count > 0)
			return exportModules.SelectMany(t => ((IExportModule)Activator.CreateInstance(t)).GetExports()).ToList();
		return types.Where(t => !t.IsAbstract && !t.IsInterface && (t.IsDefined(typeof(ModuleAttribute), false)
			|| t.IsDefined(typeof(IocRegistrationAttribute), false) || t.IsDefined(typeof(OptionGroupAttribute), false)
			|| t.IsDefined(typeof(ToolWindowAttribute), false) || t.IsDefined(typeof(DocumentFactoryAttribute), false))).ToList();
	}

	/// <summary>
	/// With a feature service, that service decides; without one, only an empty or missing feature
	/// counts as available.
	/// </summary>
	private static bool IsAvailable(string feature) => ServiceManager.Features?.IsAvailable(feature) ?? string.IsNullOrEmpty(feature);

	public void Load(IEnumerable<Assembly> assemblies)
	{
		// A type exported by more than one assembly is loaded once.
		var exports = assemblies.SelectMany(GetExports).Distinct().ToList();
		foreach (var type in exports.Where(t => typeof(IIocModuleRegistration).IsAssignableFrom(t)))
			if (IsAvailable(type.GetCustomAttribute<IocRegistrationAttribute>()?.Feature))
				((IIocModuleRegistration)Activator.CreateInstance(type, true)).Register(ServiceManager.Container);
		foreach (var type in exports.Where(t => t.IsDefined(typeof(OptionGroupAttribute), false)))
			if (IsAvailable(type.GetCustomAttribute<OptionGroupAttribute>().Feature))
				RegisterOptionGroup((IOptionGroup)Activator.CreateInstance(type, true));
		foreach (var type in exports.Where(t => t.IsDefined(typeof(DocumentFactoryAttribute), false)))
			if (IsAvailable(type.GetCustomAttribute<DocumentFactoryAttribute>().Feature))
				ServiceManager.Documents?.RegisterFactory((DocumentFactory)Activator.CreateInstance(type, true));
		// Tool windows are only recorded, with no feature check and no instance.
		foreach (var type in exports.Where(t => t.IsDefined(typeof(ToolWindowAttribute), false)))
			ToolWindows.Add(type);
		foreach (var type in exports.Where(t => typeof(IModuleBase).IsAssignableFrom(t) && !t.IsAbstract))
			if (IsAvailable(type.GetCustomAttribute<ModuleAttribute>()?.Feature))
				Attach((IModuleBase)Activator.CreateInstance(type, true));
	}

	/// <summary>
	/// A group whose name is taken replaces the earlier one only when it derives from it.
	/// </summary>
	private static void RegisterOptionGroup(IOptionGroup group)
	{
		var options = ServiceManager.Options as OptionService;
		var existing = options?.GetGroup(group.Name);
		// A group of the same type or a subclass replaces the registered one; a base type does
		// not: B deriving from A replaces A, but A does not replace B. Without an OptionService,
		// nothing is registered.
		if (existing == null || existing.GetType().IsAssignableFrom(group.GetType()))
			options?.Register(group);
	}

	public void Attach(IModuleBase module)
	{
		// The module is attached first, then gives its services and commands, and only then joins
		// the list that DetachAll walks.
		module.Attach(this);
		(module as IModuleServices)?.RegisterServices(this);
		(module as IModuleCommands)?.RegisterCommands(Commands);
		modules.Add(module);
	}

	public void DetachAll()
	{
		// The last module attached is detached first.
		foreach (var module in modules.AsEnumerable().Reverse())
			module.Detach();
		modules.Clear();
	}

	public void RegisterService<TInterface, TService>()
	{
		// The implementation comes from the container, which also builds unregistered concrete
		// types.
		ServiceManager.AddService((TInterface)ServiceManager.Container.Resolve(typeof(TService)));
	}

	public void RegisterService<TInterface>(object instance)
	{
		ServiceManager.AddService((TInterface)instance);
	}
}
