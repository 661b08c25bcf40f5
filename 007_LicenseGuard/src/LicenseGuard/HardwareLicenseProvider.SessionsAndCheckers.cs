/*
 * Keeps license-server sessions in a shared dictionary guarded by a lock, and runs timer-driven
 * checks that end the licensed run when they fail. Each ClientSession sends a request holding the
 * license id, a fresh random nonce, the install id and extra data. It accepts a verified reply
 * only when the reply carries back that nonce and install id, and it reports a server-check
 * failure once too long passes without such a reply. The assembly, date and day-count checkers
 * share a UsageCounter and each adds to it at most once. When the counter condition holds, they
 * record a failure reason, may show a notice and call the runtime's shutdown routines. The date
 * and day-count checks run under one shared lock object.
 */
using Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;

namespace LicenseGuard
{
	internal partial class HardwareLicenseProvider : LicenseProvider
	{
		internal partial class ClientSession
		{
			/// <summary>
			/// Only stops the refresh timer of the session stored under key. The session stays
			/// registered with its channel open, unlike RemoveSession. An unknown key does nothing.
			/// </summary>
			internal static void DisposeSession(string key)
			{
				bool lockTaken = false;
				Dictionary<string, ClientSession> sessions = default(Dictionary<string, ClientSession>);
				try
				{
					// The dictionary itself is the lock object, so every helper that locks it
					// excludes the others. lockTaken lets the finally block release only a lock
					// that was actually acquired.
					Monitor.Enter(sessions = IS4usokOk, ref lockTaken);
					if (IS4usokOk.ContainsKey(key))
					{
						IS4usokOk[key].StopRefreshTimer();
					}
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(sessions);
					}
				}
			}

			/// <summary>
			/// Reads the count straight from the shared dictionary.
			/// </summary>
			internal static int GetSessionCount()
			{
				return IS4usokOk.Count;
			}

			/// <summary>
			/// Closes every channel and empties the dictionary under one hold of the lock, so no
			/// locked helper can verify or remove a session in between. Refresh timers are not
			/// stopped here.
			/// </summary>
			internal static void DisposeAllSessions()
			{
				bool lockTaken = false;
				Dictionary<string, ClientSession> sessions = default(Dictionary<string, ClientSession>);
				try
				{
					Monitor.Enter(sessions = IS4usokOk, ref lockTaken);
					foreach (KeyValuePair<string, ClientSession> item in IS4usokOk)
					{
						item.Value.CloseChannel();
					}
					// Clearing after the loop, not inside it, avoids changing the dictionary while
					// it is enumerated, which would throw.
					IS4usokOk.Clear();
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(sessions);
					}
				}
			}

			/// <summary>
			/// Closes the channel before removing the entry, so a removed session never keeps a
			/// live channel. An unknown key does nothing.
			/// </summary>
			internal static void RemoveSession(string key)
			{
				bool lockTaken = false;
				Dictionary<string, ClientSession> sessions = default(Dictionary<string, ClientSession>);
				try
				{
					Monitor.Enter(sessions = IS4usokOk, ref lockTaken);
					if (IS4usokOk.ContainsKey(key))
					{
						IS4usokOk[key].CloseChannel();
						IS4usokOk.Remove(key);
					}
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(sessions);
					}
				}
			}

			/// <summary>
			/// Drops every entry without closing channels or stopping timers, unlike
			/// DisposeAllSessions.
			/// </summary>
			internal static void ClearSessions()
			{
				bool lockTaken = false;
				Dictionary<string, ClientSession> sessions = default(Dictionary<string, ClientSession>);
				try
				{
					Monitor.Enter(sessions = IS4usokOk, ref lockTaken);
					IS4usokOk.Clear();
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(sessions);
					}
				}
			}

			/// <summary>
			/// Adds without taking the lock. Dictionary.Add throws ArgumentException when key is
			/// already registered.
			/// </summary>
			internal static void RegisterSession(string key, ClientSession session)
			{
				IS4usokOk.Add(key, session);
			}

			/// <summary>
			/// Creates the shared session dictionary once, before any static helper can reach it.
			/// </summary>
			static ClientSession()
			{
				Bootstrapper.Touch();
				IS4usokOk = new Dictionary<string, ClientSession>();
			}

			/// <summary>
			/// ServiceAddress gets a fresh GUID string, which is later passed to the runtime when
			/// the check window lapses. lastCheckTime starts at now, so a new session has a full
			/// intervalSeconds before it needs a good reply.
			/// </summary>
			public ClientSession(ulong licenseId, byte[] extraData, Guid installId, int intervalSeconds, string endpointUrl, int maxRetries, LicenseLoader settings, ILicenseService channel, ChannelFactory<ILicenseService> channelFactory)
			{
				Bootstrapper.Touch();
				ServiceAddress = Guid.NewGuid().ToString();
				this.licenseId = licenseId;
				this.extraData = extraData;
				this.installId = installId;
				this.intervalSeconds = intervalSeconds;
				this.endpointUrl = endpointUrl;
				this.maxRetries = maxRetries;
				this.settings = settings;
				this.channel = channel;
				lastCheckTime = DateTime.Now;
				this.channelFactory = channelFactory;
			}

			/// <summary>
			/// Change(-1, -1) stops further callbacks before disposal. Nulling the field makes
			/// repeat calls do nothing, and any exception from the timer is swallowed.
			/// </summary>
			public void StopRefreshTimer()
			{
				if (refreshTimer != null)
				{
					try
					{
						refreshTimer.Change(-1, -1);
						refreshTimer.Dispose();
						refreshTimer = null;
					}
					catch
					{
					}
				}
			}

			/// <summary>
			/// A faulted channel is aborted, because Close would throw on it; otherwise Close is
			/// tried, and the inner catch aborts if Close throws. The channel field is cleared on
			/// every path, so the next VerifyWithServer calls ReconnectChannel.
			/// </summary>
			internal void CloseChannel()
			{
				IChannel communicationChannel = null;
				try
				{
					try
					{
						if (channel != null)
						{
							communicationChannel = (IChannel)(object)channel;
							if (communicationChannel.State != CommunicationState.Faulted)
							{
								communicationChannel.Close();
							}
							else
							{
								communicationChannel.Abort();
							}
						}
					}
					catch
					{
						if (communicationChannel != null)
						{
							communicationChannel.Abort();
						}
					}
					finally
					{
						channel = null;
					}
				}
				catch
				{
				}
				finally
				{
					channel = null;
				}
			}

			/// <summary>
			/// isClosed stays set while this runs, so VerifyWithServer calls made meanwhile return
			/// early. The existing factory is tried first. If that throws, a new factory is built
			/// from Binding and ServiceHost, with Credential applied when set, and it is kept for
			/// later reconnects. If both attempts fail, channel keeps its old value and isClosed is
			/// still reset.
			/// </summary>
			internal void ReconnectChannel()
			{
				isClosed = true;
				try
				{
					channel = channelFactory.CreateChannel();
				}
				catch
				{
					try
					{
						ChannelFactory<ILicenseService> factory = new ChannelFactory<ILicenseService>(Binding, new EndpointAddress(new Uri(ServiceHost), Array.Empty<AddressHeader>()));
						if (Credential != null)
						{
							factory.Credentials.Windows.ClientCredential = Credential;
						}
						channelFactory = factory;
						channel = channelFactory.CreateChannel();
					}
					catch
					{
					}
				}
				isClosed = false;
			}

			/// <summary>
			/// Holds the dictionary lock through every session's server round trip, so the other
			/// locked helpers wait until all sessions are done.
			/// </summary>
			internal static void NotifyAllSessions(object argument)
			{
				bool lockTaken = false;
				Dictionary<string, ClientSession> sessions = default(Dictionary<string, ClientSession>);
				try
				{
					Monitor.Enter(sessions = IS4usokOk, ref lockTaken);
					foreach (KeyValuePair<string, ClientSession> item in IS4usokOk)
					{
						item.Value.VerifyWithServer(argument);
					}
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(sessions);
					}
				}
			}

			/// <summary>
			/// Verifies only the session under key. An unknown key does nothing.
			/// </summary>
			internal static void NotifySession(object argument, string key)
			{
				bool lockTaken = false;
				Dictionary<string, ClientSession> sessions = default(Dictionary<string, ClientSession>);
				try
				{
					Monitor.Enter(sessions = IS4usokOk, ref lockTaken);
					if (IS4usokOk.ContainsKey(key))
					{
						IS4usokOk[key].VerifyWithServer(argument);
					}
				}
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(sessions);
					}
				}
			}

			/// <summary>
			/// Sends one check to the server and moves lastCheckTime forward when the reply proves
			/// fresh. Whether or not this call succeeded, it then reports a failure if more than
			/// intervalSeconds have passed since the last good reply. It returns at once while a
			/// reconnect is in progress.
			/// </summary>
			internal void VerifyWithServer(object argument)
			{
				if (isClosed)
				{
					return;
				}
				if (channel == null)
				{
					ReconnectChannel();
				}
				if (channel != null)
				{
					try
					{
						byte[] idBytes = BitConverter.GetBytes(licenseId);
						byte[] nonce = new byte[8];
						using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
						{
							generator.GetBytes(nonce);
						}
						// Request layout: byte 0 is the mode, bytes 1–8 the license id, 9–16 the
						// nonce, 17–32 the install id, and the extra data from byte 33 on. For
						// example, 10 bytes of extra data give a 43-byte request.
						byte[] request = new byte[33 + extraData.Length];
						// The mode is 2 only when argument is the boolean true; null, false or any
						// other object gives mode 1.
						if (argument is bool && (bool)argument)
						{
							request[0] = 2;
						}
						else
						{
							request[0] = 1;
						}
						Array.Copy(idBytes, 0, request, 1, 8);
						Array.Copy(nonce, 0, request, 9, 8);
						Array.Copy(installId.ToByteArray(), 0, request, 17, 16);
						Array.Copy(extraData, 0, request, 33, extraData.Length);
						// A null reply, or one shorter than 8 bytes, is ignored and leaves
						// lastCheckTime unchanged.
						byte[] response = channel.EIGwTGOrLkVIf0FnPhJw9iR(request);
						if (response != null && response.Length >= 8)
						{
							byte[] signedResponse = response;
							if (LicenseLoader.VerifyLicense(signedResponse))
							{
								MemoryStream stream = new MemoryStream(signedResponse);
								BinaryReader reader = new BinaryReader(stream);
								stream.Position = 0L;
								// The reply starts with an Int32 signature length, followed by
								// that many signature bytes; the rest is payload. A 100-byte reply
								// with a 64-byte signature yields 100 - 4 - 64 = 32 payload bytes.
								byte[] signature = reader.ReadBytes(reader.ReadInt32());
								byte[] payload = reader.ReadBytes((int)(stream.Length - 4 - signature.Length));
								reader.Close();
								// bcy gets the nonce against payload offset 0 for 8 bytes, and the
								// install id against offset 8 for 16 bytes. lastCheckTime moves
								// only when both calls return true, so a reply without this
								// request's nonce does not count.
								if (HardwareLicenseProvider.BytesEqual(nonce, payload, 0, 0, 8) && HardwareLicenseProvider.BytesEqual(installId.ToByteArray(), payload, 0, 8, 16))
								{
									lastCheckTime = DateTime.Now;
								}
							}
						}
					}
					catch
					{
						// Any failure, including a network fault, drops and rebuilds the channel
						// so the next call starts fresh. The timeout test below still runs.
						try
						{
							CloseChannel();
						}
						catch
						{
						}
						try
						{
							ReconnectChannel();
						}
						catch
						{
						}
					}
				}
				// Example: with intervalSeconds 300, a session whose last accepted reply was 301
				// seconds ago reaches the failure path here, even when this call sent its request.
				if ((DateTime.Now - lastCheckTime).TotalSeconds > intervalSeconds)
				{
					// When that runtime flag is set, the reason is only stored. Otherwise it goes
					// to the handler for the current host mode, and modes other than HDD and
					// ExternalAssembly get neither call.
					if (LicenseRuntime.FJ0dKpu6iOqxwt9vK6.K3ITIjfDgA().NmrTOrmYuB)
					{
						LicenseRuntime.FJ0dKpu6iOqxwt9vK6.K3ITIjfDgA().uKgToLXWkK = MessageKind.VsUBADyfXJ9aa4w81Y.ServerCheckFailed;
					}
					else
					{
						if (LicenseRuntime.FJ0dKpu6iOqxwt9vK6.K3ITIjfDgA().CwpMXNXWQA() == ActionTarget.HostMode.HDD)
						{
							LicenseRuntime.FJ0dKpu6iOqxwt9vK6.K3ITIjfDgA().JpJMovTXVH(MessageKind.VsUBADyfXJ9aa4w81Y.ServerCheckFailed);
						}
						if (LicenseRuntime.FJ0dKpu6iOqxwt9vK6.K3ITIjfDgA().CwpMXNXWQA() == ActionTarget.HostMode.ExternalAssembly)
						{
							LicenseRuntime.FJ0dKpu6iOqxwt9vK6.K3ITIjfDgA().leLME9642A(MessageKind.VsUBADyfXJ9aa4w81Y.ServerCheckFailed);
						}
					}
					// The refresh timer is stopped so it does not drive this check again. The
					// runtime then gets ServiceAddress and its shutdown call, and the licensee is
					// notified with this session's settings.
					StopRefreshTimer();
					LicenseRuntime.FJ0dKpu6iOqxwt9vK6.kmhT0cdZdJ(ServiceAddress);
					LicenseRuntime.FJ0dKpu6iOqxwt9vK6.Nk4T1WMm9g();
					NotifyLicensee(settings);
				}
			}
		}

		/// <summary>
		/// Shared failure tally. With remote settings a checker acts when CurrentCount reaches
		/// Threshold; with local settings any count above zero is enough.
		/// </summary>
		private class UsageCounter
		{
			internal int Threshold;

			internal int CurrentCount;

			public UsageCounter()
			{
				Bootstrapper.Touch();
			}
		}

		/// <summary>
		/// One-shot check fired by checkTimer. It adds its failure to the shared counter and, when
		/// the counter condition holds, records a reason and runs the shutdown steps.
		/// </summary>
		private class AssemblyValidator
		{
			internal static AssemblyValidator Instance;

			internal Timer checkTimer;

			internal UsageCounter counter;

			private bool wasCounted;

			private LicenseLoader settings;

			private Assembly assembly;

			public AssemblyValidator(LicenseLoader settings, Assembly assembly)
			{
				Bootstrapper.Touch();
				this.assembly = assembly;
				this.settings = settings;
			}

			/// <summary>
			/// Disposes the timer if one is set and clears the static Instance.
			/// </summary>
			public void ReleaseInstance()
			{
				if (checkTimer != null)
				{
					checkTimer.Dispose();
				}
				Instance = null;
			}

			/// <summary>
			/// The timer is disposed first so it does not fire again; errors from disposal are
			/// ignored.
			/// </summary>
			internal void CheckAssembly(object state)
			{
				try
				{
					checkTimer.Dispose();
				}
				catch
				{
				}
				// wasCounted keeps repeat calls on the same validator from adding more than one to
				// the shared count.
				if (!wasCounted)
				{
					counter.CurrentCount++;
					wasCounted = true;
				}
				try
				{
					// Example: remote settings with Threshold 3 act only once three checks have
					// been counted; local settings act on the first count.
					if ((settings.IsRemote && counter.Threshold <= counter.CurrentCount) || (!settings.IsRemote && counter.CurrentCount > 0))
					{
						if (settings != null && settings.CheckHardware)
						{
							LicenseRuntime.FJ0dKpu6iOqxwt9vK6.K3ITIjfDgA().Kg7MJHMM47(MessageKind.VsUBADyfXJ9aa4w81Y.HardwareCheckFailed);
						}
						else
						{
							LicenseRuntime.FJ0dKpu6iOqxwt9vK6.K3ITIjfDgA().Kg7MJHMM47(MessageKind.VsUBADyfXJ9aa4w81Y.LicenseExpired);
						}
						if (LicenseRuntime.FJ0dKpu6iOqxwt9vK6.K3ITIjfDgA().CwpMXNXWQA() == ActionTarget.HostMode.HDD)
						{
							LicenseRuntime.FJ0dKpu6iOqxwt9vK6.K3ITIjfDgA().JpJMovTXVH(LicenseRuntime.FJ0dKpu6iOqxwt9vK6.K3ITIjfDgA().y5uMnipjmM());
						}
						if (LicenseRuntime.FJ0dKpu6iOqxwt9vK6.K3ITIjfDgA().CwpMXNXWQA() == ActionTarget.HostMode.ExternalAssembly)
						{
							LicenseRuntime.FJ0dKpu6iOqxwt9vK6.K3ITIjfDgA().leLME9642A(LicenseRuntime.FJ0dKpu6iOqxwt9vK6.K3ITIjfDgA().y5uMnipjmM());
						}
						// The notice is shown only when AllowBackup is set. When AllowCopy is also
						// set and ReminderEnabled is true, a reminder timer starts first, with delay ReminderDueTime and a
						// 30-second period.
						if (settings.AllowBackup)
						{
							if (settings.AllowCopy)
							{
								if (ReminderEnabled)
								{
									ReminderTimerHandler.reminderTimer = new Timer(new ReminderTimerHandler().OnReminderTick, null, ReminderDueTime, 30000);
								}
								try
								{
									EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
								}
								catch
								{
								}
							}
							string text = settings.ActivationText;
							ShowMessage(text);
						}
						// The runtime shutdown call runs whether or not a notice was shown.
						LicenseRuntime.FJ0dKpu6iOqxwt9vK6.ImiTD4V5Iq();
						if (settings.AllowCopy)
						{
							try
							{
								SendHostCommand(GetHostWindow(), 1);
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

			static AssemblyValidator()
			{
				Bootstrapper.Touch();
			}
		}

		/// <summary>
		/// Reminder timer started before a notice. On its first tick it disposes itself, then
		/// repeats the runtime shutdown call and the bdz step.
		/// </summary>
		private class ReminderTimerHandler
		{
			internal static Timer reminderTimer;

			public ReminderTimerHandler()
			{
				Bootstrapper.Touch();
			}

			internal void OnReminderTick(object state)
			{
				reminderTimer.Dispose();
				LicenseRuntime.FJ0dKpu6iOqxwt9vK6.ImiTD4V5Iq();
				try
				{
					SendHostCommand(GetHostWindow(), 1);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Timer-driven check that the stored date has not reached settings.ExpiryDate.
		/// </summary>
		private class DateExpiryChecker
		{
			internal static DateExpiryChecker Instance;

			internal Timer checkTimer;

			internal UsageCounter counter;

			private bool wasCounted;

			private LicenseLoader settings;

			private LicenseData state;

			private Type targetType;

			private byte[] firstBlob;

			private byte[] secondBlob;

			/// <summary>
			/// The empty arrays are replaced at once by the arguments, so the fields hold whatever
			/// was passed, null included.
			/// </summary>
			public DateExpiryChecker(LicenseLoader settings, LicenseData state, Type targetType, byte[] firstBlob, byte[] secondBlob)
			{
				Bootstrapper.Touch();
				this.firstBlob = new byte[0];
				this.secondBlob = new byte[0];
				this.settings = settings;
				this.state = state;
				this.targetType = targetType;
				this.firstBlob = firstBlob;
				this.secondBlob = secondBlob;
			}

			public void ReleaseInstance()
			{
				if (checkTimer != null)
				{
					checkTimer.Dispose();
				}
				Instance = null;
			}

			/// <summary>
			/// Holds the shared baa lock for the whole check, so this checker and the day-count
			/// checker do not update and save state at the same time.
			/// </summary>
			internal void OnDateCheckTick(object argument)
			{
				string text = null;
				bool lockTaken = false;
				object syncRoot = default(object);
				try
				{
					Monitor.Enter(syncRoot = baa, ref lockTaken);
					// When now is at or past the stored date, the stored date moves to now and is
					// saved through bdr, so it only ever moves forward. If the clock is set back,
					// the later stored date stays in force.
					if (DateTime.Compare(DateTime.Now, state.IssuedAt) >= 0)
					{
						state.IssuedAt = DateTime.Now;
						bdr(ref state, targetType, true, null);
					}
					// Example: a stored date one day before ExpiryDate returns here; a stored date
					// equal to ExpiryDate goes on to counting.
					if (state.IssuedAt < settings.ExpiryDate)
					{
						return;
					}
					if (!wasCounted)
					{
						counter.CurrentCount++;
						wasCounted = true;
					}
					// This is the AssemblyValidator trigger in negative form: return unless the
					// settings are remote with the count at Threshold, or local with the count
					// above zero.
					if ((!settings.IsRemote || counter.Threshold > counter.CurrentCount) && (settings.IsRemote || counter.CurrentCount <= 0))
					{
						return;
					}
					try
					{
						if (settings != null && settings.CheckHardware)
						{
							LicenseRuntime.FJ0dKpu6iOqxwt9vK6.K3ITIjfDgA().Kg7MJHMM47(MessageKind.VsUBADyfXJ9aa4w81Y.HardwareCheckFailed);
						}
						else
						{
							LicenseRuntime.FJ0dKpu6iOqxwt9vK6.K3ITIjfDgA().Kg7MJHMM47(MessageKind.VsUBADyfXJ9aa4w81Y.LicenseExpired);
						}
						if (LicenseRuntime.FJ0dKpu6iOqxwt9vK6.K3ITIjfDgA().CwpMXNXWQA() == ActionTarget.HostMode.HDD)
						{
							LicenseRuntime.FJ0dKpu6iOqxwt9vK6.K3ITIjfDgA().JpJMovTXVH(LicenseRuntime.FJ0dKpu6iOqxwt9vK6.K3ITIjfDgA().y5uMnipjmM());
						}
						if (LicenseRuntime.FJ0dKpu6iOqxwt9vK6.K3ITIjfDgA().CwpMXNXWQA() == ActionTarget.HostMode.ExternalAssembly)
						{
							LicenseRuntime.FJ0dKpu6iOqxwt9vK6.K3ITIjfDgA().leLME9642A(LicenseRuntime.FJ0dKpu6iOqxwt9vK6.K3ITIjfDgA().y5uMnipjmM());
						}
						// Disposing the timer stops later ticks once the failure has been acted
						// on.
						checkTimer.Dispose();
						if (settings.AllowSave)
						{
							text = settings.BodyText;
							// The expiry date and the current time fill their tokens in the notice
							// body, formatted with the current culture.
							text = text.Replace(ReplaceTokens.ConfigKey19, settings.ExpiryDate.ToString());
							text = text.Replace(ReplaceTokens.ConfigKey20, DateTime.Now.ToString());
							if (settings.AllowCopy)
							{
								if (ReminderEnabled)
								{
									ReminderTimerHandler.reminderTimer = new Timer(new ReminderTimerHandler().OnReminderTick, null, ReminderDueTime, 30000);
								}
								try
								{
									EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
								}
								catch
								{
								}
							}
							ShowMessage(text);
						}
						LicenseRuntime.FJ0dKpu6iOqxwt9vK6.ImiTD4V5Iq();
						if (settings.AllowCopy)
						{
							try
							{
								SendHostCommand(GetHostWindow(), 1);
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
				Bootstrapper.Touch();
			}
		}

		/// <summary>
		/// Timer-driven check that counts the days of use in state.Version and fails once they
		/// exceed settings.MaxAttempts.
		/// </summary>
		private class DayCountExpiryChecker
		{
			internal static DayCountExpiryChecker Instance;

			internal Timer checkTimer;

			private LicenseLoader settings;

			private LicenseData state;

			internal UsageCounter counter;

			private bool wasCounted;

			private Type targetType;

			private byte[] firstBlob;

			private byte[] secondBlob;

			public DayCountExpiryChecker(LicenseLoader settings, LicenseData state, Type targetType, byte[] firstBlob, byte[] secondBlob)
			{
				Bootstrapper.Touch();
				this.firstBlob = new byte[0];
				this.secondBlob = new byte[0];
				this.settings = settings;
				this.state = state;
				this.targetType = targetType;
				this.firstBlob = firstBlob;
				this.secondBlob = secondBlob;
			}

			public void ReleaseInstance()
			{
				if (checkTimer != null)
				{
					checkTimer.Dispose();
				}
				Instance = null;
			}

			internal void OnDayCheckTick(object argument)
			{
				bool lockTaken = false;
				object syncRoot = default(object);
				try
				{
					Monitor.Enter(syncRoot = baa, ref lockTaken);
					// Adding the whole days elapsed since LastCheckedAt changes the value only
					// when at least a day has passed, so ticks within the same day skip the update
					// and save.
					int usedDays = state.Version;
					if (usedDays != state.Version + Math.Abs(DateTime.Now.Subtract(state.LastCheckedAt).Days))
					{
						DateTime now = DateTime.Now;
						// Days are added only when the clock is later than LastCheckedAt, and
						// LastCheckedAt is reset to now either way. A clock set back therefore
						// restarts the measure without taking days off. Example: Version 5, last
						// check 2 days 3 hours ago, gives Version 7.
						if (now.CompareTo(state.LastCheckedAt) > 0)
						{
							state.Version += Math.Abs(DateTime.Now.Subtract(state.LastCheckedAt).Days);
						}
						state.LastCheckedAt = DateTime.Now;
						// The new count goes to the runtime and is saved through bdr before the
						// limit test.
						LicenseRuntime.FJ0dKpu6iOqxwt9vK6.K3ITIjfDgA().KkaMHSysAc(state.Version);
						bdr(ref state, targetType, true, null);
					}
					// Use is allowed up to and including MaxAttempts days; with MaxAttempts 30,
					// the check fails from day 31.
					if (state.Version <= settings.MaxAttempts)
					{
						return;
					}
					if (!wasCounted)
					{
						counter.CurrentCount++;
						wasCounted = true;
					}
					if ((!settings.IsRemote || counter.Threshold > counter.CurrentCount) && (settings.IsRemote || counter.CurrentCount <= 0))
					{
						return;
					}
					try
					{
						if (settings != null && settings.CheckHardware)
						{
							LicenseRuntime.FJ0dKpu6iOqxwt9vK6.K3ITIjfDgA().Kg7MJHMM47(MessageKind.VsUBADyfXJ9aa4w81Y.HardwareCheckFailed);
						}
						else
						{
							LicenseRuntime.FJ0dKpu6iOqxwt9vK6.K3ITIjfDgA().Kg7MJHMM47(MessageKind.VsUBADyfXJ9aa4w81Y.LicenseExpired);
						}
						if (LicenseRuntime.FJ0dKpu6iOqxwt9vK6.K3ITIjfDgA().CwpMXNXWQA() == ActionTarget.HostMode.HDD)
						{
							LicenseRuntime.FJ0dKpu6iOqxwt9vK6.K3ITIjfDgA().JpJMovTXVH(LicenseRuntime.FJ0dKpu6iOqxwt9vK6.K3ITIjfDgA().y5uMnipjmM());
						}
						if (LicenseRuntime.FJ0dKpu6iOqxwt9vK6.K3ITIjfDgA().CwpMXNXWQA() == ActionTarget.HostMode.ExternalAssembly)
						{
							LicenseRuntime.FJ0dKpu6iOqxwt9vK6.K3ITIjfDgA().leLME9642A(LicenseRuntime.FJ0dKpu6iOqxwt9vK6.K3ITIjfDgA().y5uMnipjmM());
						}
						checkTimer.Dispose();
						if (settings.AllowShare)
						{
							// Remaining days are clamped at zero for the notice. With MaxAttempts
							// 30 and Version 33, the text shows 33 used, 30 allowed and 0 left.
							int num = settings.MaxAttempts - state.Version;
							if (num < 0)
							{
								num = 0;
							}
							string text = settings.Product;
							text = text.Replace(ReplaceTokens.ConfigKey15, state.Version.ToString());
							text = text.Replace(ReplaceTokens.ConfigKey18, settings.MaxAttempts.ToString());
							text = text.Replace(ReplaceTokens.ConfigKey16, num.ToString());
							if (settings.AllowCopy)
							{
								if (ReminderEnabled)
								{
									ReminderTimerHandler.reminderTimer = new Timer(new ReminderTimerHandler().OnReminderTick, null, ReminderDueTime, 30000);
								}
								try
								{
									EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
								}
								catch
								{
								}
							}
							ShowMessage(text);
						}
						LicenseRuntime.FJ0dKpu6iOqxwt9vK6.ImiTD4V5Iq();
						if (settings.AllowCopy)
						{
							try
							{
								SendHostCommand(GetHostWindow(), 1);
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
				finally
				{
					if (lockTaken)
					{
						Monitor.Exit(syncRoot);
					}
				}
			}

			static DayCountExpiryChecker()
			{
				Bootstrapper.Touch();
			}
		}

		private partial class ExpiryWatcher
		{
			internal static ExpiryWatcher Instance;

			internal Timer timer;

			private LicenseLoader settings;

			private LicenseData state;

			internal UsageCounter counter;

			private bool wasCounted;

			private Type targetType;

			private byte[] firstBlob;

			private byte[] secondBlob;

			/// <summary>
			/// Disposes the timer if one is set and clears the static Instance.
			/// </summary>
			public void ReleaseInstance()
			{
				if (timer != null)
				{
					timer.Dispose();
				}
				Instance = null;
			}

			/// <summary>
			/// The empty arrays are replaced at once by the arguments, so the fields hold whatever
			/// was passed, null included.
			/// </summary>
			public ExpiryWatcher(LicenseLoader settings, LicenseData state, Type targetType, byte[] firstBlob, byte[] secondBlob)
			{
				Bootstrapper.Touch();
				this.firstBlob = new byte[0];
				this.secondBlob = new byte[0];
				this.settings = settings;
				this.state = state;
				this.targetType = targetType;
				this.firstBlob = firstBlob;
				this.secondBlob = secondBlob;
			}
		}
	}
}
