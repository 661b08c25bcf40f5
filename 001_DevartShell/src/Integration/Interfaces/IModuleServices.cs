/*
 * Lets a module register its services through the supplied services registry.
 */
namespace Devart.Shell.Integration.Interfaces;

public interface IModuleServices
{
	void RegisterServices(IServicesIntegration services);
}
