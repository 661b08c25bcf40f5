/*
 * Lets a module add its commands through the supplied command registry.
 */
namespace Devart.Shell.Integration.Interfaces;

public interface IModuleCommands
{
	void RegisterCommands(ICommandsIntegration commands);
}
