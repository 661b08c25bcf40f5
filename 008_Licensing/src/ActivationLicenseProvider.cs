/*
 * Activates and loads licenses for a LicenseProvider. Activation builds a request from a fresh
 * 8-byte random nonce and a key string and sends it through ActivationHandler endpoints or a
 * net.tcp WCF channel. The reply must pass a signature check and echo the nonce; a heartbeat or
 * renew timer then starts, using the subscription id and interval read from the reply. Failed
 * outcomes are sorted into Rejected and Invalid, and unless silent they show a message and may end
 * the process. RefreshLicense gathers stored license data from the registry, the assembly folder,
 * drives and common application data, and writes recomputed keys back when no usable stored ones
 * were found.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using Timer = System.Threading.Timer;

namespace Licensing
{
	internal partial class ActivationLicenseProvider : LicenseProvider
	{
		/// <summary>
		/// Runs the xorshift128 step (shifts 11, 19, 8) on local copies of the four shared state
		/// words and emits each new word as four little-endian bytes. The advanced state is written
		/// back at the end, so later calls to any of the generator methods continue the same
		/// sequence.
		/// </summary>
		internal void FillRandomBytes(byte[] buffer)
		{
			uint num = xorState0;
			uint num2 = xorState1;
			uint num3 = xorState2;
			uint num4 = xorState3;
			int i = 0;
			// The bound is Length - 3, so the loop runs only while four whole bytes still fit. For
			// a 10-byte buffer, i = 0 and i = 4 pass (both < 7), and the loop leaves i = 8 for the
			// tail.
			int num5 = buffer.Length - 3;
			uint num6;
			while (i < num5)
			{
				num6 = (num ^ (num << 11));
				num = num2;
				num2 = num3;
				num3 = num4;
				num4 = num4 ^ (num4 >> 19) ^ (num6 ^ (num6 >> 8));
				buffer[i++] = (byte)num4;
				buffer[i++] = (byte)(num4 >> 8);
				buffer[i++] = (byte)(num4 >> 16);
				buffer[i++] = (byte)(num4 >> 24);
			}
			// The tail takes one more step for the 1 to 3 leftover bytes and drops the unused high
			// bytes of that word. An empty buffer gives a bound of -3, so neither part runs and
			// the state is unchanged.
			if (i < buffer.Length)
			{
				num6 = (num ^ (num << 11));
				num = num2;
				num2 = num3;
				num3 = num4;
				num4 = num4 ^ (num4 >> 19) ^ (num6 ^ (num6 >> 8));
				buffer[i++] = (byte)num4;
				if (i < buffer.Length)
				{
					buffer[i++] = (byte)(num4 >> 8);
					if (i < buffer.Length)
					{
						buffer[i++] = (byte)(num4 >> 16);
						if (i < buffer.Length)
						{
							buffer[i] = (byte)(num4 >> 24);
						}
					}
				}
			}
			xorState0 = num;
			xorState1 = num2;
			xorState2 = num3;
			xorState3 = num4;
		}

		/// <summary>
		/// Takes a single generator step and returns the full new fourth word, which also becomes
		/// the stored state.
		/// </summary>
		internal uint NextRandomUInt()
		{
			uint num = xorState0 ^ (xorState0 << 11);
			xorState0 = xorState1;
			xorState1 = xorState2;
			xorState2 = xorState3;
			return xorState3 = (xorState3 ^ (xorState3 >> 19) ^ (num ^ (num >> 8)));
		}

		internal int NextRandomInt()
		{
			uint num = xorState0 ^ (xorState0 << 11);
			xorState0 = xorState1;
			xorState1 = xorState2;
			xorState2 = xorState3;
			// Masking off the sign bit keeps the result in 0..int.MaxValue. For example, a new
			// word of 0x80000005 returns 5.
			return 2147483647 & (int)(xorState3 = (xorState3 ^ (xorState3 >> 19) ^ (num ^ (num >> 8))));
		}

		/// <summary>
		/// Hands out the bits of one generated word from the most significant bit downward and
		/// returns true when the bit is 0. A mask of 1 means the lowest bit has been used, so a new
		/// word is drawn and its top bit tested. That gives 32 answers per word.
		/// </summary>
		internal bool NextRandomBool()
		{
			if (bitMask == 1)
			{
				uint num = xorState0 ^ (xorState0 << 11);
				xorState0 = xorState1;
				xorState1 = xorState2;
				xorState2 = xorState3;
				bitBuffer = (xorState3 = (xorState3 ^ (xorState3 >> 19) ^ (num ^ (num >> 8))));
				bitMask = 2147483648u;
				return (bitBuffer & bitMask) == 0;
			}
			// The mask shifts before the test, so after 0x80000000 the next call tests bit 30 with
			// mask 0x40000000.
			return (bitBuffer & (bitMask >>= 1)) == 0;
		}

		/// <summary>
		/// File times count in 100-ns ticks, so 10,000,000 is one second. Math.Abs makes a
		/// difference in either direction count. A reading within one second of the previous check
		/// ends the process with exit code 1; otherwise the current time becomes the new reference.
		/// </summary>
		private static void TerminateOnClockRollback(object sender, System.Timers.ElapsedEventArgs e)
		{
			if (Math.Abs(DateTime.Now.ToFileTimeUtc() - lastCheckTime.ToFileTimeUtc()) < 10000000)
			{
				TerminateProcess(GetCurrentProcess(), 1);
			}
			lastCheckTime = DateTime.Now;
		}

		/// <summary>
		/// Returns false rather than throwing when either range would run past the end of its
		/// array. The activation paths call it with offsets 0 and 1 so that the reply's status byte
		/// is skipped before the nonce is compared.
		/// </summary>
		private static bool BytesEqualAt(byte[] left, byte[] right, int leftOffset, int rightOffset, int count)
		{
			if (leftOffset + count > left.Length || rightOffset + count > right.Length)
			{
				return false;
			}
			for (int i = 0; i < count; i++)
			{
				if (left[leftOffset + i] != right[rightOffset + i])
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Handles Invalid outcomes. With ValidateMode set it shows MessageUpgrade, first starting
		/// the watchdog timer when WatchdogEnabled and disabling the main window if ValidateModule
		/// is also set. The heartbeat is shut down in every case. With ValidateModule the process
		/// is then terminated with exit code 1; exceptions from the window and terminate calls are
		/// swallowed.
		/// </summary>
		private static void HandleLicenseFailure(LicenseData2 settings)
		{
			if (settings.ValidateMode)
			{
				string messageUpgrade = settings.MessageUpgrade;
				if (settings.ValidateModule)
				{
					if (WatchdogEnabled)
					{
						ExpiryWatchdog.RestartTimer = new Timer((TimerCallback)new ExpiryWatchdog().OnRestartElapsed, (object)null, WatchdogDelay, 30000);
					}
					try
					{
						EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
					}
					catch
					{
					}
				}
				ShowMessage(messageUpgrade);
			}
			// Runs whether or not a message was shown, so the heartbeat stops even when
			// ValidateMode is off.
			LicenseRuntime.Heartbeat.Shutdown();
			if (!settings.ValidateModule)
			{
				return;
			}
			try
			{
				TerminateProcess(GetCurrentProcess(), 1);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Handles Rejected outcomes with the same sequence as HandleLicenseFailure, but it is
		/// gated by ValidateBuild and shows MessageFooter.
		/// </summary>
		private static void HandleLicenseWarning(LicenseData2 settings)
		{
			if (settings.ValidateBuild)
			{
				string messageFooter = settings.MessageFooter;
				if (settings.ValidateModule)
				{
					if (WatchdogEnabled)
					{
						ExpiryWatchdog.RestartTimer = new Timer((TimerCallback)new ExpiryWatchdog().OnRestartElapsed, (object)null, WatchdogDelay, 30000);
					}
					try
					{
						EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
					}
					catch
					{
					}
				}
				ShowMessage(messageFooter);
			}
			LicenseRuntime.Heartbeat.Shutdown();
			if (!settings.ValidateModule)
			{
				return;
			}
			try
			{
				TerminateProcess(GetCurrentProcess(), 1);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Request layout: byte 0 is 0, bytes 1–8 are the nonce, byte 9 is the key's byte length,
		/// bytes 10–13 are the payload length as Int32, then the key bytes and then the payload. A
		/// 29-character key is 58 UTF-16 bytes, so with a 20-byte payload the request is 14 + 58 +
		/// 20 = 92 bytes.
		/// </summary>
		internal static bool TryStartLicenseSession(byte[] key, byte[] vector, byte[] payload, LicenseData2 serviceSettings, LicenseData2 settings, ref LicenseStatus.ValidationStatus status, bool silent)
		{
			try
			{
				// Settings that name no activation service use the exe's setting (this machine's stand-in here).
				if (serviceSettings.ContactUrl.Length == 0)
					serviceSettings.ContactUrl = System.Configuration.ConfigurationManager.AppSettings["LicenseActivationUrl"] ?? "";
				// The nonce comes from the cryptographic generator; its ulong form is passed on to
				// the heartbeat.
				RandomNumberGenerator random = RandomNumberGenerator.Create();
				byte[] array = new byte[8];
				random.GetBytes(array);
				ulong num = BitConverter.ToUInt64(array, 0);
				// The key defaults to the backup key string and is replaced by GetKeyPrefix's
				// result unless that is null, empty or "?unknown". A key over 255 bytes makes
				// Convert.ToByte throw, which ends in the Invalid catch.
				byte[] bytes = Encoding.Unicode.GetBytes(ComputeLicenseKeyBackup(true, true, true, true, true, true, true));
				string text = GetKeyPrefix();
				if (text != null && text.Length > 0 && text != "?unknown")
				{
					bytes = Encoding.Unicode.GetBytes(text);
				}
				byte[] bytes2 = BitConverter.GetBytes(payload.Length);
				byte[] array2 = new byte[14 + bytes.Length + payload.Length];
				array2[0] = 0;
				Array.Copy(array, 0, array2, 1, 8);
				array2[9] = Convert.ToByte(bytes.Length);
				Array.Copy(bytes2, 0, array2, 10, 4);
				Array.Copy(bytes, 0, array2, 14, bytes.Length);
				Array.Copy(payload, 0, array2, 14 + bytes.Length, payload.Length);
				byte[] array3 = null;
				string endpoint = serviceSettings.ContactUrl;
				// The list form is used only when "; " appears after index 0. The string is then
				// split on ';' and each trimmed entry is tried in order. The first non-empty reply
				// wins, and its endpoint is kept for the heartbeat.
				if (serviceSettings.ContactUrl.IndexOf("; ") > 0)
				{
					string[] array4 = serviceSettings.ContactUrl.Split(new char[1] { ';' });
					Exception ex = null;
					string[] array5 = array4;
					foreach (string text2 in array5)
					{
						try
						{
							string text3 = text2.Trim();
							ActivationHandler handler = new ActivationHandler(text3);
							array3 = handler.RequestActivation(array2);
							if (array3 != null && array3.Length > 0)
							{
								endpoint = text3;
								break;
							}
						}
						catch (Exception ex2)
						{
							ex = ex2;
						}
					}
					// The exception is rethrown only when no endpoint answered and at least one
					// threw; the last exception caught is the one kept.
					if ((array3 == null || array3.Length == 0) && ex != null)
					{
						throw ex;
					}
				}
				else
				{
					ActivationHandler handler2 = new ActivationHandler(serviceSettings.ContactUrl);
					array3 = handler2.RequestActivation(array2);
				}
				// A reply whose first byte is 1 means rejection, and it is tested before
				// decryption.
				if (array3 != null && array3.Length > 0 && array3[0] == 1)
				{
					status = LicenseStatus.ValidationStatus.Rejected;
					if (!silent)
					{
						HandleLicenseWarning(settings);
					}
					return false;
				}
				if (array3 == null || array3.Length == 0)
				{
					status = LicenseStatus.ValidationStatus.Invalid;
					if (!silent)
					{
						HandleLicenseFailure(settings);
					}
					return false;
				}
				// A non-empty reply is decrypted in CBC mode with the caller's key and IV. Bad
				// padding or a wrong length makes FlushFinalBlock throw, which lands in the
				// Invalid catch.
				byte[] array6 = new byte[0];
				SymmetricAlgorithm symmetricAlgorithm = Support.AppHelpers.CreateSymmetricAlgorithm();
				symmetricAlgorithm.Mode = CipherMode.CBC;
				ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(key, vector);
				MemoryStream memoryStream = new MemoryStream();
				CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
				cryptoStream.Write(array3, 0, array3.Length);
				cryptoStream.FlushFinalBlock();
				array6 = memoryStream.ToArray();
				memoryStream.Close();
				cryptoStream.Close();
				// After VerifyPackage passes, the decrypted bytes hold an Int32 length N, then N
				// bytes, then the body. For a 100-byte package with N = 40, the body is 100 - 4 -
				// 40 = 56 bytes.
				if (settings.VerifyPackage(array6))
				{
					MemoryStream input = new MemoryStream(array6);
					BinaryReader binaryReader = new BinaryReader(input);
					input.Position = 0L;
					byte[] buffer = binaryReader.ReadBytes(binaryReader.ReadInt32());
					byte[] array7 = binaryReader.ReadBytes((int)(input.Length - 4 - buffer.Length));
					binaryReader.Close();
					// Body layout: byte 0 is the status (0 means accepted), bytes 1–8 are the
					// echoed nonce, 9–24 the subscription Guid, 25–28 an Int32, and 29–32 the
					// heartbeat interval in seconds. A body shorter than 33 bytes throws and ends
					// as Invalid.
					if (array7.Length > 0 && array7[0] == 0)
					{
						// A nonce mismatch counts as Invalid and goes to the failure handler. A
						// nonzero status counts as Rejected and goes to the warning handler.
						if (BytesEqualAt(array, array7, 0, 1, 8))
						{
							byte[] array8 = new byte[16];
							Array.Copy(array7, 9, array8, 0, 16);
							Guid curSubscriptionId = new Guid(array8);
							int num2 = BitConverter.ToInt32(array7, 25);
							int num3 = BitConverter.ToInt32(array7, 29);
							// Only one LicenseHeartbeat instance is kept, so the old timer is
							// stopped before the new instance replaces it.
							if (LicenseHeartbeat.Instance != null)
							{
								LicenseHeartbeat.Instance.StopTimer();
							}
							LicenseHeartbeat.Instance = new LicenseHeartbeat(num, bytes, curSubscriptionId, num2, endpoint, num3, settings);
							// The interval converts from seconds to milliseconds for both the
							// first delay and the period; 300 gives a beat every 300,000 ms. An
							// interval of 0 fires once at once and does not repeat. Negative
							// values throw and are caught as Invalid.
							LicenseHeartbeat.Instance.HeartbeatTimer = new Timer((TimerCallback)LicenseHeartbeat.Instance.OnHeartbeatElapsed, (object)null, num3 * 1000, num3 * 1000);
							return true;
						}
						status = LicenseStatus.ValidationStatus.Invalid;
						if (!silent)
						{
							HandleLicenseFailure(settings);
						}
						return false;
					}
					status = LicenseStatus.ValidationStatus.Rejected;
					if (!silent)
					{
						HandleLicenseWarning(settings);
					}
					return false;
				}
				status = LicenseStatus.ValidationStatus.Invalid;
				if (!silent)
				{
					HandleLicenseFailure(settings);
				}
				return false;
			}
			catch (Exception)
			{
				status = LicenseStatus.ValidationStatus.Invalid;
				if (!silent)
				{
					HandleLicenseFailure(settings);
				}
				return false;
			}
		}

		/// <summary>
		/// Sends a final heartbeat with the argument true to every RemoteLicense session on process
		/// exit; errors are swallowed because nothing can be reported at that point.
		/// </summary>
		private static void OnProcessExit(object sender, EventArgs e)
		{
			try
			{
				RemoteLicense.SendHeartbeatToAll(true);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Uses the same nonce and key choice as TryStartLicenseSession, but the request carries
		/// the machine name instead of a payload: byte 0 is 0, bytes 1–8 the nonce, byte 9 the key
		/// length, the key, one length byte, then the UTF-16 name. A 58-byte key and "PC01" give 11
		/// + 58 + 8 = 77 bytes. The reply is checked with VerifyResponse without decryption and
		/// parsed with the same layout.
		/// </summary>
		internal static bool TryActivateOverService(byte[] key, byte[] vector, LicenseData2 serviceSettings, LicenseData2 settings, ref LicenseStatus.ValidationStatus status, bool silent, bool restart, out string sessionId, SecurityMode securityMode, NetworkCredential credential)
		{
			sessionId = "";
			try
			{
				// The static flag stops repeated calls from attaching the exit handler again.
				if (!exitHandlerAttached)
				{
					exitHandlerAttached = true;
					AppDomain.CurrentDomain.ProcessExit += OnProcessExit;
				}
				RandomNumberGenerator random = RandomNumberGenerator.Create();
				byte[] array = new byte[8];
				random.GetBytes(array);
				ulong num = BitConverter.ToUInt64(array, 0);
				byte[] array2 = Encoding.Unicode.GetBytes(ComputeLicenseKeyBackup(true, true, true, true, true, true, true));
				string text = GetKeyPrefix();
				if (text != null && text.Length > 0 && text != "?unknown")
				{
					array2 = Encoding.Unicode.GetBytes(text);
				}
				byte[] bytes = Encoding.Unicode.GetBytes(Environment.MachineName);
				byte[] array3 = new byte[11 + array2.Length + bytes.Length];
				array3[0] = 0;
				Array.Copy(array, 0, array3, 1, 8);
				array3[9] = Convert.ToByte(array2.Length);
				Array.Copy(array2, 0, array3, 10, array2.Length);
				array3[10 + array2.Length] = Convert.ToByte(bytes.Length);
				Array.Copy(bytes, 0, array3, 11 + array2.Length, bytes.Length);
				// SupportUrl must be an absolute URI; otherwise the Uri constructor throws and the
				// result is Invalid.
				EndpointAddress address = new EndpointAddress(new Uri(serviceSettings.SupportUrl));
				NetTcpBinding binding = new NetTcpBinding(securityMode);
				binding.MaxConnections = 4500;
				ChannelFactory<ILicenseChannel> channelFactory = new ChannelFactory<ILicenseChannel>(binding, address);
				// A Windows credential is set only when one is given; otherwise the factory keeps
				// its default.
				if (credential != null)
				{
					channelFactory.Credentials.Windows.ClientCredential = credential;
				}
				ILicenseChannel obj = channelFactory.CreateChannel();
				byte[] array4 = obj.Activate(array3);
				if (array4 != null && array4.Length > 0 && array4[0] == 1)
				{
					status = LicenseStatus.ValidationStatus.Rejected;
					if (!silent)
					{
						HandleLicenseWarning(settings);
					}
					return false;
				}
				if (array4 == null || array4.Length == 0)
				{
					status = LicenseStatus.ValidationStatus.Invalid;
					if (!silent)
					{
						HandleLicenseFailure(settings);
					}
					return false;
				}
				byte[] array5 = array4;
				MemoryStream memoryStream;
				BinaryReader binaryReader;
				byte[] buffer;
				byte[] array6;
				if (LicenseData2.VerifyResponse(array5))
				{
					memoryStream = new MemoryStream(array5);
					binaryReader = new BinaryReader(memoryStream);
					memoryStream.Position = 0L;
					buffer = binaryReader.ReadBytes(binaryReader.ReadInt32());
					array6 = binaryReader.ReadBytes((int)(memoryStream.Length - 4 - buffer.Length));
					binaryReader.Close();
					if (array6.Length > 0 && array6[0] == 0)
					{
						if (BytesEqualAt(array, array6, 0, 1, 8))
						{
							byte[] array7 = new byte[16];
							Array.Copy(array6, 9, array7, 0, 16);
							Guid curSubscriptionId = new Guid(array7);
							int num2 = BitConverter.ToInt32(array6, 25);
							int num3 = BitConverter.ToInt32(array6, 29);
							// With restart set, existing sessions are refreshed before the new
							// session is added.
							if (restart)
							{
								RemoteLicense.RefreshAll();
							}
							// On success the session takes over the channel and factory. It also
							// keeps its own endpoint, a binding with the same security mode and
							// connection limit, and the credential.
							RemoteLicense session = new RemoteLicense(num, array2, curSubscriptionId, num2, serviceSettings.SupportUrl, num3, settings, obj, channelFactory);
							session.Endpoint = serviceSettings.SupportUrl;
							session.Binding = new NetTcpBinding(securityMode);
							session.Binding.MaxConnections = 4500;
							session.Credential = credential;
							RemoteLicense.AddSession(session.SessionId, session);
							// The renew timer uses the same seconds-to-milliseconds conversion as
							// the heartbeat timer.
							session.RenewTimer = new Timer((TimerCallback)session.SendHeartbeat, (object)null, num3 * 1000, num3 * 1000);
							sessionId = session.SessionId;
							return true;
						}
						status = LicenseStatus.ValidationStatus.Invalid;
						if (!silent)
						{
							HandleLicenseFailure(settings);
						}
						return false;
					}
					status = LicenseStatus.ValidationStatus.Rejected;
					if (!silent)
					{
						HandleLicenseWarning(settings);
					}
					return false;
				}
				status = LicenseStatus.ValidationStatus.Invalid;
				if (!silent)
				{
					HandleLicenseFailure(settings);
				}
				return false;
			}
			catch (Exception)
			{
				status = LicenseStatus.ValidationStatus.Invalid;
				if (!silent)
				{
					HandleLicenseFailure(settings);
				}
				return false;
			}
		}

		private static void RunBackgroundRefresh(object sender, DoWorkEventArgs e)
		{
			RefreshLicense(force: true);
		}

		/// <summary>
		/// Without force it runs once per process. Sources are read in this order: registry,
		/// assembly folder and drives, common application data. Each source replaces the current
		/// data only when its ModuleMask is higher. Stored keys are reused when present; otherwise
		/// they are recomputed and stored again.
		/// </summary>
		internal static void RefreshLicense(bool force)
		{
			if (storeLoaded && !force)
			{
				return;
			}
			// The flag is set before loading, so later non-forced calls return at once even if
			// loading fails.
			storeLoaded = true;
			string text = "";
			bool flag = false;
			LicenseData data = null;
			try
			{
				text = GetLicenseName(false);
				ReadLicenseFromRegistry(ref data, null, text);
				LoadLicenseFromAssembly(ref data, typeof(ActivationLicenseProvider), text);
				ReadLicenseFromCommonData(ref data, null, text);
				// A forced call never reuses stored keys. CompanyName must hold three
				// backslash-separated keys, and Email holds Base64 of UTF-16 text. Fewer than
				// three parts or bad Base64 throws, the exception is swallowed, and flag stays
				// false, which leads to recomputation.
				if (!force && data != null && data.CompanyName != null && data.CompanyName.Length > 0)
				{
					string[] array = data.CompanyName.Split(new char[1] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
					CachedSerialKey = array[0].Trim();
					CachedSerialKeyAlt = array[1].Trim();
					CachedSerialKeyBackup = array[2].Trim();
					licenseeName = Encoding.Unicode.GetString(Convert.FromBase64String(data.Email));
					flag = true;
				}
			}
			catch
			{
			}
			// When GetIntegrityCode returns this value, the stored keys are discarded and
			// recomputed.
			if (GetIntegrityCode() == 1718264361)
			{
				flag = false;
			}
			// The licensee name becomes the first non-empty value of overrideKey, diskSerialCache
			// and defaultKey. If all three are empty it keeps its previous value.
			if (!flag)
			{
				CachedSerialKey = ComputeLicenseKey(true, true, true, true, true, true, false);
				CachedSerialKeyAlt = ComputeLicenseKeyAlt(true, true, true, true, true, true, false);
				CachedSerialKeyBackup = ComputeLicenseKeyBackup(true, true, true, true, true, true, false);
				if (overrideKey != null && overrideKey.Length > 0)
				{
					licenseeName = overrideKey;
				}
				else if (diskSerialCache != null && diskSerialCache.Length > 0)
				{
					licenseeName = diskSerialCache;
				}
				else if (defaultKey != null && defaultKey.Length > 0)
				{
					licenseeName = defaultKey;
				}
				if (data == null)
				{
					data = new LicenseData();
				}
				LicenseData data2 = data;
				// The written format mirrors the parsing above, so the next non-forced load can
				// split it back into three keys.
				data2.CompanyName = CachedSerialKey + "\\" + CachedSerialKeyAlt + "\\" + CachedSerialKeyBackup;
				data.Email = Convert.ToBase64String(Encoding.Unicode.GetBytes(licenseeName));
				StoreLicense(ref data, typeof(ActivationLicenseProvider), false, text);
			}
			// Monitor.Enter with lockTaken is the same pattern as a lock statement: Exit runs only
			// if the lock was actually acquired.
			bool lockTaken = false;

			object monitor = null;
			try
			{
				Monitor.Enter(monitor = syncLock, ref lockTaken);
				// Polling starts only on the first non-forced call that reused stored keys. Its
				// timer first fires after 500 ms and then every 500 ms.
				if (!force && flag && !pollingStarted)
				{
					pollingStarted = true;
					PeriodicChecker.ReminderTimer = new Timer((TimerCallback)PeriodicChecker.OnTimerElapsed, (object)null, 500, 500);
					LicenseRuntime.Heartbeat.Stopped += DetachHeartbeat;
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(monitor);
				}
			}
		}

		/// <summary>
		/// Unsubscribes itself from Stopped; the flag makes later calls do nothing.
		/// </summary>
		private static void DetachHeartbeat()
		{
			if (!heartbeatDetached)
			{
				heartbeatDetached = true;
				try
				{
					LicenseRuntime.Heartbeat.Stopped -= DetachHeartbeat;
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Keys are 29 characters made of six 4-character groups at offsets 0, 5, 10, 15, 20 and
		/// 25. In that order the groups are tied to UseCache, AllowClockSkew, CheckClock,
		/// VerifySignature, EnableRemote and ShowDialog. A mismatch counts only when its setting is
		/// on. The out flags report plain equality against the backup key for every group. A
		/// DefaultProduct shorter than 29 characters makes Substring throw, and this method does
		/// not catch it.
		/// </summary>
		internal static bool HasEnoughMatchingFields(int tolerance, LicenseData2 settings, ref bool skewMatches, ref bool clockMatches, ref bool signatureMatches, ref bool remoteMatches, ref bool cacheMatches, ref bool dialogMatches)
		{
			skewMatches = false;
			clockMatches = false;
			signatureMatches = false;
			remoteMatches = false;
			cacheMatches = false;
			dialogMatches = false;
			string text = ComputeLicenseKeyBackup(settings.AllowClockSkew, settings.CheckClock, settings.VerifySignature, settings.EnableRemote, settings.UseCache, settings.ShowDialog, true);
			if (text.Length == 29)
			{
				int num = 0;
				if (settings.UseCache && settings.DefaultProduct.Substring(0, 4) != text.Substring(0, 4))
				{
					num++;
				}
				if (settings.DefaultProduct.Substring(0, 4) == text.Substring(0, 4))
				{
					cacheMatches = true;
				}
				if (settings.AllowClockSkew && settings.DefaultProduct.Substring(5, 4) != text.Substring(5, 4))
				{
					num++;
				}
				if (settings.DefaultProduct.Substring(5, 4) == text.Substring(5, 4))
				{
					skewMatches = true;
				}
				// In this first pass only, the clock and remote groups also count as matching when
				// IsKnownCode or IsKnownHash accepts the stored group.
				if (settings.CheckClock && settings.DefaultProduct.Substring(10, 4) != text.Substring(10, 4) && !IsKnownCode(settings.DefaultProduct.Substring(10, 4)))
				{
					num++;
				}
				if (settings.DefaultProduct.Substring(10, 4) == text.Substring(10, 4))
				{
					clockMatches = true;
				}
				else if (IsKnownCode(settings.DefaultProduct.Substring(10, 4)))
				{
					clockMatches = true;
				}
				if (settings.VerifySignature && settings.DefaultProduct.Substring(15, 4) != text.Substring(15, 4))
				{
					num++;
				}
				if (settings.DefaultProduct.Substring(15, 4) == text.Substring(15, 4))
				{
					signatureMatches = true;
				}
				if (settings.EnableRemote && settings.DefaultProduct.Substring(20, 4) != text.Substring(20, 4) && !IsKnownHash(settings.DefaultProduct.Substring(20, 4)))
				{
					num++;
				}
				if (settings.DefaultProduct.Substring(20, 4) == text.Substring(20, 4))
				{
					remoteMatches = true;
				}
				else if (IsKnownHash(settings.DefaultProduct.Substring(20, 4)))
				{
					remoteMatches = true;
				}
				if (settings.ShowDialog && settings.DefaultProduct.Substring(25, 4) != text.Substring(25, 4))
				{
					num++;
				}
				if (settings.DefaultProduct.Substring(25, 4) == text.Substring(25, 4))
				{
					dialogMatches = true;
				}
				// When the mismatches exceed TimeoutSeconds, they are recounted against the
				// alternate key, then against the primary key, and finally an exact match with the
				// key prefix resets the count to 0. For example, with TimeoutSeconds 1 and two
				// mismatches, 1 - 2 < 0, so the alternate key is tried. A fallback key that is not
				// 29 characters leaves the previous count.
				if (settings.TimeoutSeconds - num < 0)
				{
					text = ComputeLicenseKeyAlt(settings.AllowClockSkew, settings.CheckClock, settings.VerifySignature, settings.EnableRemote, settings.UseCache, settings.ShowDialog, true);
					if (text.Length == 29)
					{
						num = 0;
						if (settings.UseCache && settings.DefaultProduct.Substring(0, 4) != text.Substring(0, 4))
						{
							num++;
						}
						if (settings.AllowClockSkew && settings.DefaultProduct.Substring(5, 4) != text.Substring(5, 4))
						{
							num++;
						}
						if (settings.CheckClock && settings.DefaultProduct.Substring(10, 4) != text.Substring(10, 4))
						{
							num++;
						}
						if (settings.VerifySignature && settings.DefaultProduct.Substring(15, 4) != text.Substring(15, 4))
						{
							num++;
						}
						if (settings.EnableRemote && settings.DefaultProduct.Substring(20, 4) != text.Substring(20, 4))
						{
							num++;
						}
						if (settings.ShowDialog && settings.DefaultProduct.Substring(25, 4) != text.Substring(25, 4))
						{
							num++;
						}
					}
					if (settings.TimeoutSeconds - num < 0)
					{
						text = ComputeLicenseKey(settings.AllowClockSkew, settings.CheckClock, settings.VerifySignature, settings.EnableRemote, settings.UseCache, settings.ShowDialog, true);
						if (text.Length == 29)
						{
							num = 0;
							if (settings.UseCache && settings.DefaultProduct.Substring(0, 4) != text.Substring(0, 4))
							{
								num++;
							}
							if (settings.AllowClockSkew && settings.DefaultProduct.Substring(5, 4) != text.Substring(5, 4))
							{
								num++;
							}
							if (settings.CheckClock && settings.DefaultProduct.Substring(10, 4) != text.Substring(10, 4))
							{
								num++;
							}
							if (settings.VerifySignature && settings.DefaultProduct.Substring(15, 4) != text.Substring(15, 4))
							{
								num++;
							}
							if (settings.EnableRemote && settings.DefaultProduct.Substring(20, 4) != text.Substring(20, 4))
							{
								num++;
							}
							if (settings.ShowDialog && settings.DefaultProduct.Substring(25, 4) != text.Substring(25, 4))
							{
								num++;
							}
						}
						if (settings.TimeoutSeconds - num < 0)
						{
							text = GetKeyPrefix();
							if (settings.DefaultProduct == text && text != "?unknown")
							{
								num = 0;
							}
						}
					}
				}
				// The final decision compares against tolerance, not TimeoutSeconds: a tolerance
				// of 0 with one mismatch returns false. The out flags keep their first-pass
				// values.
				if (tolerance - num < 0)
				{
					return false;
				}
			}
			else
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Reads the alternate name first when it is asked for, then the default. Because a later
		/// source replaces the license only with a strictly higher ModuleMask, the alternate wins
		/// ties.
		/// </summary>
		internal static void LoadRegistryLicenses(ref LicenseData license, string keyPath, bool includeAlternate)
		{
			if (includeAlternate)
			{
				ReadLicenseFromRegistry(ref license, keyPath, AlternateLicenseName);
			}
			ReadLicenseFromRegistry(ref license, keyPath, DefaultLicenseName);
		}

		/// <summary>
		/// Tries HKCU, HKCR, HKU and HKLM in that order, each in its own try block. Without
		/// keyPath, the ProductNameKey path is tried first and the ProductCodeKey path is the
		/// fallback. On equal ModuleMask the earlier hive is kept.
		/// </summary>
		internal static void ReadLicenseFromRegistry(ref LicenseData license, string keyPath, string licenseName)
		{
			for (int i = 0; i < 4; i++)
			{
				try
				{
					string text = LicenseConstants.ProductNameKey;
					string text2 = LicenseConstants.ProductCodeKey;
					string text3 = licenseName + "\\";
					RegistryKey registryKey = null;
					switch (i)
					{
					case 0:
						registryKey = Registry.CurrentUser;
						break;
					case 1:
						registryKey = Registry.ClassesRoot;
						break;
					case 2:
						registryKey = Registry.Users;
						break;
					case 3:
						registryKey = Registry.LocalMachine;
						break;
					default:
						registryKey = Registry.CurrentUser;
						break;
					}
					RegistryKey registryKey2 = null;
					if (keyPath == null)
					{
						registryKey2 = registryKey.OpenSubKey(text + text3);
						if (registryKey2 == null)
						{
							registryKey2 = registryKey.OpenSubKey(text2 + text3);
						}
					}
					else
					{
						registryKey2 = registryKey.OpenSubKey(keyPath + text3);
					}
					if (registryKey2 != null)
					{
						LicenseData data = new LicenseData();
						data.TryLoadEncrypted((string)registryKey2.GetValue("value"), CipherKey, CipherIV);
						if (license == null)
						{
							license = data;
						}
						if (data.ModuleMask > license.ModuleMask)
						{
							license = data;
						}
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// The name defaults to DefaultLicenseName. The license file is read from the assembly's
		/// folder, and then the Personal folder and every usable drive root are scanned.
		/// </summary>
		internal static void LoadLicenseFromAssembly(ref LicenseData license, Type type, string licenseName)
		{
			string text = DefaultLicenseName;
			if (licenseName != null && licenseName.Length > 0)
			{
				text = licenseName;
			}
			try
			{
				if (Support.AppHelpers.GetAssemblyPath(type.Assembly).ToString().Length > 0 && File.Exists(Support.AppHelpers.GetAssemblyPath(type.Assembly).ToString()))
				{
					LicenseData data = new LicenseData();
					string text2 = ReadLicenseText(Path.GetDirectoryName(Support.AppHelpers.GetAssemblyPath(type.Assembly).ToString()), text);
					if (text2 != null && text2.Length > 0)
					{
						data.TryLoadEncrypted(text2, CipherKey, CipherIV);
						if (license == null)
						{
							license = data;
						}
						if (data.ModuleMask > license.ModuleMask)
						{
							license = data;
						}
					}
				}
			}
			catch
			{
			}
			try
			{
				// The scan starts from the first UTF-8 byte of the name: above 26 it is cut to its
				// low 4 bits, then 64 is added. For "L" (76) that gives 12 + 64 = 76. An empty
				// name throws here, and no scanning happens.
				int num = Encoding.UTF8.GetBytes(text)[0];
				num &= 0xFF;
				if (num > 26)
				{
					num &= 0xF;
				}
				num += 64;
				ScanDriveForLicense(Environment.GetFolderPath(Environment.SpecialFolder.Personal), text, num, ref license);
				List<DriveInfo> list = GetValidDrives();
				foreach (DriveInfo item in list)
				{
					try
					{
						ScanDriveForLicense(item.Name, text, num, ref license);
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

		/// <summary>
		/// The result is cached. drivesScanned is set before the scan, so the list is built only on
		/// the first call.
		/// </summary>
		internal static List<DriveInfo> GetValidDrives()
		{
			if (drivesScanned)
			{
				return validDrives;
			}
			drivesScanned = true;
			DriveInfo[] drives = DriveInfo.GetDrives();
			foreach (DriveInfo driveInfo in drives)
			{
				try
				{
					if (IsDriveUsable(driveInfo))
					{
						validDrives.Add(driveInfo);
					}
				}
				catch
				{
				}
			}
			return validDrives;
		}

		/// <summary>
		/// Accepts a drive only if it is ready, formatted NTFS, and its DriveType name in upper
		/// case equals "LOCALDISK".
		/// </summary>
		internal static bool IsFixedDriveReady(object state)
		{
			DriveInfo driveInfo = (DriveInfo)state;
			if (driveInfo.IsReady && driveInfo.DriveFormat == "NTFS" && driveInfo.DriveType.ToString().ToUpper() == "LOCALDISK")
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// The check runs on a task with a 100 ms wait. A drive that has not answered by then
		/// counts as unusable, while the task itself keeps running.
		/// </summary>
		internal static bool IsDriveUsable(DriveInfo drive)
		{
			Task<bool> task = Task<bool>.Factory.StartNew(IsFixedDriveReady, drive);
			task.Wait(100);
			return task.IsCompleted && task.Result;
		}

		/// <summary>
		/// Probes 26 directory patterns of the form "X:" under root. The first letter tried is the
		/// one after startLetter, and the letters wrap from Z (90) to A (65). With startLetter 76
		/// the order is M through Z, then A through L.
		/// </summary>
		private static void ScanDriveForLicense(string root, string licenseName, int startLetter, ref LicenseData license)
		{
			try
			{
				byte b = (byte)startLetter;
				for (int i = 0; i < 26; i++)
				{
					b++;
					if (b > 90)
					{
						b = 65;
					}
					string[] directories = Directory.GetDirectories(root, Encoding.ASCII.GetString(new byte[1] { b }) + ":");
					if (directories == null || directories.Length <= 0)
					{
						continue;
					}
					try
					{
						LicenseData data = new LicenseData();
						string text = ReadLicenseText(directories[0], licenseName);
						if (text != null && text.Length > 0)
						{
							data.TryLoadEncrypted(text, CipherKey, CipherIV);
							if (license == null)
							{
								license = data;
							}
							if (data.ModuleMask > license.ModuleMask)
							{
								license = data;
							}
						}
						// The scan stops at the first matching pattern, whether or not a license
						// was read from that directory.
						break;
					}
					catch
					{
						break;
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Reads the default name first, then the alternate, which is the reverse of the registry
		/// order. On equal ModuleMask the default is kept.
		/// </summary>
		internal static void LoadCommonLicenses(ref LicenseData license, string folder, bool includeAlternate)
		{
			ReadLicenseFromCommonData(ref license, folder, DefaultLicenseName);
			if (includeAlternate)
			{
				ReadLicenseFromCommonData(ref license, folder, AlternateLicenseName);
			}
		}

		/// <summary>
		/// The path joins CommonApplicationData, the folder (or LicenseTypeKey) and the name with
		/// no separators added, so the folder text must supply its own. The file bytes are decoded
		/// as UTF-16 before decryption.
		/// </summary>
		internal static void ReadLicenseFromCommonData(ref LicenseData license, string folder, string licenseName)
		{
			try
			{
				string text = LicenseConstants.LicenseTypeKey;
				if (folder != null)
				{
					text = folder;
				}
				if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + text + licenseName))
				{
					LicenseData data = new LicenseData();
					data.TryLoadEncrypted(Encoding.Unicode.GetString(ReadLicenseBytes(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + text + licenseName)), CipherKey, CipherIV);
					if (license == null)
					{
						license = data;
					}
					if (data.ModuleMask > license.ModuleMask)
					{
						license = data;
					}
				}
			}
			catch
			{
			}
		}
	}
}
