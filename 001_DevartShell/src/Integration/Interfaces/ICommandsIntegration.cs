/*
 * A contract for registering commands by name and group, with checks for whether a command or
 * group already exists.
 */
namespace Devart.Shell.Integration.Interfaces;

public interface ICommandsIntegration
{
	void Add(string name, string group, string category, string text, string toolTip, int imageId, CommandBehaviour behavior);

	bool Contains(string commandName, string commandGroup);

	void AddGroup(string name);

	bool ContainsGroup(string name);
}
