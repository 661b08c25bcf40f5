/*
 * Process-wide licence status shared by the activation provider and its checkers. A single
 * Heartbeat instance holds the validation status, the reported usage days and launch count, and
 * the kind of location the licence came from. Setting Status publishes a LicenseInfoEvent only
 * when the licensed flag actually flips. The disk and assembly setters apply a status only when
 * Location matches their kind, and Stop lowers a valid status to Expired before raising Stopped.
 */
using System;
using Devart.DbForge.Core.Trial;
using Devart.Shell;
using Licensing;

namespace Licensing
{
	internal static class LicenseStatus
	{
		/// <summary>
		/// Only Valid counts as licensed; every other value is treated as not licensed.
		/// </summary>
		internal enum ValidationStatus { Valid, Rejected, Invalid, buyPopup, Expired, ExpiredPersistent }
	}

	internal static class AssemblyLocation
	{
		internal enum LocationKind { HDD, ExternalAssembly }
	}
}

/// <summary>
/// The process-wide licence verdict that the provider's checkers report to; it starts and stays
/// "not licensed" until a verified licence sets it, and a stop marks the run unlicensed.
/// </summary>
internal static class LicenseRuntime
{
	internal class Heartbeat
	{
		private static readonly Heartbeat instance = new Heartbeat();
		/// <summary>
		/// The status starts as Invalid, so the run is unlicensed until something calls
		/// SetStatus(Valid).
		/// </summary>
		private LicenseStatus.ValidationStatus status = LicenseStatus.ValidationStatus.Invalid;

		internal static event Action Stopped;

		/// <summary>
		/// Both accessors return the same instance, created once when the class is initialized.
		/// </summary>
		internal static Heartbeat GetLicense() => instance;

		internal static Heartbeat GetInstance() => instance;

		internal bool PirateMode { get; set; }

		internal AssemblyLocation.LocationKind Location { get; set; }

		internal int UsageDays { get; private set; }

		internal int LaunchCount { get; private set; }

		internal LicenseStatus.ValidationStatus Status
		{
			get => status;
			set
			{
				// Changing from Invalid to Expired publishes nothing because both are unlicensed,
				// while changing from Invalid to Valid publishes true.
				var was = IsLicensed;
				status = value;
				if (was != IsLicensed)
					ServiceManager.Events?.GetEvent<LicenseInfoEvent>().Publish(new LicenseInfoEventArgs(IsLicensed));
			}
		}

		internal bool IsLicensed => status == LicenseStatus.ValidationStatus.Valid;

		internal AssemblyLocation.LocationKind GetLocation() => Location;

		internal AssemblyLocation.LocationKind GetLocationKind() => Location;

		internal void SetStatus(LicenseStatus.ValidationStatus value) => Status = value;

		internal void SetDiskStatus(LicenseStatus.ValidationStatus value)
		{
			// Location defaults to HDD, the enum's first member, so until it is set only disk
			// updates take effect.
			if (Location == AssemblyLocation.LocationKind.HDD)
				Status = value;
		}

		internal void SetAssemblyStatus(LicenseStatus.ValidationStatus value)
		{
			if (Location == AssemblyLocation.LocationKind.ExternalAssembly)
				Status = value;
		}

		/// <summary>
		/// The argument is ignored; the instance's own Location decides whether the status changes.
		/// </summary>
		internal void InvalidateFile(AssemblyLocation.LocationKind location) => SetDiskStatus(LicenseStatus.ValidationStatus.Invalid);

		internal void InvalidateAssembly(AssemblyLocation.LocationKind location) => SetAssemblyStatus(LicenseStatus.ValidationStatus.Invalid);

		internal void ReportUsageDays(int days) => UsageDays = days;

		internal void ReportLaunchCount(int count) => LaunchCount = count;

		internal static void Stop()
		{
			// A status that is not valid is left as it is, and Stopped is raised either way.
			if (instance.IsLicensed)
				instance.Status = LicenseStatus.ValidationStatus.Expired;
			Stopped?.Invoke();
		}

		internal static void Shutdown() => Stop();

		/// <summary>
		/// Unlike Stop, this sets Expired whatever the current status is and raises no Stopped
		/// event.
		/// </summary>
		internal static void NotifyExpired() => instance.Status = LicenseStatus.ValidationStatus.Expired;

		internal static void RemoveSession(string url) => ActivationLicenseProvider.RemoteLicense.CloseSession(url);
	}
}
