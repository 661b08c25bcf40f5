/*
 * Acts as a command filter while Enabled: it disables every command it updates and reports success
 * on invoke without doing anything. While disabled it returns Unknown for both.
 */
using Devart.Shell;
using Devart.Shell.Core.Interfaces.Services.Command;

namespace Devart.DbForge.Core.Trial
{
	public class BlockCommandsFilter : IBlockCommandsFilter, ICommandTarget
	{
		#region ctor

		public BlockCommandsFilter()
		{
		}

		#endregion

		public bool Enabled { get; set; }

		#region ICommandTarget Members

		public CommandStatus InvokeCommand(ICommand command, object instance)
		{
			if (!Enabled)
				return CommandStatus.Unknown;
			return CommandStatus.ExecuteSucceeded;
		}

		public CommandStatus UpdateCommand(ICommand command, object instance)
		{
			if (!Enabled)
				return CommandStatus.Unknown;
			command.Enabled = false;
			return CommandStatus.ExecuteSucceeded;
		}

		#endregion
	}
}
