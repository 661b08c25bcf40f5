/*
 * Adds ILicenseInfo to ProductInfo by delegating every license member to an object the subclass
 * supplies through CreateLicenseInfo on first access. ValidateLicense validates through that
 * object and then copies its Edition into ProductEditionSite. That setter maps the edition code to
 * a display name and throws InvalidOperationException for an unknown code.
 */
using Devart.Shell;

namespace Devart.DbForge.Core
{
	public abstract class TrialProductInfo: ProductInfo, ILicenseInfo
	{
		private ILicenseInfo _licenseInfo;

		protected abstract ILicenseInfo CreateLicenseInfo();

		public string HardwareId { get { return LicenseInfo.HardwareId; } }
		public int EvaluationCurrent { get { return LicenseInfo.EvaluationCurrent; } }
		public int EvaluationDaysLeft { get { return LicenseInfo.EvaluationDaysLeft; } }
		public int EvaluationDays { get { return LicenseInfo.EvaluationDays; } }
		public bool EvaluationEnabled { get { return LicenseInfo.EvaluationEnabled; } }
		public bool EvaluationExpired { get { return LicenseInfo.EvaluationExpired; } }
		public ILicenseOwner Owner { get { return LicenseInfo.Owner; } }
		public bool Licensed { get { return LicenseInfo.Licensed; } }
		public string EvaluationText { get { return LicenseInfo.EvaluationText; } }
		public string Edition { get { return LicenseInfo.Edition; } }

		private ILicenseInfo LicenseInfo
		{
			get { return _licenseInfo ?? (_licenseInfo = CreateLicenseInfo()); }
		}

		//не всегда хочется чтобы выскакивало сообщение об истекшем триале - ведь можно и продолжать сессию.
		public void ValidateLicense(bool showExpiredForm = true)
		{
			LicenseInfo.ValidateLicense(showExpiredForm);
			// This runs after validation so the edition reflects the validated license; assigning
			// an unchanged value skips the mapping.
			ProductEditionSite = LicenseInfo.Edition;
		}
	}
}
