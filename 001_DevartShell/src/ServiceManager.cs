using System;
using System.Collections.Generic;
using Devart.Shell.Core.Interfaces.Services.Command;

namespace Devart.Shell;

/// <summary>
/// Where every part finds the shell's services; the start adds them one by one.
/// </summary>
public static class ServiceManager
{
	private static readonly Dictionary<Type, object> services = new Dictionary<Type, object>();
	private static readonly Dictionary<Type, List<Action<object>>> pending = new Dictionary<Type, List<Action<object>>>();
	private static readonly Dictionary<Guid, IocContainer> containers = new Dictionary<Guid, IocContainer>();

	public static IocContainer Container { get; private set; } = new IocContainer();

	/// <summary>
	/// Adds a service; the actions that waited for its type run now.
	/// </summary>
	public static void AddService<T>(T service)
	{
		services[typeof(T)] = service;
		Container.RegisterInstance(service);
		if (pending.TryGetValue(typeof(T), out var actions))
		{
			pending.Remove(typeof(T));
			foreach (var action in actions)
				action(service);
		}
	}

	public static T GetService<T>() where T : class
	{
		return services.TryGetValue(typeof(T), out var service) ? (T)service : null;
	}

	/// <summary>
	/// Runs the action now when the service exists, otherwise as soon as it is added.
	/// </summary>
	public static void DoWhenServiceCreated<T>(Action<T> action) where T : class
	{
		var service = GetService<T>();
		if (service != null)
		{
			action(service);
			return;
		}
		if (!pending.TryGetValue(typeof(T), out var actions))
			pending[typeof(T)] = actions = new List<Action<object>>();
		actions.Add(s => action((T)s));
	}

	/// <summary>
	/// The container of one provider or document type; it asks the root container for what it lacks.
	/// </summary>
	public static IocContainer GetContainer(Guid id)
	{
		lock (containers)
		{
			if (!containers.TryGetValue(id, out var container))
				containers[id] = container = new IocContainer(Container);
			return container;
		}
	}

	/// <summary>
	/// Drops every service and container, so that a new start begins empty.
	/// </summary>
	public static void Reset()
	{
		services.Clear();
		pending.Clear();
		containers.Clear();
		Container = new IocContainer();
	}

	public static IAnalyticsService Analytics => GetService<IAnalyticsService>();
	public static ICommandBarService CommandBars => GetService<ICommandBarService>();
	public static ICommandService Commands => GetService<ICommandService>();
	public static IDocumentService Documents => GetService<IDocumentService>();
	public static IEventAggregator Events => GetService<IEventAggregator>();
	public static IFeatureService Features => GetService<IFeatureService>();
	public static IMessageService Messages => GetService<IMessageService>();
	public static IOptionService Options => GetService<IOptionService>();
	public static IShell Shell => GetService<IShell>();
	public static IVisualStyle VisualStyle => GetService<IVisualStyle>();
	public static IWindowService Windows => GetService<IWindowService>();
}
