using System;
using System.ComponentModel;
using System.Windows.Forms;
using Devart.Shell;
using Licensing;

namespace Licensing
{
	/// <summary>
	/// The program's licensed type: LicenseManager asks ActivationLicenseProvider for its licence.
	/// </summary>
	[LicenseProvider(typeof(ActivationLicenseProvider))]
	internal sealed class LicensedProgram
	{
	}
}

namespace Devart.DbForge.Trial
{
	/// <summary>
	/// The holder of a licence, known by the key of the licence the provider returned.
	/// </summary>
	public class LicenseOwner : ILicenseOwner
	{
		public LicenseOwner(string licenseKey)
		{
			LicenseKey = licenseKey;
		}

		public string LicenseKey { get; }
	}

	/// <summary>
	/// The program's licence state. Every failure of the provider, hidden lookups included, counts
	/// as not licensed: no owner, no evaluation, the Express edition.
	/// </summary>
	public class ProgramLicenseInfo : ILicenseInfo
	{
		private readonly IProductInfo productInfo;

		public ProgramLicenseInfo(IProductInfo productInfo)
		{
			this.productInfo = productInfo;
		}

		/// <summary>
		/// The machine's key, or "" where it cannot be formed (its format is a hidden lookup).
		/// </summary>
		public string HardwareId
		{
			get
			{
				try
				{
					return ActivationLicenseProvider.GetLicenseKey(true, true, true, true, true, true) ?? "";
				}
				catch (Exception)
				{
					return "";
				}
			}
		}

		/// <summary>
		/// Days of use that the provider's trial counter reports; it runs only for a verified
		/// record. The trial's length stays in the counter's settings, so no evaluation is set.
		/// </summary>
		public int EvaluationCurrent => LicenseRuntime.Heartbeat.GetInstance().UsageDays;
		public int EvaluationDaysLeft { get; private set; }
		public int EvaluationDays { get; private set; }
		public bool EvaluationEnabled { get; private set; }
		public bool EvaluationExpired { get; private set; }
		public ILicenseOwner Owner { get; private set; }
		public bool Licensed => Owner != null;
		public string EvaluationText => Licensed ? LicensingSR.Licensed : LicensingSR.NotLicensed;

		public string Edition
		{
			get
			{
				if (!Licensed)
					return "Exp";
				var build = productInfo.BuildType;
				return (build & BuildType.Enterprise) != 0 ? "Ent" : (build & BuildType.Professional) != 0 ? "Pro" : "Exp";
			}
		}

		public void ValidateLicense(bool showExpiredForm)
		{
			License license = null;
			try
			{
				LicenseManager.IsValid(typeof(LicensedProgram), null, out license);
			}
			catch (Exception e)
			{
				Devart.Shell.Common.Tracer.WriteInfoLine("Licence check: " + e.Message);
				license = null;
			}
			Owner = license != null ? new LicenseOwner(license.LicenseKey) : null;
			license?.Dispose();
			if (!Licensed && showExpiredForm)
				ShowNotice();
		}

		/// <summary>
		/// The notice is modeless and owned by the main window, which shows it once the window
		/// itself is shown; a start that never shows the window (tests) shows no notice.
		/// </summary>
		private void ShowNotice()
		{
			var notice = new LicenseNoticeForm(productInfo);
			if (!(ServiceManager.Shell?.MainWindow is Form owner))
			{
				notice.Show();
				return;
			}
			notice.Owner = owner;
			if (owner.Visible)
				notice.Show();
			else
				owner.Shown += (s, e) => notice.Show();
		}
	}
}
