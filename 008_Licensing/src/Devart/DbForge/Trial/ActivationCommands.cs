using System;
using System.Text;
using Devart.DbForge.Core;
using Devart.DbForge.Core.Trial;
using Devart.Shell;
using Licensing;

namespace Devart.DbForge.Trial
{
	/// <summary>
	/// Help → Activate Product: the dialog with the hardware id and a key field; the key goes to
	/// the activation web service through the provider's client.
	/// </summary>
	public class ActivateCommand
	{
		public void Execute(IProductInfo productInfo)
		{
			using (var form = new ActivationForm(this, productInfo))
				form.ShowDialog(ServiceManager.Shell?.MainWindow);
		}

		/// <summary>
		/// Sends the key and returns what the dialog shows; only a started licence session
		/// revalidates the licence and publishes the new state.
		/// </summary>
		public string Activate(IProductInfo productInfo, string key)
		{
			if (string.IsNullOrWhiteSpace(key))
				return LicensingSR.EmptyKey;
			var status = LicenseStatus.ValidationStatus.Invalid;
			try
			{
				var settings = new ActivationLicenseProvider.LicenseData2();
				// Silent: the provider's failure handlers (notice, process end) stay off; the
				// dialog reports the status. The reply cipher is the provider's own (none ships).
				if (!ActivationLicenseProvider.TryStartLicenseSession(ActivationLicenseProvider.CipherKey, ActivationLicenseProvider.CipherIV,
					Encoding.Unicode.GetBytes(key.Trim()), settings, settings, ref status, true))
					return status == LicenseStatus.ValidationStatus.Rejected ? LicensingSR.ActivationRefused
						: string.Format(LicensingSR.ActivationFailed, LicensingSR.NoValidAnswer);
			}
			catch (Exception e)
			{
				return string.Format(LicensingSR.ActivationFailed, e.Message);
			}
			return Revalidate(productInfo) ? LicensingSR.Activated : string.Format(LicensingSR.ActivationFailed, LicensingSR.NotLicensed);
		}

		internal static bool Revalidate(IProductInfo productInfo)
		{
			var license = productInfo as ILicenseInfo;
			license?.ValidateLicense(false);
			var licensed = license?.Licensed == true;
			ServiceManager.Events?.GetEvent<LicenseInfoEvent>().Publish(new LicenseInfoEventArgs(licensed));
			return licensed;
		}
	}

	/// <summary>
	/// Help → Deactivate Product (offered while the licence has an owner): releases the seat of
	/// every licence session, closes them, then revalidates.
	/// </summary>
	public class DeactivateCommand
	{
		public void Execute(IProductInfo productInfo)
		{
			var heartbeat = ActivationLicenseProvider.LicenseHeartbeat.Instance;
			heartbeat?.SendHeartbeat();
			heartbeat?.StopTimer();
			ActivationLicenseProvider.RemoteLicense.SendHeartbeatToAll(true);
			ActivationLicenseProvider.RemoteLicense.CloseAll();
			ActivateCommand.Revalidate(productInfo);
			ServiceManager.Messages?.ShowMessage(ServiceManager.Shell?.MainWindow, LicensingSR.Deactivated);
		}
	}
}
