/*
 * Resolves services by type. Registrations map a service type to an implementation, which is
 * either built fresh each time or built once and shared. A lookup that misses here goes to the
 * parent container, and an unregistered concrete type is built directly. Build picks the
 * constructor with the most parameters that can all be filled, from the caller's arguments by
 * type, the container itself, registered services or Lazy wrappers of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Devart.Shell;

public interface IIocContainer
{
	T Resolve<T>();

	/// <summary>
	/// The arguments are handed to the constructor by type, before registered services.
	/// </summary>
	T Resolve<T>(params object[] ctorArgs);

	object Resolve(Type type, params object[] ctorArgs);

	bool IsRegistered(Type service);
}

public interface IIocContainerBuilder
{
	/// <summary>
	/// Every resolve builds a new implementation.
	/// </summary>
	void Register<TImpl, TService>() where TImpl : TService;

	/// <summary>
	/// One implementation is built on the first resolve and shared afterwards.
	/// </summary>
	void RegisterSingletone<TImpl, TService>() where TImpl : TService;

	void RegisterInstance<TService>(TService instance);
}

public interface IIocModuleRegistration
{
	void Register(IIocContainerBuilder builder);
}

[AttributeUsage(AttributeTargets.Class)]
public class IocRegistrationAttribute : Attribute
{
	public string Feature { get; set; }
}

/// <summary>
/// A container that builds registered services and unregistered concrete types, handing itself to
/// the constructors that ask for it; a child container asks its parent for what it lacks.
/// </summary>
public class IocContainer : IIocContainer, IIocContainerBuilder
{
	/// <summary>
	/// Instance is set up front by RegisterInstance, or on the first resolve of a singleton.
	/// </summary>
	private class Registration
	{
		public Type Implementation;
		public bool Singleton;
		public object Instance;
	}

	private readonly IocContainer parent;
	private readonly Dictionary<Type, Registration> registrations = new Dictionary<Type, Registration>();

	public IocContainer(IocContainer parent = null)
	{
		this.parent = parent;
	}

	public void Register<TImpl, TService>() where TImpl : TService
	{
		// Registering a service again replaces the earlier registration.
		registrations[typeof(TService)] = new Registration { Implementation = typeof(TImpl) };
	}

	public void RegisterSingletone<TImpl, TService>() where TImpl : TService
	{
		registrations[typeof(TService)] = new Registration { Implementation = typeof(TImpl), Singleton = true };
	}

	public void RegisterInstance<TService>(TService instance)
	{
		registrations[typeof(TService)] = new Registration { Implementation = instance.GetType(), Singleton = true, Instance = instance };
	}

	public bool IsRegistered(Type service)
	{
		return registrations.ContainsKey(service) || (parent != null && parent.IsRegistered(service));
	}

	public T Resolve<T>() => (T)Resolve(typeof(T));

	public T Resolve<T>(params object[] ctorArgs) => (T)Resolve(typeof(T), ctorArgs);

	public object Resolve(Type type, params object[] ctorArgs)
	{
		// Each container hands out itself, so a child is not replaced by its parent.
		if (type == typeof(IIocContainer))
			return this;
		var registration = Find(type);
		if (registration != null)
		{
			if (!registration.Singleton)
				return Build(registration.Implementation, ctorArgs);
			// The lock makes concurrent first resolves build a single instance, and ctorArgs count
			// only for that first build. A singleton found in the parent but first resolved
			// through a child is built with the child's services and then shared with the parent.
			lock (registration)
				return registration.Instance ?? (registration.Instance = Build(registration.Implementation, ctorArgs));
		}
		if (type.IsAbstract || type.IsInterface)
			throw new InvalidOperationException("No service is registered for " + type.FullName);
		return Build(type, ctorArgs);
	}

	private Registration Find(Type type)
	{
		return registrations.TryGetValue(type, out var registration) ? registration : parent?.Find(type);
	}

	private bool CanSupply(Type type, object[] args)
	{
		// Unregistered concrete types do not count here, so a constructor needing one is passed
		// over unless that parameter is optional.
		return args.Any(a => a != null && type.IsInstanceOfType(a)) || type == typeof(IIocContainer) || IsRegistered(type)
			|| (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Lazy<>) && IsRegistered(type.GetGenericArguments()[0]));
	}

	private object Build(Type type, object[] args)
	{
		args = args ?? new object[0];
		// Searches public and non-public constructors: with constructors () and (IFoo), and IFoo
		// registered, (IFoo) is chosen.
		var ctor = type.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
			.Where(c => c.GetParameters().All(p => CanSupply(p.ParameterType, args) || p.IsOptional))
			.OrderByDescending(c => c.GetParameters().Length)
			.FirstOrDefault();
		if (ctor == null)
			throw new InvalidOperationException("No constructor of " + type.FullName + " can be satisfied");
		// Each given argument fills at most one parameter, in parameter order: two string
		// parameters with arguments "a" and "b" get "a" and "b".
		var unused = new List<object>(args);
		var values = ctor.GetParameters().Select(p =>
		{
			var arg = unused.FirstOrDefault(a => a != null && p.ParameterType.IsInstanceOfType(a));
			if (arg != null)
			{
				unused.Remove(arg);
				return arg;
			}
			// Services are resolved without the caller's arguments.
			if (p.ParameterType == typeof(IIocContainer) || IsRegistered(p.ParameterType))
				return Resolve(p.ParameterType);
			if (p.ParameterType.IsGenericType && p.ParameterType.GetGenericTypeDefinition() == typeof(Lazy<>))
				return CreateLazy(p.ParameterType.GetGenericArguments()[0]);
			// Used for optional parameters that nothing else fills.
			return p.DefaultValue;
		}).ToArray();
		return ctor.Invoke(values);
	}

	private object CreateLazy(Type valueType)
	{
		// The element type is known only at run time, so LazyOf is closed over it by reflection;
		// the Lazy resolves only when its Value is first read.
		var method = typeof(IocContainer).GetMethod(nameof(LazyOf), BindingFlags.NonPublic | BindingFlags.Instance).MakeGenericMethod(valueType);
		return method.Invoke(this, null);
	}

	private Lazy<T> LazyOf<T>() => new Lazy<T>(() => Resolve<T>());
}
