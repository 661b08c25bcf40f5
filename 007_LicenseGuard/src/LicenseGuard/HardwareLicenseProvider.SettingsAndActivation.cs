using System;
using System.Collections.Generic;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Drawing;
using System.Diagnostics;
using System.Xml.Serialization;
using System.ComponentModel;
using System.ServiceModel;
using System.Net;
using System.Net.Security;
using System.IO;
using System.Management;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace LicenseGuard
{
	internal partial class HardwareLicenseProvider : LicenseProvider
	{
		#region LicenseInfo - inner class

		internal partial class LicenseLoader
		{
			internal bool ParseLicense(byte[] data)
			{
				try
				{
					MemoryStream stream = new MemoryStream(data);
					BinaryReader reader = new BinaryReader(stream);
					stream.Position = 0;

					byte[] signature = reader.ReadBytes(reader.ReadInt32());
					byte[] body = reader.ReadBytes((int)stream.Length - 4 - signature.Length);
					reader.Close();

					string text = System.Text.Encoding.Unicode.GetString(body, 0, body.Length);
					Entries.Clear();
					Overrides.Clear();

					string[] parts = text.Split('|');
					bool found = false;
					for (int i = 0; i < parts.Length / 2; i++)
					{
						switch (parts[i * 2])
						{
							case "NYE":
								IsDebugMode = ParseBool(parts[i * 2 + 1]);
								found = true;
								break;
							case "NWIL":
								IsRegistered = ParseBool(parts[i * 2 + 1]);
								found = true;
								break;
							case "NWS":
								Message = DecodeString(parts[i * 2 + 1]);
								found = true;
								break;
							case "WCWS":
								AltMessage = DecodeString(parts[i * 2 + 1]);
								found = true;
								break;
							case "NFRWS":
								IsCompressed = ParseBool(parts[i * 2 + 1]);
								found = true;
								break;
							case "LTF":
								EnableCheck = ParseBool(parts[i * 2 + 1]);
								found = true;
								break;
							case "WFSD":
								EnableSync = ParseBool(parts[i * 2 + 1]);
								found = true;
								break;
							case "WFAC":
								IsBlocked = ParseBool(parts[i * 2 + 1]);
								found = true;
								break;
							case "NDSTU":
								IsEncrypted = ParseBool(parts[i * 2 + 1]);
								found = true;
								break;
							case "GDIBUTS":
								IsOffline = ParseBool(parts[i * 2 + 1]);
								break;
							case "SDSTU":
								AllowOffline = ParseBool(parts[i * 2 + 1]);
								break;
							case "NOMD":
								IsEnabled = ParseBool(parts[i * 2 + 1]);
								break;
							case "SSTU":
								IsNetworkAllowed = ParseBool(parts[i * 2 + 1]);
								break;
							case "NHWDU":
								CheckNetwork = ParseBool(parts[i * 2 + 1]);
								found = true;
								break;
							case "CDRS":
								CheckHardware = ParseBool(parts[i * 2 + 1]);
								found = true;
								break;
							case "NDRSN":
								Edition = DecodeString(parts[i * 2 + 1]);
								found = true;
								break;
							case "WDRSHO":
								AllowRoaming = ParseBool(parts[i * 2 + 1]);
								break;
							case "WDRTD":
								IsHidden = ParseBool(parts[i * 2 + 1]);
								found = true;
								break;
							case "WCESL":
								IsBlocking = ParseBool(parts[i * 2 + 1]);
								found = true;
								break;
							case "LESSP":
								IsPrompt = ParseBool(parts[i * 2 + 1]);
								found = true;
								break;
							case "SESP":
								Caption = DecodeString(parts[i * 2 + 1]);
								found = true;
								break;
							case "CELSTU":
								IsRequired = ParseBool(parts[i * 2 + 1]);
								found = true;
								break;
							case "ELSU":
								GraceDays = ParseInt(parts[i * 2 + 1]);
								found = true;
								break;
							case "ELPC":
								DefaultPlan = DecodeString(parts[i * 2 + 1]);
								found = true;
								break;
							case "CLCSTU":
								Interval = ParseInt(parts[i * 2 + 1]);
								found = true;
								break;
							case "CLCSOU":
								Timeout = ParseInt(parts[i * 2 + 1]);
								found = true;
								break;
							case "CLNS":
								IsLimited = ParseBool(parts[i * 2 + 1]);
								found = true;
								break;
							case "ILSLE":
								IsLicensedCopy = ParseBool(parts[i * 2 + 1]);
								found = true;
								break;
							case "CELSOU":
								MaxAttempts = ParseInt(parts[i * 2 + 1]);
								found = true;
								break;
							case "HSU":
								IsBound = ParseBool(parts[i * 2 + 1]);
								found = true;
								break;
							case "SU":
								ExpiryDate = ParseDate(parts[i * 2 + 1]);
								found = true;
								break;
							case "CCSTU":
								HasExpiry = ParseBool(parts[i * 2 + 1]);
								found = true;
								break;
							case "CCSOU":
								ReminderDays = ParseInt(parts[i * 2 + 1]);
								found = true;
								break;
							case "MGCSTU":
								IsMachineBound = ParseBool(parts[i * 2 + 1]);
								found = true;
								break;
							case "MGCSOU":
								Duration = ParseInt(parts[i * 2 + 1]);
								found = true;
								break;
							case "MCCSTU":
								IsUpgradable = ParseBool(parts[i * 2 + 1]);
								found = true;
								break;
							case "MCCSOU":
								CacheMinutes = ParseInt(parts[i * 2 + 1]);
								found = true;
								break;
							case "RCSTU":
								IsTerminal = ParseBool(parts[i * 2 + 1]);
								found = true;
								break;
							case "RCSOU":
								MinLevel = ParseInt(parts[i * 2 + 1]);
								found = true;
								break;
							case "PCSTU":
								IsPersistent = ParseBool(parts[i * 2 + 1]);
								found = true;
								break;
							case "FCSTU":
								IsRemote = ParseBool(parts[i * 2 + 1]);
								found = true;
								break;
							case "LIIS":
								AllowExport = ParseBool(parts[i * 2 + 1]);
								found = true;
								break;
							case "ACSTU":
								AllowPrint = ParseBool(parts[i * 2 + 1]);
								found = true;
								break;
							case "CCNSASTU":
								AllowCopy = ParseBool(parts[i * 2 + 1]);
								found = true;
								break;
							case "LREA":
								AllowEdit = ParseBool(parts[i * 2 + 1]);
								found = true;
								break;
							case "NLE":
								AllowShare = ParseBool(parts[i * 2 + 1]);
								break;
							case "NLD":
								AllowSave = ParseBool(parts[i * 2 + 1]);
								break;
							case "UD":
								AllowSync = ParseBool(parts[i * 2 + 1]);
								found = true;
								found = true;
								break;
							case "PVALR":
								AllowUpdate = ParseBool(parts[i * 2 + 1]);
								found = true;
								break;
							case "SW":
								AllowPlugins = ParseBool(parts[i * 2 + 1]);
								found = true;
								break;
							case "WOS":
								AllowNetwork = ParseBool(parts[i * 2 + 1]);
								found = true;
								break;
							case "NFAFU":
								IsActivated = ParseBool(parts[i * 2 + 1]);
								found = true;
								break;
							case "FEU":
								AllowReports = ParseBool(parts[i * 2 + 1]);
								found = true;
								break;
							case "WNFIA":
								AllowSupport = ParseBool(parts[i * 2 + 1]);
								found = true;
								break;
							case "HSV":
								AllowImport = ParseBool(parts[i * 2 + 1]);
								found = true;
								break;
							case "NB":
								AllowBackup = ParseBool(parts[i * 2 + 1]);
								found = true;
								break;
							case "LPL":
								Product = DecodeString(parts[i * 2 + 1]);
								found = true;
								break;
							case "PL":
								BodyText = DecodeString(parts[i * 2 + 1]);
								found = true;
								break;
							case "BBCL":
								Company = DecodeString(parts[i * 2 + 1]);
								found = true;
								break;
							case "MAGTL":
								Email = DecodeString(parts[i * 2 + 1]);
								break;
							case "NP":
								Phone = DecodeString(parts[i * 2 + 1]);
								break;
							case "SPRR":
								Address = DecodeString(parts[i * 2 + 1]);
								break;
							case "OIIS":
								Region = DecodeString(parts[i * 2 + 1]);
								break;
							case "PPLocS":
								Country = DecodeString(parts[i * 2 + 1]);
								break;
							case "OIONS":
								Notice = DecodeString(parts[i * 2 + 1]);
								break;
							case "APTNVIDs":
								ErrorText = DecodeString(parts[i * 2 + 1]);
								break;
							case "MGTL":
								ActivationText = DecodeString(parts[i * 2 + 1]);
								break;
							case "NHTS":
								IsDemo = ParseBool(parts[i * 2 + 1]);
								break;
							case "TNHT":
								Priority = ParseInt(parts[i * 2 + 1]);
								break;
							case "RMOS":
								Notes = DecodeString(parts[i * 2 + 1]);
								found = true;
								break;
							case "IFAS":
								Footer = DecodeString(parts[i * 2 + 1]);
								found = true;
								break;
							case "DDS":
								found = true;
								string overridesText = DecodeString(parts[i * 2 + 1]);
								string[] pairs = overridesText.Split('|');
								for (int j = 0; j < pairs.Length / 2; j++)
								{
									Overrides.Add(pairs[j * 2].Replace("&#124;", "|"), pairs[j * 2 + 1].Replace("&#124;", "|"));
								}

								break;
						}
					}
					if (!found)
						return false;

					if (IsLicensedCopy || IsBound || HasExpiry || IsMachineBound || IsUpgradable || IsTerminal)
					{
						IsPersistent = false;
					}

					if (IsCompressed)
					{
						Message = AltMessage;
					}
				}
				catch
				{
					return false;
				}
				return true;
			}

			internal bool ParseBool(string value)
			{
				if (value == "1")
					return true;
				else
					return false;
			}

			internal int ParseInt(string value)
			{
				return Convert.ToInt32(value);
			}

			internal string DecodeString(string value)
			{
				if (value.Length > 0)
				{
					byte[] bytes = Convert.FromBase64String(value);
					return System.Text.Encoding.Unicode.GetString(bytes, 0, bytes.Length).Trim();
				}
				return "";
			}

			internal DateTime ParseDate(string value)
			{
				string year = value.Substring(0, 4);
				string month = value.Substring(4, 2);
				string day = value.Substring(6, 2);
				string hour = "23";
				string minute = "1";
				if (value.Length > 8)
				{
					hour = value.Substring(8, 2);
					minute = value.Substring(10, 2);
				}

				bool isUtc = value.EndsWith("Z");
				if (isUtc)
					return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0, DateTimeKind.Utc).ToLocalTime();
				else
					return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day), Convert.ToInt32(hour), Convert.ToInt32(minute), 0);
			}
		}

		#endregion

		#region Activation - internal class

		internal class LicenseActivator
		{
			private object service;

			public LicenseActivator(string url)
			{
				service = new ActivationServiceClient(url);
			}

			public byte[] Activate2(byte[] request)
			{
				return ((ActivationServiceClient)service).Activate(request);
			}
		}

		#region Generated by WSDL

		[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
		[System.Diagnostics.DebuggerStepThroughAttribute()]
		[System.ComponentModel.DesignerCategoryAttribute("code")]
		[System.Web.Services.WebServiceBindingAttribute(Name = "ActivationServiceSoap", Namespace = "http://tempuri.org/")]
		internal class ActivationServiceClient : System.Web.Services.Protocols.SoapHttpClientProtocol
		{
			private System.Threading.SendOrPostCallback activateCallback;

			public ActivationServiceClient(string url)
			{
				this.Url = url;
			}

			public event ActivateCompletedEventHandler ActivateCompleted;

			[System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/Activate", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
			[return: System.Xml.Serialization.XmlElementAttribute(DataType = "base64Binary")]
			public byte[] Activate([System.Xml.Serialization.XmlElementAttribute(DataType = "base64Binary")] byte[] license)
			{
				object[] results = Invoke("Activate", new object[] { license });
				return ((byte[])(results[0]));
			}

			public System.IAsyncResult BeginActivate(byte[] license, System.AsyncCallback callback, object asyncState)
			{
				return BeginInvoke("Activate", new object[] { license }, callback, asyncState);
			}

			public byte[] EndActivate(System.IAsyncResult asyncResult)
			{
				object[] results = EndInvoke(asyncResult);
				return ((byte[])(results[0]));
			}

			public void ActivateAsync(byte[] license)
			{
				this.ActivateAsync(license, null);
			}

			public void ActivateAsync(byte[] license, object userState)
			{
				if ((this.activateCallback == null))
				{
					this.activateCallback = new System.Threading.SendOrPostCallback(this.OnActivateOperationCompleted);
				}
				this.InvokeAsync("Activate", new object[] { license }, this.activateCallback, userState);
			}

			private void OnActivateOperationCompleted(object arg)
			{
				if ((this.ActivateCompleted != null))
				{
					System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
					this.ActivateCompleted(this, new ActivateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
				}
			}

			public void CancelActivate(object userState)
			{
				this.CancelAsync(userState);
			}
		}

		[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
		[System.Diagnostics.DebuggerStepThroughAttribute()]
		[System.ComponentModel.DesignerCategoryAttribute("code")]
		internal class ActivateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
		{
			private object[] results;

			internal ActivateCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
			{
				this.results = results;
			}

			[System.Runtime.CompilerServices.SpecialNameAttribute()]
			public byte[] Result()
			{
				this.RaiseExceptionIfNecessary();
				return ((byte[])(this.results[0]));
			}
		}

		#endregion

		#endregion

		#region Checking & Activation timers - internal class

		class RevalidationScheduler
		{
			internal static System.Threading.Timer RevalidationTimer = null;
			static bool revalidating = false;
			static object syncRoot = new object();

			internal static void OnTimerTick(object state)
			{
				bool lockTaken = false;
				try
				{
					System.Threading.Monitor.Enter(syncRoot, ref lockTaken);
					if ((!revalidating) && (RevalidationRequired))
					{
						revalidating = true;
						HardwareLicenseProvider.Revalidate(true);
						StopTimer();
					}
				}
				finally
				{
					if (lockTaken)
						System.Threading.Monitor.Exit(syncRoot);
				}
			}

			public static void StopTimer()
			{
				if (RevalidationTimer != null)
				{
					RevalidationTimer.Dispose();
				}
				RevalidationTimer = null;
			}
		}

		#region Activation timer

		internal class LicenseCheckTask
		{
			internal static LicenseCheckTask Current = null;
			internal System.Threading.Timer Timer = null;

			private ulong licenseId;
			private byte[] payload;
			private int intervalSeconds;
			private string endpointUrl;
			private DateTime lastCheckTime;
			private Guid installId;
			private int maxRetries;
			private LicenseLoader settings;

			internal static void Notify(LicenseLoader license)
			{
				if (license.AllowImport)
				{
					string notice = license.Notice;
					if (license.AllowCopy)
					{
						if (ReminderEnabled)
							ReminderTimerHandler.reminderTimer = new System.Threading.Timer(new ReminderTimerHandler().OnReminderTick, null, ReminderDueTime, 30000);
						try
						{
							EnableWindow(Process.GetCurrentProcess().MainWindowHandle, false);
						}
						catch { }
					}
					ShowMessage(notice);
				}
				LicenseRuntime.Host.DisableFeatures();
				if (license.AllowCopy)
				{
					try
					{
						SendHostCommand(GetHostWindow(), 1);
					}
					catch { }
				}
			}

			public LicenseCheckTask(ulong licenseId, byte[] payload, Guid installId, int intervalSeconds, string endpointUrl, int maxRetries, LicenseLoader settings)
			{
				this.licenseId = licenseId;
				this.payload = payload;
				this.installId = installId;
				this.intervalSeconds = intervalSeconds;
				this.endpointUrl = endpointUrl;
				this.maxRetries = maxRetries;
				this.settings = settings;
				lastCheckTime = DateTime.Now;
			}

			public void Stop()
			{
				if (Timer != null)
				{
					try
					{
						Timer.Change(-1, -1);
						Timer.Dispose();
						Timer = null;
					}
					catch { }
				}
				Current = null;
			}

			internal void VerifyConnection()
			{
				try
				{
					byte[] idBytes = BitConverter.GetBytes(licenseId);

					RandomNumberGenerator random = RandomNumberGenerator.Create();
					byte[] nonce = new byte[8];

					random.GetBytes(nonce);
					byte[] request = new byte[33 + payload.Length];

					request[0] = 2;
					Array.Copy(idBytes, 0, request, 1, 8);
					Array.Copy(nonce, 0, request, 9, 8);
					Array.Copy(installId.ToByteArray(), 0, request, 17, 16);
					Array.Copy(payload, 0, request, 33, payload.Length);

					LicenseActivator activator = new LicenseActivator(endpointUrl);

					byte[] response = activator.Activate2(request);
					if ((response != null) && (response.Length >= 8))
					{
						byte[] decrypted = new byte[0];
						SymmetricAlgorithm cipher = dj.TextLookup.CreateCipher();
						cipher.Mode = CipherMode.CBC;
						ICryptoTransform decryptor = cipher.CreateDecryptor(ResponseKey, ResponseIV);
						MemoryStream output = new MemoryStream();
						CryptoStream crypto = new CryptoStream(output, decryptor, CryptoStreamMode.Write);
						crypto.Write(response, 0, response.Length);
						crypto.FlushFinalBlock();
						decrypted = output.ToArray();
						output.Close();
						crypto.Close();

						if ((decrypted != null) && (decrypted.Length == 8))
						{

							if (BytesEqual(decrypted, nonce, 0, 0, 8))
							{
								lastCheckTime = DateTime.Now;
							}
						}
					}
				}
				catch { }
			}

			internal void CheckLicense(object state)
			{
				if ((DateTime.Now - lastCheckTime).TotalSeconds > intervalSeconds)
				{
					if (LicenseRuntime.Host.GetContext().IsSilent)
					{
						LicenseRuntime.Host.GetContext().PendingMessage = MessageKind.Code.ConnectionLost;
					}
					else
					{
						if (LicenseRuntime.Host.GetContext().GetHostMode() == ActionTarget.HostMode.HDD)
						{
							LicenseRuntime.Host.GetContext().ReportToHost(MessageKind.Code.ConnectionLost);
						}
						if (LicenseRuntime.Host.GetContext().GetHostMode() == ActionTarget.HostMode.ExternalAssembly)
						{
							LicenseRuntime.Host.GetContext().ReportToAssembly(MessageKind.Code.ConnectionLost);
						}
					}
					Stop();
					LicenseRuntime.Host.Invalidate();
					Notify(settings);
					return;
				}
				try
				{
					byte[] idBytes = BitConverter.GetBytes(licenseId);

					RandomNumberGenerator random = RandomNumberGenerator.Create();
					byte[] nonce = new byte[8];

					random.GetBytes(nonce);

					byte[] request = new byte[33 + payload.Length];

					request[0] = 1;
					Array.Copy(idBytes, 0, request, 1, 8);
					Array.Copy(nonce, 0, request, 9, 8);
					Array.Copy(installId.ToByteArray(), 0, request, 17, 16);
					Array.Copy(payload, 0, request, 33, payload.Length);

					LicenseActivator activator = new LicenseActivator(endpointUrl);
					byte[] response = activator.Activate2(request);

					if ((response != null) && (response.Length >= 8))
					{
						byte[] decrypted = new byte[0];
						SymmetricAlgorithm cipher = dj.TextLookup.CreateCipher();
						cipher.Mode = CipherMode.CBC;
						ICryptoTransform decryptor = cipher.CreateDecryptor(ResponseKey, ResponseIV);
						MemoryStream output = new MemoryStream();
						CryptoStream crypto = new CryptoStream(output, decryptor, CryptoStreamMode.Write);
						crypto.Write(response, 0, response.Length);
						crypto.FlushFinalBlock();
						decrypted = output.ToArray();
						output.Close();
						crypto.Close();

						if ((decrypted != null) && (decrypted.Length == 8))
						{

							if (BytesEqual(decrypted, nonce, 0, 0, 8))
							{
								lastCheckTime = DateTime.Now;
							}
						}
					}
				}
				catch { }
			}
		}

		#endregion

		#region Checking timer

		internal partial class ClientSession
		{
			private static Dictionary<string, ClientSession> IS4usokOk;
			internal System.Threading.Timer refreshTimer = null;
			private ulong licenseId;
			private byte[] extraData;
			private int intervalSeconds;
			private string endpointUrl;
			private DateTime lastCheckTime;
			private Guid installId;
			private int maxRetries;
			private ILicenseService channel;
			private LicenseLoader settings;
			private System.ServiceModel.ChannelFactory<ILicenseService> channelFactory;
			internal NetTcpBinding Binding;
			internal NetworkCredential Credential;
			internal string ServiceHost = null;
			internal string ServiceAddress = null;
			private bool isClosed;

			private static void NotifyLicensee(LicenseLoader license)
			{
				LicenseCheckTask.Notify(license);
			}

			internal static void StopAll()
			{
				bool lockTaken = false;
				Dictionary<string, ClientSession> syncTarget = null;
				try
				{
					System.Threading.Monitor.Enter(syncTarget = IS4usokOk, ref lockTaken);
					foreach (KeyValuePair<String, ClientSession> entry in IS4usokOk)
					{
						entry.Value.StopRefreshTimer();
					}
				}
				finally
				{
					if (lockTaken)
						System.Threading.Monitor.Exit(syncTarget);
				}
			}
		}

		#endregion

		#endregion
	}
}
