using Devart.Shell;
using Devart.Shell.Core.Interfaces.Services.Command;

namespace Devart.DbForge.Core.Trial
{
	/// <summary>
	/// While enabled, the filter disables every command.
	/// </summary>
	public interface IBlockCommandsFilter : ICommandTarget
	{
		bool Enabled { get; set; }
	}

	public interface IActivationCommands
	{
		void Activate(IProductInfo productInfo);

		void Deactivate(IProductInfo productInfo);
	}

	public class LicenseInfoEventArgs
	{
		public LicenseInfoEventArgs(bool isLicensed)
		{
			IsLicensed = isLicensed;
		}

		public bool IsLicensed { get; }
	}

	/// <summary>
	/// Published whenever the licence state is known anew: after validation at start and after
	/// activation or deactivation.
	/// </summary>
	public class LicenseInfoEvent : ShellEvent<LicenseInfoEventArgs>
	{
	}
}
