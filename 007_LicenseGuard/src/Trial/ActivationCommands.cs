using System.Windows.Forms;
using Devart.Shell;

namespace Devart.DbForge.Trial
{
	/// <summary>
	/// Activates the product: shows the machine's hardware id and where to activate.
	/// </summary>
	public class ActivateCommand
	{
		public void Execute(IProductInfo productInfo)
		{
			var hardwareId = (productInfo as ILicenseInfo)?.HardwareId;
			ServiceManager.Messages.ShowMessage(ServiceManager.Shell?.MainWindow,
				productInfo.GetString("ProductName") + "\n" + hardwareId + "\n" + productInfo.GetString("ActivationLink"));
		}
	}

	/// <summary>
	/// Deactivates the product on this machine.
	/// </summary>
	public class DeactivateCommand
	{
		public void Execute(IProductInfo productInfo)
		{
			(productInfo as ILicenseInfo)?.ValidateLicense(false);
		}
	}
}
