using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Net;
using System.Threading;
using System.Security.Cryptography;
using System.IO;

namespace Licensing
{
    internal partial class ActivationLicenseProvider : LicenseProvider
    {
        private class PeriodicChecker
        {
            internal static System.Threading.Timer ReminderTimer;
            static bool isStarted = false;
            static object syncLock = new object();

            internal static void OnTimerElapsed(object state)
            {
                bool lockTaken = false;
                object objectValue = syncLock;
                try
                {
                    System.Threading.Monitor.Enter(objectValue, ref lockTaken);
                    if (!(ActivationLicenseProvider.heartbeatDetached) || isStarted)
                    {
                        return;
                    }
                    isStarted = true;
                    ActivationLicenseProvider.RefreshLicense(true);
                    DisposeTimer();
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(objectValue);
                    }
                }
            }

            public static void DisposeTimer()
            {
                if (ReminderTimer != null)
                {
                    ReminderTimer.Dispose();
                }
                ReminderTimer = null;
            }
        }

        internal class ActivationHandler
        {
            private object activationClient;

            public ActivationHandler(string url)
            {
                activationClient = new ActivationLicenseProvider.ActivationSoapClient(url);
            }

            public byte[] RequestActivation(byte[] request)
            {
                return ((ActivationLicenseProvider.ActivationSoapClient)(activationClient)).Activate(request);
            }
        }

        internal partial class LicenseData2
        {
            internal int ParseInt(string s)
            {
                return Convert.ToInt32(s);
            }

            internal string DecodeText(string c)
            {
                if (c.Length == 0)
                {
                    return "";
                }
                byte[] bytes = Convert.FromBase64String(c);
                return System.Text.Encoding.Unicode.GetString(bytes, 0, bytes.Length).Trim();
            }

            internal DateTime ParseDateTime(string c)
            {
                string year = c.Substring(0, 4);
                string month = c.Substring(4, 2);
                string day = c.Substring(6, 2);
                string hour = Support.AppHelpers.DecodeString(4048);
                string minute = Support.AppHelpers.DecodeString(296);
                if (c.Length > 8)
                {
                    hour = c.Substring(8, 2);
                    minute = c.Substring(10, 2);
                }
                DateTime result;
                bool isUtc = c.EndsWith(Support.AppHelpers.DecodeString(4054));
                if (isUtc)
                {
                    result = new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day),
                        Convert.ToInt32(hour), Convert.ToInt32(minute), 0, DateTimeKind.Utc).ToLocalTime();
                }
                else
                {
                    result = new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day),
                        Convert.ToInt32(hour), Convert.ToInt32(minute), 0);
                }
                return result;
            }

            internal static bool AlwaysValid()
            {
                return true;
            }

            internal static bool NeverValid()
            {
                return false;
            }
        }

        [GeneratedCode("wsdl", "2.0.50727.42")]
        [DebuggerStepThrough, DesignerCategory("code"), System.Web.Services.WebServiceBindingAttribute(Name = "ActivationServiceSoap", Namespace = "http://tempuri.org/")]
        internal class ActivationSoapClient : System.Web.Services.Protocols.SoapHttpClientProtocol
        {
            private System.Threading.SendOrPostCallback activateCallback;
            private ActivateCompletedHandler activateCompleted;

            public ActivationSoapClient(string url)
            {
                this.Url = url;
            }

            public event ActivateCompletedHandler ActivateCompleted
            {
                add
                {
                    ActivateCompletedHandler expected;
                    ActivateCompletedHandler current = activateCompleted;
                    do
                    {
                        expected = current;
                        ActivateCompletedHandler combined = (ActivateCompletedHandler)(Delegate.Combine(expected, value));
                        current = System.Threading.Interlocked.CompareExchange<ActivateCompletedHandler>(ref activateCompleted, combined, expected);
                    } while ((object)(current) != (object)(expected));
                }
                remove
                {
                    ActivateCompletedHandler expected;
                    ActivateCompletedHandler current = activateCompleted;
                    do
                    {
                        expected = current;
                        ActivateCompletedHandler reduced = (ActivateCompletedHandler)(Delegate.Remove(expected, value));
                        current = System.Threading.Interlocked.CompareExchange<ActivateCompletedHandler>(ref activateCompleted, reduced, expected);
                    } while ((object)(current) != (object)(expected));
                }
            }
            [System.Web.Services.Protocols.SoapDocumentMethod("http://tempuri.org/Activate", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
            [return: XmlElement(DataType = "base64Binary")]
            public byte[] Activate([XmlElement(DataType = "base64Binary")] byte[] license)
            {
                string methodName = Support.AppHelpers.DecodeString(9068);
                object[] results;
                results = this.Invoke(methodName, new object[] {
                        license});
                return ((byte[])(results[0]));
            }

            public System.IAsyncResult BeginActivate(byte[] license, System.AsyncCallback callback, object asyncState)
            {
                string methodName = Support.AppHelpers.DecodeString(9068);
                return this.BeginInvoke(methodName, new object[] {
                        license}, callback, asyncState);
            }

            public byte[] EndActivate(System.IAsyncResult asyncResult)
            {
                object[] results = this.EndInvoke(asyncResult);
                return ((byte[])(results[0]));
            }

            public void ActivateAsync(byte[] license)
            {
                this.ActivateAsyncWithState(license, null);
            }

            public void ActivateAsyncWithState(byte[] license, object userState)
            {
                if (activateCallback == null)
                {
                    activateCallback = new System.Threading.SendOrPostCallback(OnActivateOperationCompleted);
                }
                string methodName = Support.AppHelpers.DecodeString(9068);
                this.InvokeAsync(methodName, new object[] {
                        license}, activateCallback, userState);
            }

            private void OnActivateOperationCompleted(object arg)
            {
                if ((activateCompleted != null))
                {
                    System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                    activateCompleted(this, new ActivateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
                }
            }

            public void CancelActivateAsync(object userState)
            {
                base.CancelAsync(userState);
            }
        }

        [GeneratedCode("wsdl", "2.0.50727.42"), DebuggerStepThrough]
        [DesignerCategory("code")]
        internal class ActivateCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs
        {
            private object[] results;

            internal ActivateCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) :
                    base(exception, cancelled, userState)
            {
                this.results = results;
            }

            public byte[] GetResult()
            {
                RaiseExceptionIfNecessary();
                return ((byte[])(results[0]));
            }
        }
        private partial class AssemblyLicenseState
        {
            internal static ActivationLicenseProvider.AssemblyLicenseState Instance;
            internal System.Threading.Timer ExpiryTimer;
            internal CounterState Counters;
            bool expiryHandled = false;
            ActivationLicenseProvider.LicenseData2 settings = null;
            System.Reflection.Assembly assembly = null;

            public AssemblyLicenseState(ActivationLicenseProvider.LicenseData2 license, Assembly callingAssembly)
            {
                assembly = callingAssembly;
                settings = license;
            }

            public void Release()
            {
                if (ExpiryTimer != null)
                {
                    ExpiryTimer.Dispose();
                }
                Instance = null;
            }

        }
        private class CounterState
        {
            internal int Attempts;
            internal int Failures;
        }
        internal class LicenseHeartbeat
        {
            internal System.Threading.Timer HeartbeatTimer;
            ulong licenseId;
            byte[] keyData;
            int timeoutSeconds;
            string serverUrl;
            DateTime lastValidated;
            Guid productId;
            int retryCount;
            ActivationLicenseProvider.LicenseData2 valueParser;

            internal static void HandleExpired(ActivationLicenseProvider.LicenseData2 license)
            {
                if (license.ValidateTier)
                {
                    string msg = license.MessageContact;
                    if (license.ValidateModule)
                    {
                        if (ActivationLicenseProvider.WatchdogEnabled)
                        {
                            ExpiryWatchdog.RestartTimer = new System.Threading.Timer(new System.Threading.TimerCallback(new ExpiryWatchdog().OnRestartElapsed), null, ActivationLicenseProvider.WatchdogDelay, 30000);
                        }
                        try
                        {
                            EnableWindow(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
                        }
                        catch
                        {
                        }
                    }
                    ActivationLicenseProvider.ShowMessage(msg);
                }
                LicenseRuntime.Heartbeat.NotifyExpired();
                if (license.ValidateModule)
                {
                    try
                    {
                        ActivationLicenseProvider.TerminateProcess(ActivationLicenseProvider.GetCurrentProcess(), 1);
                    }
                    catch { }
                }
            }
            public LicenseHeartbeat(ulong ordernum, byte[] k, Guid version, int interval, String url, int retryTimeout, ActivationLicenseProvider.LicenseData2 license)
            {
                licenseId = ordernum;
                keyData = k;
                productId = version;
                timeoutSeconds = interval;
                serverUrl = url;
                retryCount = retryTimeout;
                valueParser = license;
                lastValidated = DateTime.Now;
            }
            public void StopTimer()
            {
                if (HeartbeatTimer != null)
                {
                    try
                    {
                        HeartbeatTimer.Change(-1, -1);
                        HeartbeatTimer.Dispose();
                        HeartbeatTimer = null;
                    }
                    catch
                    {
                    }
                }
                Instance = null;
            }
            internal static ActivationLicenseProvider.LicenseHeartbeat Instance = null;

            internal void SendHeartbeat()
            {
                try
                {
                    byte[] idBytes = BitConverter.GetBytes(licenseId);
                    RandomNumberGenerator r = RandomNumberGenerator.Create();
                    byte[] notOld = new byte[8];
                    r.GetBytes(notOld);
                    byte[] request = new byte[33 + keyData.Length];
                    request[0] = 0x02;
                    Array.Copy(idBytes, 0, request, 1, 8);
                    Array.Copy(notOld, 0, request, 9, 8);
                    Array.Copy(productId.ToByteArray(), 0, request, 17, 16);
                    Array.Copy(keyData, 0, request, 33, keyData.Length);

                    ActivationLicenseProvider.ActivationHandler handler = new ActivationLicenseProvider.ActivationHandler(serverUrl);
                    byte[] response = handler.RequestActivation(request);
                    if (response != null && response.Length >= 8)
                    {
                        Byte[] checkResult = new byte[0];
                        SymmetricAlgorithm rijndaelCipher = Support.AppHelpers.CreateCipher();
                        rijndaelCipher.Mode = CipherMode.CBC;
                        ICryptoTransform decryptor = rijndaelCipher.CreateDecryptor(ActivationLicenseProvider.CipherKey, ActivationLicenseProvider.CipherIV);

                        MemoryStream output = new MemoryStream();
                        CryptoStream cryptoStream = new CryptoStream(output, decryptor, CryptoStreamMode.Write);
                        cryptoStream.Write(response, 0, response.Length);
                        cryptoStream.FlushFinalBlock();
                        checkResult = output.ToArray();
                        output.Close();
                        cryptoStream.Close();
                        if (checkResult != null && checkResult.Length == 8 && ActivationLicenseProvider.BytesEqualAt(checkResult, notOld, 0, 0, 8))
                        {
                            lastValidated = DateTime.Now;
                        }
                    }
                }
                catch
                {
                }
            }

            internal void OnHeartbeatElapsed(object sender)
            {
                if ((DateTime.Now - lastValidated).TotalSeconds > timeoutSeconds)
                {
                    // we have to fail, fallback or pirate
                    if ((LicenseRuntime.Heartbeat.GetLicense().PirateMode))
                    {
                        // pirate mode selected
                        LicenseRuntime.Heartbeat.GetLicense().Status = LicenseStatus.ValidationStatus.buyPopup;
                    }
                    else
                    {
                        // key mode selected, try fallback
                        if (LicenseRuntime.Heartbeat.GetLicense().GetLocation() == AssemblyLocation.LocationKind.HDD)
                        {
                            LicenseRuntime.Heartbeat.GetLicense().SetDiskStatus(LicenseStatus.ValidationStatus.buyPopup);
                        }
                        if (LicenseRuntime.Heartbeat.GetLicense().GetLocation() == AssemblyLocation.LocationKind.ExternalAssembly)
                        {
                            LicenseRuntime.Heartbeat.GetLicense().SetAssemblyStatus(LicenseStatus.ValidationStatus.buyPopup);
                        }
                    }
                    StopTimer();
                    LicenseRuntime.Heartbeat.Stop();
                    HandleExpired(valueParser);
                    return;
                }
                try
                {
                    byte[] idBytes = BitConverter.GetBytes(licenseId);
                    RandomNumberGenerator r = RandomNumberGenerator.Create();
                    byte[] notOld = new byte[8];
                    r.GetBytes(notOld);
                    byte[] request = new byte[33 + keyData.Length];
                    request[0] = 0x01;
                    Array.Copy(idBytes, 0, request, 1, 8);
                    Array.Copy(notOld, 0, request, 9, 8);
                    Array.Copy(productId.ToByteArray(), 0, request, 17, 16);
                    Array.Copy(keyData, 0, request, 33, keyData.Length);

                    ActivationLicenseProvider.ActivationHandler handler = new ActivationLicenseProvider.ActivationHandler(serverUrl);
                    byte[] response = handler.RequestActivation(request);
                    if (response != null && response.Length >= 8)
                    {
                        Byte[] checkResult = new byte[0];

                        SymmetricAlgorithm rijndaelCipher = Support.AppHelpers.CreateCipher();
                        rijndaelCipher.Mode = CipherMode.CBC;
                        ICryptoTransform decryptor = rijndaelCipher.CreateDecryptor(ActivationLicenseProvider.CipherKey, ActivationLicenseProvider.CipherIV);

                        MemoryStream output = new MemoryStream();
                        CryptoStream cryptoStream = new CryptoStream(output, decryptor, CryptoStreamMode.Write);
                        cryptoStream.Write(response, 0, response.Length);
                        cryptoStream.FlushFinalBlock();
                        checkResult = output.ToArray();
                        output.Close();
                        cryptoStream.Close();
                        if (checkResult != null && checkResult.Length == 8 && ActivationLicenseProvider.BytesEqualAt(checkResult, notOld, 0, 0, 8))
                        {
                            lastValidated = DateTime.Now;
                        }
                    }
                }
                catch
                {
                }
            }
        }
        internal class RemoteLicense
        {
            static Dictionary<string, RemoteLicense> sessions = new Dictionary<string, RemoteLicense>();
            internal System.Threading.Timer RenewTimer;
            ulong licenseId;
            byte[] keyData;
            int timeoutSeconds;
            string endpointUrl;
            DateTime lastValidated;
            Guid productId;
            int retryCount;
            ILicenseChannel channel;
            ActivationLicenseProvider.LicenseData2 valueParser;
            ChannelFactory<ILicenseChannel> channelFactory;
            internal NetTcpBinding Binding;
            internal NetworkCredential Credential;
            internal string Endpoint;
            internal string SessionId;
            bool isRecovering = false;

            static void RunStatusHandler(ActivationLicenseProvider.LicenseData2 license)
            {
                ActivationLicenseProvider.LicenseHeartbeat.HandleExpired(license);
            }

            internal static void RefreshAll()
            {
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(sessions, ref lockTaken);
                    foreach (KeyValuePair<string, ActivationLicenseProvider.RemoteLicense> entry in sessions)
                    {
                        entry.Value.StopRenewTimer();
                    }
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(sessions);
                    }
                }
            }

            internal static void RefreshSession(string url)
            {
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(sessions, ref lockTaken);
                    if (sessions.ContainsKey(url))
                    {
                        sessions[url].StopRenewTimer();
                    }
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(sessions);
                    }
                }
            }

            internal static int GetSessionCount()
            {
                return sessions.Count;
            }

            internal static void CloseAll()
            {
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(sessions, ref lockTaken);
                    foreach (KeyValuePair<string, ActivationLicenseProvider.RemoteLicense> entry in sessions)
                    {
                        entry.Value.CloseChannel();
                    }
                    sessions.Clear();
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(sessions);
                    }
                }
            }

            internal static void CloseSession(string url)
            {
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(sessions, ref lockTaken);
                    if (sessions.ContainsKey(url))
                    {
                        sessions[url].CloseChannel();
                        sessions.Remove(url);
                    }
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(sessions);
                    }
                }
            }

            internal static void ClearSessions()
            {
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(sessions, ref lockTaken);
                    sessions.Clear();
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(sessions);
                    }
                }
            }

            internal static void AddSession(string url, ActivationLicenseProvider.RemoteLicense instance)
            {
                sessions.Add(url, instance);
            }

            public RemoteLicense(ulong ordernum, byte[] k, Guid version, int interval, String url, int retryTimeout, ActivationLicenseProvider.LicenseData2 license, ILicenseChannel channel, ChannelFactory<ILicenseChannel> channelFactory)
            {
                SessionId = Guid.NewGuid().ToString();
                licenseId = ordernum;
                keyData = k;
                productId = version;
                timeoutSeconds = interval;
                endpointUrl = url;
                retryCount = retryTimeout;
                valueParser = license;
                this.channel = channel;
                lastValidated = DateTime.Now;
                this.channelFactory = channelFactory;
            }
            public void StopRenewTimer()
            {
                if (RenewTimer != null)
                {
                    try
                    {
                        RenewTimer.Change(-1, -1);
                        RenewTimer.Dispose();
                        RenewTimer = null;
                    }
                    catch
                    {
                    }
                }
            }
            internal void CloseChannel()
            {
                System.ServiceModel.Channels.IChannel vtlc = null;
                try
                {
                    if (channel != null)
                    {
                        vtlc = (System.ServiceModel.Channels.IChannel)channel;
                        if (vtlc.State != System.ServiceModel.CommunicationState.Faulted)
                        {
                            vtlc.Close();
                        }
                        else
                        {
                            vtlc.Abort();
                        }
                    }
                }
                catch
                {
                    try
                    {
                        if (vtlc != null)
                        {
                            vtlc.Abort();
                        }
                    }
                    catch
                    {
                    }
                }
                finally
                {
                    channel = null;
                }
            }

            internal void OpenChannel()
            {
                isRecovering = true;
                try
                {
                    channel = channelFactory.CreateChannel();
                }
                catch
                {
                    try
                    {
                        ChannelFactory<ILicenseChannel> factory = new ChannelFactory<ILicenseChannel>(Binding, new EndpointAddress(new Uri(Endpoint)));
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
                isRecovering = false;
            }

            internal static void SendHeartbeatToAll(object fullmethod)
            {
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(sessions, ref lockTaken);
                    foreach (KeyValuePair<string, ActivationLicenseProvider.RemoteLicense> entry in sessions)
                    {
                        entry.Value.SendHeartbeat(fullmethod);
                    }
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(sessions);
                    }
                }
            }

            internal static void SendHeartbeatTo(object fullmethod, string url)
            {
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(sessions, ref lockTaken);
                    if (sessions.ContainsKey(url))
                    {
                        sessions[url].SendHeartbeat(fullmethod);
                    }
                }
                finally
                {
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(sessions);
                    }
                }
            }

            internal void SendHeartbeat(object fullmethod)
            {
                if (isRecovering)
                {
                    return;
                }

                if (channel == null)
                {
                    OpenChannel();
                }
                if (channel != null)
                {
                    try
                    {
                        byte[] idBytes = BitConverter.GetBytes(licenseId);
                        RandomNumberGenerator r = RandomNumberGenerator.Create();
                        byte[] notOld = new byte[8];
                        r.GetBytes(notOld);
                        byte[] request = new byte[33 + keyData.Length];
                        if (fullmethod is bool && (bool)fullmethod)
                        {
                            request[0] = 0x02;
                        }
                        else
                        {
                            request[0] = 0x01;
                        }
                        Array.Copy(idBytes, 0, request, 1, 8);
                        Array.Copy(notOld, 0, request, 9, 8);
                        Array.Copy(productId.ToByteArray(), 0, request, 17, 16);
                        Array.Copy(keyData, 0, request, 33, keyData.Length);

                        byte[] response = channel.Validate(request);
                        if (response != null && response.Length >= 8)
                        {
                            byte[] checkResult = response;

                            if (ActivationLicenseProvider.LicenseData2.VerifyResponse(checkResult))
                            {
                                System.IO.MemoryStream stream = new MemoryStream(checkResult);
                                System.IO.BinaryReader reader = new BinaryReader(stream);
                                stream.Position = 0;
                                byte[] signature = reader.ReadBytes(reader.ReadInt32());
                                byte[] payload = reader.ReadBytes((int)stream.Length - 4 - signature.Length);
                                reader.Close();
                                if (ActivationLicenseProvider.BytesEqualAt(notOld, payload, 0, 0, 8) && ActivationLicenseProvider.BytesEqualAt(productId.ToByteArray(), payload, 0, 8, 16))
                                {
                                    lastValidated = DateTime.Now;
                                }
                            }
                        }
                    }
                    catch
                    {
                        try
                        {
                            CloseChannel();
                        }
                        catch
                        {
                        }
                        try
                        {
                            OpenChannel();
                        }
                        catch
                        {
                        }
                    }
                }

                if ((DateTime.Now - lastValidated).TotalSeconds > timeoutSeconds)
                {
                    // we have to fail, fallback or pirate
                    if ((LicenseRuntime.Heartbeat.GetLicense().PirateMode))
                    {
                        // pirate mode selected
                        LicenseRuntime.Heartbeat.GetLicense().Status = LicenseStatus.ValidationStatus.buyPopup;
                    }
                    else
                    {
                        // key mode selected, try fallback
                        if (LicenseRuntime.Heartbeat.GetLicense().GetLocation() == AssemblyLocation.LocationKind.HDD)
                        {
                            LicenseRuntime.Heartbeat.GetLicense().SetDiskStatus(LicenseStatus.ValidationStatus.buyPopup);
                        }
                        if (LicenseRuntime.Heartbeat.GetLicense().GetLocation() == AssemblyLocation.LocationKind.ExternalAssembly)
                        {
                            LicenseRuntime.Heartbeat.GetLicense().SetAssemblyStatus(LicenseStatus.ValidationStatus.buyPopup);
                        }
                    }
                    StopRenewTimer();
                    LicenseRuntime.Heartbeat.RemoveSession(SessionId);
                    LicenseRuntime.Heartbeat.Stop();
                    RunStatusHandler(valueParser);
                }
            }
        }
    }
}
