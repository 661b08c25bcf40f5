using Devart.Shell;
using Devart.Shell.Integration.Interfaces;

namespace Devart.DbForge.MySql
{
	/// <summary>
	/// The MySQL provider: it fills the provider's container with the MySQL services.
	/// </summary>
	public class MySqlProviderModule : IModuleBase
	{
		protected IShellIntegration Shell { get; private set; }

		protected IocContainer Container { get; private set; }

		public virtual void Attach(IShellIntegration shellIntegration)
		{
			Shell = shellIntegration;
			Container = ServiceManager.GetContainer(Constants.MySqlProviderId);
			Container.RegisterInstance<MySqlProviderModule>(this);
		}

		public virtual void Detach()
		{
			Shell = null;
		}
	}
}
