using System;
using System.ComponentModel;
using System.IO;
using System.Threading;

namespace Licensing
{
	internal partial class ActivationLicenseProvider
	{
		/// <summary>
		/// A licence needs a stored record, the signed settings package beside the program that
		/// verifies, enough matching hardware-key groups and, where the settings name a service,
		/// a started session. Any failure, a hidden lookup's included, means not licensed.
		/// </summary>
		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			try
			{
				RefreshLicense(false);
				var name = GetLicenseName(false);
				LicenseData record = null;
				LoadRegistryLicenses(ref record, null, true);
				LoadLicenseFromAssembly(ref record, type, name);
				ReadLicenseFromCommonData(ref record, null, name);
				var settings = new LicenseData2();
				var package = ReadLicenseBytes(Path.Combine(Path.GetDirectoryName(GetExecutablePath()), name));
				bool skew = false, clock = false, signature = false, remote = false, cache = false, dialog = false;
				var status = LicenseStatus.ValidationStatus.Invalid;
				if (record != null && settings.VerifyPackage(package)
					&& HasEnoughMatchingFields(settings.TimeoutSeconds, settings, ref skew, ref clock, ref signature, ref remote, ref cache, ref dialog)
					&& (settings.ContactUrl.Length == 0 || TryStartLicenseSession(CipherKey, CipherIV, package, settings, settings, ref status, true)))
				{
					StartCheckers(settings, record, type, package);
					LicenseRuntime.Heartbeat.GetInstance().SetStatus(LicenseStatus.ValidationStatus.Valid);
					return new RuntimeLicense(instance, CachedSerialKey);
				}
			}
			catch (Exception)
			{
			}
			if (allowExceptions)
				throw new LicenseException(type);
			return null;
		}

		/// <summary>
		/// The trial's expiry, usage-day and launch-count checkers and the clock-rollback guard,
		/// started for a verified record only.
		/// </summary>
		private static void StartCheckers(LicenseData2 settings, LicenseData record, Type type, byte[] package)
		{
			var checksum = Support.AppHelpers.HashBytes(package);
			var expiry = DateExpiryChecker.Instance = new DateExpiryChecker(settings, record, type, package, checksum);
			expiry.deadlineTimer = new Timer(expiry.CheckDeadline, null, 0, 60000);
			var days = UsageDayCounter.Instance = new UsageDayCounter(settings, record, type, package, checksum);
			days.usageTimer = new Timer(days.CheckUsageDays, null, 0, 60000);
			var launches = LaunchCounter.Instance = new LaunchCounter(settings, record, type, package, checksum);
			launches.launchTimer = new Timer(launches.CheckLaunchCount, null, 0, Timeout.Infinite);
			var rollback = new System.Timers.Timer(60000);
			rollback.Elapsed += TerminateOnClockRollback;
			rollback.Start();
		}
	}
}
