/*
 * Maps an interface either to a service type or to an existing instance.
 */
namespace Devart.Shell.Integration.Interfaces;

public interface IServicesIntegration
{
	void RegisterService<TInterface, TService>();

	void RegisterService<TInterface>(object instance);
}
