/*
 * Applies timer-driven license limits: an expiry callback, a date-deadline check, a day-of-use
 * counter and a launch counter each raise a failure count and, once a threshold is met, run the
 * same shutdown sequence. That sequence sets an Expired or ExpiredPersistent status on the
 * Heartbeat singleton, invalidates the licensed file or assembly by location kind, optionally
 * disables the main window and shows a message with placeholders filled in, stops the heartbeat
 * and, with ValidateModule, ends the process with exit code 1. ExpiryWatchdog schedules a separate
 * delayed termination before the message is shown. The three checkers serialise on
 * ActivationLicenseProvider.SyncRoot and persist their usage record through StoreLicense.
 * CustomRsa is an RSA subclass over BigNumber that loads keys from XML or RSAParameters and checks
 * PKCS #1 type-1 signature blocks with the public exponent.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Threading;
using System.Xml;
using af;
using ak;
using b;
using Support;
using jS2Tla6JkEF6ILyY0l = LicenseRuntime;
namespace Licensing
{
	internal partial class ActivationLicenseProvider : LicenseProvider
	{
		private partial class AssemblyLicenseState
		{
			/// <summary>
			/// Timer callback for the expiry deadline. The timer is disposed first so the callback
			/// does not repeat, and any error there is ignored. Failures rises at most once per
			/// instance through expiryHandled. The whole shutdown sequence sits in a catch-all, so
			/// an exception inside it ends the method instead of escaping the timer thread.
			/// </summary>
			internal void OnExpiryElapsed(object state)
			{
				try
				{
					this.ExpiryTimer.Dispose();
				}
				catch
				{
				}
				if (!this.expiryHandled)
				{
					this.Counters.Failures++;
					this.expiryHandled = true;
				}
				try
				{
					// With ValidateHost, Attempts is the number of failures needed before
					// shutdown: Attempts = 2 needs Failures to reach 2, while 0 or 1 trips on the
					// first failure. Without ValidateHost any single failure is enough.
					if ((this.settings.ValidateHost && this.Counters.Attempts <= this.Counters.Failures) || (!this.settings.ValidateHost && this.Counters.Failures > 0))
					{
						// PersistState selects ExpiredPersistent over plain Expired.
						if (this.settings != null && this.settings.PersistState)
						{
							jS2Tla6JkEF6ILyY0l.Heartbeat.GetInstance().SetStatus(LicenseStatus.ValidationStatus.ExpiredPersistent);
						}
						else
						{
							jS2Tla6JkEF6ILyY0l.Heartbeat.GetInstance().SetStatus(LicenseStatus.ValidationStatus.Expired);
						}
						// Only the HDD and ExternalAssembly location kinds are invalidated; any
						// other kind skips both calls.
						if (jS2Tla6JkEF6ILyY0l.Heartbeat.GetInstance().GetLocationKind() == AssemblyLocation.LocationKind.HDD)
						{
							jS2Tla6JkEF6ILyY0l.Heartbeat.GetInstance().InvalidateFile(jS2Tla6JkEF6ILyY0l.Heartbeat.GetInstance().GetLocation());
						}
						if (jS2Tla6JkEF6ILyY0l.Heartbeat.GetInstance().GetLocationKind() == AssemblyLocation.LocationKind.ExternalAssembly)
						{
							jS2Tla6JkEF6ILyY0l.Heartbeat.GetInstance().InvalidateAssembly(jS2Tla6JkEF6ILyY0l.Heartbeat.GetInstance().GetLocation());
						}
						// The message appears only with ValidateLanguage. ValidateModule
						// additionally arms the watchdog and disables input to the main window
						// before ShowMessage is called.
						if (this.settings.ValidateLanguage)
						{
							if (this.settings.ValidateModule)
							{
								if (ActivationLicenseProvider.WatchdogEnabled)
								{
									// The watchdog timer first fires after WatchdogDelay
									// milliseconds and then every 30000 ms; its callback disposes
									// the timer on the first tick.
									ActivationLicenseProvider.ExpiryWatchdog.RestartTimer = new Timer(new ActivationLicenseProvider.ExpiryWatchdog().OnRestartElapsed, null, ActivationLicenseProvider.WatchdogDelay, 30000);
								}
								try
								{
									ActivationLicenseProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
								}
								catch
								{
								}
							}
							string message = this.settings.MessageRenew;
							ActivationLicenseProvider.ShowMessage(message);
						}
						// The heartbeat is stopped whether or not a message was shown, and always
						// before any termination.
						jS2Tla6JkEF6ILyY0l.Heartbeat.Stop();
						// Termination runs only with ValidateModule; without it the method returns
						// after stopping the heartbeat, with the expired status already set.
						if (this.settings.ValidateModule)
						{
							try
							{
								ActivationLicenseProvider.TerminateProcess(ActivationLicenseProvider.GetCurrentProcess(), 1);
							}
							catch
							{
							}
						}
					}
				}
				catch
				{
				}
			}

			static AssemblyLicenseState()
			{
				Bootstrapper.Initialize();
			}
		}

		/// <summary>
		/// Holds one static delayed-termination timer shared by all four shutdown paths; arming it
		/// again overwrites the reference to an earlier timer.
		/// </summary>
		private class ExpiryWatchdog
		{
			internal static Timer RestartTimer;

			public ExpiryWatchdog()
			{
				Bootstrapper.Initialize();
			}

			/// <summary>
			/// Reads RestartTimer at tick time, so if it was reassigned the newest timer is the one
			/// disposed. Then stops the heartbeat and ends the process with exit code 1, ignoring
			/// errors from the termination call.
			/// </summary>
			internal void OnRestartElapsed(object state)
			{
				ActivationLicenseProvider.ExpiryWatchdog.RestartTimer.Dispose();
				jS2Tla6JkEF6ILyY0l.Heartbeat.Stop();
				try
				{
					ActivationLicenseProvider.TerminateProcess(ActivationLicenseProvider.GetCurrentProcess(), 1);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Enforces a fixed date limit, settings.NextCheck, against a stored time in
		/// usage.IssuedAt. deadlineTimer is disposed by CheckDeadline once the limit is enforced,
		/// or by ReleaseTimer, which also clears Instance.
		/// </summary>
		private class DateExpiryChecker
		{
			internal static ActivationLicenseProvider.DateExpiryChecker Instance;

			internal Timer deadlineTimer;

			internal ActivationLicenseProvider.CounterState state;

			/// <summary>
			/// Makes one instance add at most one failure, however often the timer fires after the
			/// limit is passed.
			/// </summary>
			private bool countedThisCycle;

			private ActivationLicenseProvider.LicenseData2 settings;

			private ActivationLicenseProvider.LicenseData usage;

			private Type licensedType;

			private byte[] payloadBytes;

			private byte[] checksumBytes;

			public DateExpiryChecker(ActivationLicenseProvider.LicenseData2 settings, ActivationLicenseProvider.LicenseData usage, Type licensedType, byte[] payload, byte[] checksum)
			{
				Bootstrapper.Initialize();
				// The empty arrays are replaced at once by the arguments, so null arguments leave
				// these fields null.
				this.payloadBytes = new byte[0];
				this.checksumBytes = new byte[0];
				this.settings = settings;
				this.usage = usage;
				this.licensedType = licensedType;
				this.payloadBytes = payload;
				this.checksumBytes = checksum;
			}

			/// <summary>
			/// Tolerates a null timer; Instance is cleared in either case, so the static slot no
			/// longer refers to this object.
			/// </summary>
			public void ReleaseTimer()
			{
				if (this.deadlineTimer != null)
				{
					this.deadlineTimer.Dispose();
				}
				ActivationLicenseProvider.DateExpiryChecker.Instance = null;
			}

			/// <summary>
			/// Runs under SyncRoot, which the other counters also take, so their StoreLicense
			/// writes do not interleave. lockTaken is passed by ref so the finally block exits the
			/// monitor only if Enter acquired it.
			/// </summary>
			internal void CheckDeadline(object timerState)
			{
				bool lockTaken = false;
				object syncRoot = ActivationLicenseProvider.SyncRoot;
				try
				{
					Monitor.Enter(syncRoot, ref lockTaken);
					// IssuedAt works as a high-water mark of the clock: it moves to now and is
					// stored whenever now is at or past it, and stays put when the clock reads
					// earlier. Example: stored 10:00, clock set back to 09:00, IssuedAt stays
					// 10:00.
					if (DateTime.Compare(DateTime.Now, this.usage.IssuedAt) >= 0)
					{
						this.usage.IssuedAt = DateTime.Now;
						ActivationLicenseProvider.StoreLicense(ref this.usage, this.licensedType, true, null);
					}
					// The high-water mark, not DateTime.Now, is compared with NextCheck, so a
					// clock set back after passing the deadline still counts as past it.
					if (this.usage.IssuedAt >= this.settings.NextCheck)
					{
						if (!this.countedThisCycle)
						{
							this.state.Failures++;
							this.countedThisCycle = true;
						}
						if ((this.settings.ValidateHost && this.state.Attempts <= this.state.Failures) || (!this.settings.ValidateHost && this.state.Failures > 0))
						{
							try
							{
								if (this.settings != null && this.settings.PersistState)
								{
									jS2Tla6JkEF6ILyY0l.Heartbeat.GetInstance().SetStatus(LicenseStatus.ValidationStatus.ExpiredPersistent);
								}
								else
								{
									jS2Tla6JkEF6ILyY0l.Heartbeat.GetInstance().SetStatus(LicenseStatus.ValidationStatus.Expired);
								}
								if (jS2Tla6JkEF6ILyY0l.Heartbeat.GetInstance().GetLocationKind() == AssemblyLocation.LocationKind.HDD)
								{
									jS2Tla6JkEF6ILyY0l.Heartbeat.GetInstance().InvalidateFile(jS2Tla6JkEF6ILyY0l.Heartbeat.GetInstance().GetLocation());
								}
								if (jS2Tla6JkEF6ILyY0l.Heartbeat.GetInstance().GetLocationKind() == AssemblyLocation.LocationKind.ExternalAssembly)
								{
									jS2Tla6JkEF6ILyY0l.Heartbeat.GetInstance().InvalidateAssembly(jS2Tla6JkEF6ILyY0l.Heartbeat.GetInstance().GetLocation());
								}
								// Disposing here stops further ticks of this checker while the
								// shutdown proceeds.
								this.deadlineTimer.Dispose();
								if (this.settings.ValidateCompany)
								{
									string message = this.settings.MessageBody;
									// The TimeoutKey marker becomes the deadline and the RetryKey
									// marker the current time, both in the current culture's
									// default DateTime format.
									message = message.Replace(ActivationLicenseProvider.LicenseConstants.TimeoutKey, this.settings.NextCheck.ToString());
									message = message.Replace(ActivationLicenseProvider.LicenseConstants.RetryKey, DateTime.Now.ToString());
									if (this.settings.ValidateModule)
									{
										if (ActivationLicenseProvider.WatchdogEnabled)
										{
											ActivationLicenseProvider.ExpiryWatchdog.RestartTimer = new Timer(new ActivationLicenseProvider.ExpiryWatchdog().OnRestartElapsed, null, ActivationLicenseProvider.WatchdogDelay, 30000);
										}
										try
										{
											ActivationLicenseProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
										}
										catch
										{
										}
									}
									ActivationLicenseProvider.ShowMessage(message);
								}
								jS2Tla6JkEF6ILyY0l.Heartbeat.Stop();
								if (this.settings.ValidateModule)
								{
									try
									{
										ActivationLicenseProvider.TerminateProcess(ActivationLicenseProvider.GetCurrentProcess(), 1);
									}
									catch
									{
									}
								}
							}
							catch
							{
							}
						}
					}
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(syncRoot);
					}
				}
			}

			static DateExpiryChecker()
			{
				Bootstrapper.Initialize();
			}
		}

		/// <summary>
		/// Counts days of use in usage.TrialDays, advanced from the UpdatedAt timestamp, and
		/// enforces the limit in settings.WarningDays with the same threshold and shutdown sequence
		/// as DateExpiryChecker.
		/// </summary>
		private class UsageDayCounter
		{
			internal static ActivationLicenseProvider.UsageDayCounter Instance;

			internal Timer usageTimer;

			private ActivationLicenseProvider.LicenseData2 settings;

			private ActivationLicenseProvider.LicenseData usage;

			internal ActivationLicenseProvider.CounterState state;

			private bool countedThisCycle;

			private Type licensedType;

			private byte[] payloadBytes;

			private byte[] checksumBytes;

			public UsageDayCounter(ActivationLicenseProvider.LicenseData2 settings, ActivationLicenseProvider.LicenseData usage, Type licensedType, byte[] payload, byte[] checksum)
			{
				Bootstrapper.Initialize();
				this.payloadBytes = new byte[0];
				this.checksumBytes = new byte[0];
				this.settings = settings;
				this.usage = usage;
				this.licensedType = licensedType;
				this.payloadBytes = payload;
				this.checksumBytes = checksum;
			}

			public void ReleaseTimer()
			{
				if (this.usageTimer != null)
				{
					this.usageTimer.Dispose();
				}
				ActivationLicenseProvider.UsageDayCounter.Instance = null;
			}

			internal void CheckUsageDays(object timerState)
			{
				bool lockTaken = false;
				object syncRoot = ActivationLicenseProvider.SyncRoot;
				try
				{
					Monitor.Enter(syncRoot, ref lockTaken);
					int days = this.usage.TrialDays;
					// True exactly when at least one whole 24-hour period separates now and
					// UpdatedAt in either direction; TimeSpan.Days truncates toward zero before
					// Abs, so 1.9 days counts as 1.
					if (days != this.usage.TrialDays + Math.Abs(DateTime.Now.Subtract(this.usage.UpdatedAt).Days))
					{
						DateTime now = DateTime.Now;
						// Days are added only when the clock moved forward. Example: UpdatedAt 3
						// days 5 hours ago adds 3, and the 5 hours are not carried because
						// UpdatedAt is reset to now. If the clock moved back a day or more,
						// nothing is added but UpdatedAt still resets.
						if (now.CompareTo(this.usage.UpdatedAt) > 0)
						{
							this.usage.TrialDays += Math.Abs(DateTime.Now.Subtract(this.usage.UpdatedAt).Days);
						}
						DateTime dateTime = (this.usage.UpdatedAt = DateTime.Now);
						// The new total is reported to the heartbeat and persisted each time it
						// changes.
						jS2Tla6JkEF6ILyY0l.Heartbeat.GetInstance().ReportUsageDays(this.usage.TrialDays);
						ActivationLicenseProvider.StoreLicense(ref this.usage, this.licensedType, true, null);
					}
					// Strictly greater: with WarningDays = 30, day 30 still passes and day 31
					// trips the limit.
					if (this.usage.TrialDays > this.settings.WarningDays)
					{
						if (!this.countedThisCycle)
						{
							this.state.Failures++;
							this.countedThisCycle = true;
						}
						if ((this.settings.ValidateHost && this.state.Attempts <= this.state.Failures) || (!this.settings.ValidateHost && this.state.Failures > 0))
						{
							try
							{
								if (this.settings != null && this.settings.PersistState)
								{
									jS2Tla6JkEF6ILyY0l.Heartbeat.GetInstance().SetStatus(LicenseStatus.ValidationStatus.ExpiredPersistent);
								}
								else
								{
									jS2Tla6JkEF6ILyY0l.Heartbeat.GetInstance().SetStatus(LicenseStatus.ValidationStatus.Expired);
								}
								if (jS2Tla6JkEF6ILyY0l.Heartbeat.GetInstance().GetLocationKind() == AssemblyLocation.LocationKind.HDD)
								{
									jS2Tla6JkEF6ILyY0l.Heartbeat.GetInstance().InvalidateFile(jS2Tla6JkEF6ILyY0l.Heartbeat.GetInstance().GetLocation());
								}
								if (jS2Tla6JkEF6ILyY0l.Heartbeat.GetInstance().GetLocationKind() == AssemblyLocation.LocationKind.ExternalAssembly)
								{
									jS2Tla6JkEF6ILyY0l.Heartbeat.GetInstance().InvalidateAssembly(jS2Tla6JkEF6ILyY0l.Heartbeat.GetInstance().GetLocation());
								}
								this.usageTimer.Dispose();
								if (this.settings.ValidateEmail)
								{
									// Inside this branch TrialDays exceeds WarningDays, so the
									// difference is negative and clamps to 0; e.g. 30 − 31 = −1 is
									// shown as 0.
									int remaining = this.settings.WarningDays - this.usage.TrialDays;
									if (remaining < 0)
									{
										remaining = 0;
									}
									string message = this.settings.MessageTitle;
									// The template receives days used, the limit and days left
									// through three placeholder markers.
									message = message.Replace(ActivationLicenseProvider.LicenseConstants.VendorKey, this.usage.TrialDays.ToString());
									message = message.Replace(ActivationLicenseProvider.LicenseConstants.PortKey, this.settings.WarningDays.ToString());
									message = message.Replace(ActivationLicenseProvider.LicenseConstants.ServerKey, remaining.ToString());
									if (this.settings.ValidateModule)
									{
										if (ActivationLicenseProvider.WatchdogEnabled)
										{
											ActivationLicenseProvider.ExpiryWatchdog.RestartTimer = new Timer(new ActivationLicenseProvider.ExpiryWatchdog().OnRestartElapsed, null, ActivationLicenseProvider.WatchdogDelay, 30000);
										}
										try
										{
											ActivationLicenseProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
										}
										catch
										{
										}
									}
									ActivationLicenseProvider.ShowMessage(message);
								}
								jS2Tla6JkEF6ILyY0l.Heartbeat.Stop();
								if (this.settings.ValidateModule)
								{
									try
									{
										ActivationLicenseProvider.TerminateProcess(ActivationLicenseProvider.GetCurrentProcess(), 1);
									}
									catch
									{
									}
								}
							}
							catch
							{
							}
						}
					}
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(syncRoot);
					}
				}
			}

			static UsageDayCounter()
			{
				Bootstrapper.Initialize();
			}
		}

		/// <summary>
		/// Counts uses in usage.MaxUses against the limit in settings.CacheMinutes, adding one per
		/// call of CheckLaunchCount, and shuts down with the same threshold rule as the other
		/// counters.
		/// </summary>
		private class LaunchCounter
		{
			internal static ActivationLicenseProvider.LaunchCounter Instance;

			internal Timer launchTimer;

			private ActivationLicenseProvider.LicenseData2 settings;

			private ActivationLicenseProvider.LicenseData usage;

			internal ActivationLicenseProvider.CounterState state;

			private bool countedThisCycle;

			private Type licensedType;

			private byte[] payloadBytes;

			private byte[] checksumBytes;

			public void ReleaseTimer()
			{
				if (this.launchTimer != null)
				{
					this.launchTimer.Dispose();
				}
				ActivationLicenseProvider.LaunchCounter.Instance = null;
			}

			public LaunchCounter(ActivationLicenseProvider.LicenseData2 settings, ActivationLicenseProvider.LicenseData usage, Type licensedType, byte[] payload, byte[] checksum)
			{
				Bootstrapper.Initialize();
				this.payloadBytes = new byte[0];
				this.checksumBytes = new byte[0];
				this.settings = settings;
				this.usage = usage;
				this.licensedType = licensedType;
				this.payloadBytes = payload;
				this.checksumBytes = checksum;
			}

			internal void CheckLaunchCount(object timerState)
			{
				bool lockTaken = false;
				object syncRoot = ActivationLicenseProvider.SyncRoot;
				try
				{
					Monitor.Enter(syncRoot, ref lockTaken);
					// Each call increments, reports and stores the count before the limit test, so
					// the use that reaches the limit is recorded too.
					this.usage.MaxUses++;
					jS2Tla6JkEF6ILyY0l.Heartbeat.GetInstance().ReportLaunchCount(this.usage.MaxUses);
					ActivationLicenseProvider.StoreLicense(ref this.usage, this.licensedType, true, null);
					// With >=, the call that brings MaxUses up to the limit trips it: with
					// CacheMinutes = 10, the tenth call does.
					if (this.usage.MaxUses >= this.settings.CacheMinutes)
					{
						if (!this.countedThisCycle)
						{
							this.state.Failures++;
							this.countedThisCycle = true;
						}
						// This shutdown sequence has no surrounding catch, so an exception from
						// the heartbeat, status or message calls leaves the method after the
						// finally releases SyncRoot.
						if ((this.settings.ValidateHost && this.state.Attempts <= this.state.Failures) || (!this.settings.ValidateHost && this.state.Failures > 0))
						{
							if (this.settings != null && this.settings.PersistState)
							{
								jS2Tla6JkEF6ILyY0l.Heartbeat.GetInstance().SetStatus(LicenseStatus.ValidationStatus.ExpiredPersistent);
							}
							else
							{
								jS2Tla6JkEF6ILyY0l.Heartbeat.GetInstance().SetStatus(LicenseStatus.ValidationStatus.Expired);
							}
							if (jS2Tla6JkEF6ILyY0l.Heartbeat.GetInstance().GetLocationKind() == AssemblyLocation.LocationKind.HDD)
							{
								jS2Tla6JkEF6ILyY0l.Heartbeat.GetInstance().InvalidateFile(jS2Tla6JkEF6ILyY0l.Heartbeat.GetInstance().GetLocation());
							}
							if (jS2Tla6JkEF6ILyY0l.Heartbeat.GetInstance().GetLocationKind() == AssemblyLocation.LocationKind.ExternalAssembly)
							{
								jS2Tla6JkEF6ILyY0l.Heartbeat.GetInstance().InvalidateAssembly(jS2Tla6JkEF6ILyY0l.Heartbeat.GetInstance().GetLocation());
							}
							this.launchTimer.Dispose();
							if (this.settings.ValidateChannel)
							{
								// Within this branch MaxUses is at least CacheMinutes, so
								// remaining is zero or negative and is shown as 0.
								int remaining = this.settings.CacheMinutes - this.usage.MaxUses;
								if (remaining < 0)
								{
									remaining = 0;
								}
								string message = this.settings.MessageOffline;
								message = message.Replace(ActivationLicenseProvider.LicenseConstants.LevelKey, this.usage.MaxUses.ToString());
								message = message.Replace(ActivationLicenseProvider.LicenseConstants.TierKey, this.settings.CacheMinutes.ToString());
								message = message.Replace(ActivationLicenseProvider.LicenseConstants.ProxyKey, remaining.ToString());
								if (this.settings.ValidateModule)
								{
									if (ActivationLicenseProvider.WatchdogEnabled)
									{
										ActivationLicenseProvider.ExpiryWatchdog.RestartTimer = new Timer(new ActivationLicenseProvider.ExpiryWatchdog().OnRestartElapsed, null, ActivationLicenseProvider.WatchdogDelay, 30000);
									}
									try
									{
										ActivationLicenseProvider.EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
									}
									catch
									{
									}
								}
								ActivationLicenseProvider.ShowMessage(message);
							}
							jS2Tla6JkEF6ILyY0l.Heartbeat.Stop();
							if (this.settings.ValidateModule)
							{
								try
								{
									ActivationLicenseProvider.TerminateProcess(ActivationLicenseProvider.GetCurrentProcess(), 1);
								}
								catch
								{
								}
							}
						}
					}
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(syncRoot);
					}
				}
			}

			static LaunchCounter()
			{
				Bootstrapper.Initialize();
			}
		}

		/// <summary>
		/// The attribute ties this class to ActivationLicenseProvider. ValidateLicense asks
		/// LicenseManager to validate a type resolved through TypeHandleProvider; LicenseManager
		/// uses that type's own LicenseProvider attribute and throws LicenseException on failure.
		/// </summary>
		[LicenseProvider(typeof(ActivationLicenseProvider))]
		private class LicenseValidator
		{
			private void ValidateLicense()
			{
				LicenseManager.Validate(Type.GetTypeFromHandle(TypeHandleProvider.GetTypeHandle(33554592)));
			}

			public LicenseValidator()
			{
				Bootstrapper.Initialize();
			}
		}

		/// <summary>
		/// License holding the key string and an owner object; Dispose releases nothing, so
		/// disposing an instance has no effect.
		/// </summary>
		internal class RuntimeLicense : License
		{
			private object owner;

			private string licenseKey;

			internal object context;

			public RuntimeLicense(object owner, string licenseKey)
			{
				Bootstrapper.Initialize();
				this.owner = owner;
				this.licenseKey = licenseKey;
			}

			public override string LicenseKey
			{
				get
				{
					return this.licenseKey;
				}
			}

			public override void Dispose()
			{
			}
		}

		internal partial class CustomRsa : RSA
		{
			private const int PkcsBlockTypePrivate = 1;

			private const int PkcsBlockTypePublic = 2;

			/// <summary>
			/// Expected first 18 bytes of the digest block after the zero separator. Because
			/// VerifyPkcs1Block zeroes the byte at offset 13 before comparing, that byte must be
			/// zero here for any match.
			/// </summary>
			internal static byte[] DigestInfoPrefix;

			/// <summary>
			/// Key length in bytes; every input to EncryptRaw and DecryptRaw must be exactly this
			/// long. The default 256 means a 2048-bit key.
			/// </summary>
			internal int keySizeBytes;

			internal ActivationLicenseProvider.BigNumber Modulus;

			internal ActivationLicenseProvider.BigNumber PublicExponent;

			internal ActivationLicenseProvider.BigNumber P;

			internal ActivationLicenseProvider.BigNumber Q;

			internal ActivationLicenseProvider.BigNumber DP;

			internal ActivationLicenseProvider.BigNumber DQ;

			internal ActivationLicenseProvider.BigNumber InverseQ;

			internal ActivationLicenseProvider.BigNumber PrivateExponent;

			public CustomRsa()
			{
				Bootstrapper.Initialize();
				this.keySizeBytes = 256;
			}

			public CustomRsa(int keySizeBits)
			{
				Bootstrapper.Initialize();
				// Bits are divided by 8 with truncation, e.g. 1028 bits gives 128 bytes.
				this.keySizeBytes = keySizeBits / 8;
			}

			public override void FromXmlString(string xml)
			{
				StringReader stringReader = new StringReader(xml);
				XmlTextReader reader = new XmlTextReader(stringReader);
				// With no resolver the reader does not fetch external entities or DTDs.
				reader.XmlResolver = null;
				this.PrivateExponent = null;
				// Every parameter is cleared first so values from an earlier key do not survive a
				// partial XML document.
				this.Modulus = this.PublicExponent = this.P = this.Q = this.DP = this.DQ = this.InverseQ = null;
				while (true)
				{
					// MoveToContent skips whitespace, comments and processing instructions; at end
					// of input it returns None, which ends the method.
					XmlNodeType xmlNodeType = reader.MoveToContent();
					switch (xmlNodeType)
					{
					case XmlNodeType.None:
						return;
					case XmlNodeType.Element:
					{
						string name = reader.Name;
						// Element names are tried in turn against the parameter names; the first
						// match fills its field and moves on to the next node.
						if (this.TryReadParameter(reader, name, AppHelpers.GetString(9088), ref this.Modulus))
						{
							continue;
						}
						if (this.TryReadParameter(reader, name, AppHelpers.GetString(9106), ref this.PublicExponent))
						{
							continue;
						}
						if (this.TryReadParameter(reader, name, AppHelpers.GetString(9126), ref this.P))
						{
							continue;
						}
						if (this.TryReadParameter(reader, name, AppHelpers.GetString(9132), ref this.Q))
						{
							continue;
						}
						if (this.TryReadParameter(reader, name, AppHelpers.GetString(9138), ref this.DP))
						{
							continue;
						}
						if (this.TryReadParameter(reader, name, AppHelpers.GetString(9146), ref this.DQ))
						{
							continue;
						}
						if (this.TryReadParameter(reader, name, AppHelpers.GetString(9154), ref this.InverseQ))
						{
							continue;
						}
						if (this.TryReadParameter(reader, name, AppHelpers.GetString(3992), ref this.PrivateExponent))
						{
							continue;
						}
						// An element matching no parameter name has its text read and discarded.
						reader.ReadString();
						break;
					}
					case XmlNodeType.EndElement:
						reader.ReadEndElement();
						break;
					default:
						// Any other content node, such as top-level text, aborts with
						// ArgumentException.
						throw new ArgumentException();
					}
				}
			}

			/// <summary>
			/// Modulus and Exponent are always wrapped; each private part becomes null when absent,
			/// so a public-only import leaves PrivateExponent null and DecryptRaw refuses to run.
			/// </summary>
			public override void ImportParameters(RSAParameters parameters)
			{
				this.Modulus = new ActivationLicenseProvider.BigNumber(parameters.Modulus);
				this.PublicExponent = new ActivationLicenseProvider.BigNumber(parameters.Exponent);
				this.P = (!object.ReferenceEquals(parameters.P, null) ? new ActivationLicenseProvider.BigNumber(parameters.P) : null);
				this.Q = (!object.ReferenceEquals(parameters.Q, null) ? new ActivationLicenseProvider.BigNumber(parameters.Q) : null);
				this.DP = (!object.ReferenceEquals(parameters.DP, null) ? new ActivationLicenseProvider.BigNumber(parameters.DP) : null);
				this.DQ = (!object.ReferenceEquals(parameters.DQ, null) ? new ActivationLicenseProvider.BigNumber(parameters.DQ) : null);
				this.InverseQ = (!object.ReferenceEquals(parameters.InverseQ, null) ? new ActivationLicenseProvider.BigNumber(parameters.InverseQ) : null);
				this.PrivateExponent = (!object.ReferenceEquals(parameters.D, null) ? new ActivationLicenseProvider.BigNumber(parameters.D) : null);
			}

			public override RSAParameters ExportParameters(bool includePrivateParameters)
			{
				RSAParameters result = default(RSAParameters);
				result.Modulus = this.Modulus.ToByteArray();
				result.Exponent = this.PublicExponent.ToByteArray();
				// After a public-only import the private fields are null, so requesting them
				// throws NullReferenceException.
				if (includePrivateParameters)
				{
					result.P = this.P.ToByteArray();
					result.Q = this.Q.ToByteArray();
					result.DP = this.DP.ToByteArray();
					result.DQ = this.DQ.ToByteArray();
					result.InverseQ = this.InverseQ.ToByteArray();
					result.D = this.PrivateExponent.ToByteArray();
				}
				return result;
			}

			/// <summary>
			/// Applies the public exponent. Checks length, that a modulus is loaded and that the
			/// number is below the modulus, then computes data^e mod n and hands the result to
			/// PadToLength with the key length.
			/// </summary>
			public byte[] EncryptRaw(byte[] data)
			{
				if (data.Length != this.keySizeBytes)
				{
					throw new ArgumentException(AppHelpers.GetString(9174));
				}
				if (object.ReferenceEquals(this.Modulus, null))
				{
					throw new ArgumentException(AppHelpers.GetString(9246));
				}
				ActivationLicenseProvider.BigNumber value = new ActivationLicenseProvider.BigNumber(data);
				// Values at or above the modulus would wrap in modular arithmetic, so they are
				// rejected.
				if (value >= this.Modulus)
				{
					throw new ArgumentException(AppHelpers.GetString(9272));
				}
				value = value.ModPow(this.PublicExponent, this.Modulus);
				byte[] bytes = value.ToByteArray();
				return this.PadToLength(bytes, this.keySizeBytes);
			}

			/// <summary>
			/// Same steps as EncryptRaw but with the private exponent; the CRT values P, Q, DP, DQ
			/// and InverseQ are not used.
			/// </summary>
			public byte[] DecryptRaw(byte[] data)
			{
				if (data.Length != this.keySizeBytes)
				{
					throw new ArgumentException(AppHelpers.GetString(9174));
				}
				if (object.ReferenceEquals(this.PrivateExponent, null))
				{
					throw new ArgumentException(AppHelpers.GetString(9318));
				}
				ActivationLicenseProvider.BigNumber value = new ActivationLicenseProvider.BigNumber(data);
				if (value >= this.Modulus)
				{
					throw new ArgumentException(AppHelpers.GetString(9272));
				}
				value = value.ModPow(this.PrivateExponent, this.Modulus);
				byte[] bytes = value.ToByteArray();
				return this.PadToLength(bytes, this.keySizeBytes);
			}

			/// <summary>
			/// Recovers the block with the public exponent and checks the type-1 layout: 0x00,
			/// 0x01, a run of 0xFF, a 0x00 separator, then a 34-byte tail of prefix and hash.
			/// Returns false on any mismatch.
			/// </summary>
			public bool VerifyPkcs1Block(byte[] hash, byte[] signature)
			{
				int num = signature.Length;
				if (num != this.keySizeBytes)
				{
					return false;
				}
				// Exceptions from EncryptRaw, such as a signature not below the modulus, propagate
				// instead of returning false.
				byte[] array = this.EncryptRaw(signature);
				if (array[0] != 0 || array[1] != 1)
				{
					return false;
				}
				int num2 = array.Length;
				// Every byte before the separator must be 0xFF; any other value breaks out and
				// returns false. The loop stops one short of the end, so a block with no separator
				// returns false.
				for (int i = 2; i < num2 - 1; i++)
				{
					byte b = array[i];
					if (b == 0)
					{
						i++;
						int num3 = num2 - i;
						bool result;
						// The tail must be exactly 34 bytes, an 18-byte prefix plus a 16-byte
						// hash. With a 256-byte key that means 2 header bytes, 219 padding bytes,
						// the separator and the tail.
						if (num3 == 34)
						{
							// The byte at offset 13 of the tail must be 5; it is then zeroed in
							// the local copy before the prefix comparison.
							if (array[i + 13] != 5)
							{
								result = false;
								return result;
							}
							array[i + 13] = 0;
							if (!this.CompareBytes(array, i, ActivationLicenseProvider.CustomRsa.DigestInfoPrefix, 0, 18))
							{
								result = false;
								return result;
							}
							// Only the first 16 bytes of hash are compared against the end of the
							// block.
							return this.CompareBytes(array, i + 18, hash, 0, 16);
						}
						else
						{
							result = false;
						}
						return result;
					}
					else if (b != 255)
					{
						break;
					}
				}
				return false;
			}

			public bool VerifyData(byte[] data, byte[] signature)
			{
				// The digest from AppHelpers.HashBytes must match the 16 hash bytes at the end of
				// the recovered block.
				byte[] hash = AppHelpers.HashBytes(data);
				return this.VerifyPkcs1Block(hash, signature);
			}

			public override byte[] EncryptValue(byte[] data)
			{
				return this.EncryptRaw(data);
			}

			public override byte[] DecryptValue(byte[] data)
			{
				return this.DecryptRaw(data);
			}

			public override string KeyExchangeAlgorithm
			{
				get
				{
					return AppHelpers.GetString(9360);
				}
			}

			public override string SignatureAlgorithm
			{
				get
				{
					return AppHelpers.GetString(9394);
				}
			}

			public override int KeySize
			{
				get
				{
					// Derived from keySizeBytes; the setter throws, so the size is fixed once
					// constructed.
					return this.keySizeBytes * 8;
				}
				set
				{
					throw new ArgumentException();
				}
			}
		}
	}
}
