using System;
using System.ComponentModel;
using Devart.DbForge.Trial;

namespace LicenseGuard
{
	internal partial class HardwareLicenseProvider
	{
		/// <summary>
		/// Hands on to the program's verdict (the activation provider's check); any failure means
		/// not licensed.
		/// </summary>
		public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
		{
			try
			{
				var verdict = new ProgramLicenseInfo(null);
				verdict.ValidateLicense(false);
				if (verdict.Owner is LicenseOwner owner)
					return new HandedOnLicense(owner.LicenseKey);
			}
			catch (Exception)
			{
			}
			if (allowExceptions)
				throw new LicenseException(type);
			return null;
		}

		private sealed class HandedOnLicense : License
		{
			private readonly string key;

			internal HandedOnLicense(string key)
			{
				this.key = key;
			}

			public override string LicenseKey => key;

			public override void Dispose()
			{
			}
		}
	}
}
