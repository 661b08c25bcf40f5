/*
 * Collects machine identifiers through WMI queries and the native adapter-list call, and defines
 * the record types that carry license data. GetPhysicalDiskSerial, GetNetworkDeviceKey and
 * GetBiosInstanceName each store their result and a done-flag in static fields, so their queries
 * run at most once per process; GetMacAddress queries again on every call. The first two match
 * objects from one WMI query to objects of a second query by a shared property value, and
 * GetNetworkDeviceKey also adds the two-byte fingerprints that IsKnownHash looks up. LicenseData
 * writes its fields as separator-joined key/value text tagged with LicenseConstants, encrypts it
 * in CBC mode and Base64-encodes it, and TryLoadEncrypted reverses those steps. LicenseData2 holds
 * settings defaults and checks a signed byte package whose first four bytes give the signature
 * length.
 */
using Support;
using System;
using System.Windows.Forms;
using Devart.Shell.UI;
using System.Management;
using System.Runtime.InteropServices;
using System.Collections;
using System.Security.Cryptography;
using System.IO;
using System.Text;
using System.ComponentModel;
using System.Collections.Generic;

#pragma warning disable CA2202

namespace Licensing
{
    #region ActivationLicenseProvider
    internal partial class ActivationLicenseProvider : LicenseProvider
    {
        #region member variable
        private uint bitMask = 1u;
        #endregion

        #region constructor zone

        #region ActivationLicenseProvider
        public ActivationLicenseProvider()
        {
        }
        #endregion

        #endregion constructor zone

        #region implementation member

        #region AlwaysTrueOne
        /// <summary>
        /// Returns the constant true and touches no state; the five helpers that follow return
        /// fixed values in the same way, three true and three false, so a caller always gets the
        /// same answer whatever the machine or license state.
        /// </summary>
        internal static bool AlwaysTrueOne()
        {
            return true;
        }
        #endregion

        #region AlwaysFalseOne
        internal static bool AlwaysFalseOne()
        {
            return false;
        }
        #endregion

        #region AlwaysTrueTwo
        internal static bool AlwaysTrueTwo()
        {
            return true;
        }
        #endregion

        #region AlwaysFalseTwo
        internal static bool AlwaysFalseTwo()
        {
            return false;
        }
        #endregion

        #region AlwaysTrueThree
        internal static bool AlwaysTrueThree()
        {
            return true;
        }
        #endregion

        #region AlwaysFalseThree
        internal static bool AlwaysFalseThree()
        {
            return false;
        }
        #endregion

        #endregion implementation member

        #region internal implementation zone

        #region GetPhysicalDiskSerial
        /// <summary>
        /// Returns the trimmed auo(2024) value of the first object from the second WMI query whose
        /// auo(2814) value equals the auo(2672) value of a first-query object that passed the
        /// filter, or "" when nothing matches.
        /// </summary>
        private static string GetPhysicalDiskSerial()
        {
            // After the first call the cached value is returned at once, even when that value is
            // the empty string from a failed or empty lookup.
            if (diskSerialCached)
                return diskSerialCache;
            // The flag is set before any query runs, so an exception or an empty result still
            // leaves "" cached and the WMI work is never retried in this process.
            diskSerialCached = true;
            diskSerialCache = "";
            try
            {
                ArrayList arrayList = new ArrayList();
                // The first pass only gathers candidate keys in enumeration order; the returned
                // value comes from the second query.
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(AppHelpers.auo(2610));

                foreach (ManagementObject obj in searcher.Get())
                {
                    // An object counts only when both auo(2672) and auo(2692) are present and
                    // auo(2692) matches neither excluded value; an object lacking either property
                    // is skipped instead of throwing.
                    if (obj[AppHelpers.auo(2672)] != null && obj[AppHelpers.auo(2692)] != null && obj[AppHelpers.auo(2692)].ToString() != AppHelpers.auo(2722) && obj[AppHelpers.auo(2692)].ToString() != AppHelpers.auo(2732))
                        arrayList.Add(obj[AppHelpers.auo(2672)].ToString());
                }

                // The second query's collection is fetched once and enumerated again for every
                // candidate key, so the order of keys from the first pass decides which match
                // wins.
                searcher = new ManagementObjectSearcher(AppHelpers.auo(2744));
                ManagementObjectCollection networkAdapterCollection = searcher.Get();
                foreach (string manufacturer in arrayList)
                {
                    foreach (ManagementObject obj in networkAdapterCollection)
                    {
                        if (obj[AppHelpers.auo(2814)] != null)
                        {
                            string serviceName = obj[AppHelpers.auo(2814)].ToString();
                            // A match also needs a non-null auo(2024); a matching object without
                            // it is passed over and the inner scan goes on.
                            if (serviceName == manufacturer && obj[AppHelpers.auo(2024)] != null)
                            {
                                object macAddress = obj[AppHelpers.auo(2024)];

                                // An empty value, or one whose first character has code 31, ends
                                // only the inner loop; the outer loop then tries the next
                                // candidate key, so later keys can still supply a result.
                                if (macAddress == null || macAddress.ToString() == string.Empty || macAddress.ToString()[0] == Convert.ToChar(31))
                                    break;

                                // The first acceptable match is cached and returned, so later
                                // candidates are never examined.
                                diskSerialCache = macAddress.ToString().Trim();
                                return diskSerialCache;
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any WMI failure leaves the cache empty, and the done-flag set earlier keeps it
                // that way.
                diskSerialCache = "";
            }
            // Reached when no candidate produced a value, so diskSerialCache is still the ""
            // written before the try.
            return "";
        }
        #endregion

        #region IsKnownHash
        /// <summary>
        /// Looks up a fingerprint among the entries GetNetworkDeviceKey adds to knownHashes, so the
        /// answer depends on that method having run beforehand; comparison is an exact key lookup.
        /// </summary>
        internal static bool IsKnownHash(string str)
        {
            if (knownHashes.Contains(str))
                return true;
            return false;
        }
        #endregion

        #region GetNetworkDeviceKey
        /// <summary>
        /// Returns the trimmed auo(2024) value of the first matched object that is not marked
        /// virtual, or "" when every match is virtual or nothing matches; as a side effect it
        /// records a two-byte fingerprint for every match in knownHashes.
        /// </summary>
        private static string GetNetworkDeviceKey()
        {
            if (networkKeyCached)
                return networkKeyCache;
            networkKeyCached = true;
            networkKeyCache = "";
            // Tracks whether a non-virtual match has been chosen; the final return checks it
            // instead of the cache content.
            bool hasPhysicalMac = false;
            try
            {
                ArrayList arrayList = new ArrayList();
                // The dictionary maps each candidate key to its non-empty trimmed auo(2024) value,
                // and the hashtable collects the keys classified as not physical.
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(AppHelpers.auo(2610));
                Hashtable hashtable = new Hashtable();
                foreach (ManagementObject obj in searcher.Get())
                {
                    if (obj[AppHelpers.auo(2672)] != null && obj[AppHelpers.auo(2692)] != null && obj[AppHelpers.auo(2692)].ToString() != AppHelpers.auo(2722) && obj[AppHelpers.auo(2692)].ToString() != AppHelpers.auo(2732))
                    {
                        // An object starts as physical and is reclassified when auo(2824) equals
                        // auo(2846) or, after upper-casing, contains auo(2880) or auo(2904); a
                        // missing auo(2824) keeps it physical.
                        bool IsPhysicalMac = true;
                        if (obj[AppHelpers.auo(2824)] != null && obj[AppHelpers.auo(2824)].ToString() == AppHelpers.auo(2846))
                            IsPhysicalMac = false;
                        if (IsPhysicalMac && obj[AppHelpers.auo(2824)] != null)
                        {
                            string adapterValue = obj[AppHelpers.auo(2824)].ToString().ToUpper();
                            if (adapterValue.IndexOf(AppHelpers.auo(2880)) >= 0 || adapterValue.IndexOf(AppHelpers.auo(2904)) >= 0)
                                IsPhysicalMac = false;
                        }
                        // Every filtered object becomes a candidate key, even one without a usable
                        // auo(2024); such a key never passes the ContainsKey test later.
                        arrayList.Add(obj[AppHelpers.auo(2672)].ToString());
                        if (obj[AppHelpers.auo(2024)] != null && obj[AppHelpers.auo(2024)].ToString().Trim().Length > 0)
                        {
                            // The indexer overwrites an earlier entry, so when two objects share a
                            // key the later value is kept.
                            dictionary[obj[AppHelpers.auo(2672)].ToString()] = obj[AppHelpers.auo(2024)].ToString().Trim();
                            // Hashtable.Add throws on a repeated key; that exception reaches the
                            // outer catch and ends the whole scan, keeping only what was already
                            // found.
                            if (!IsPhysicalMac)
                                hashtable.Add(obj[AppHelpers.auo(2672)].ToString(), obj[AppHelpers.auo(2672)].ToString());
                        }
                    }
                }
                searcher = new ManagementObjectSearcher(AppHelpers.auo(2744));
                ManagementObjectCollection networkAdapterCollection = searcher.Get();
                // Each candidate key is compared against every object of the second query; a key
                // listed twice is processed twice.
                foreach (string manufacturer in arrayList)
                {
                    foreach (ManagementObject obj in networkAdapterCollection)
                    {
                        if (obj[AppHelpers.auo(2814)] != null)
                        {
                            string serviceName = obj[AppHelpers.auo(2814)].ToString();
                            if (serviceName == manufacturer && dictionary.ContainsKey(serviceName))
                            {
                                // The stored value is encoded as UTF-16 bytes and passed through
                                // AppHelpers.aum; the fingerprint reads indexes 3 and 11, so an
                                // array shorter than 12 bytes throws into the outer catch.
                                byte[] mac = AppHelpers.aum(Encoding.Unicode.GetBytes(dictionary[serviceName]));
                                string ss = mac[3].ToString(AppHelpers.auo(1578));
                                ss += mac[11].ToString(AppHelpers.auo(1578));
                                // The fingerprint is the two bytes formatted with auo(1578) and
                                // concatenated; adding one already present throws, which the outer
                                // catch swallows and which stops any further matching.
                                knownHashes.Add(ss, ss);

                                // Only the first match whose key is absent from the virtual set is
                                // kept, but the loops keep running so later matches still add
                                // their fingerprints.
                                if (!hasPhysicalMac && !hashtable.ContainsKey(serviceName))
                                {
                                    hasPhysicalMac = true;
                                    networkKeyCache = dictionary[serviceName];
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            // When the scan was cut short by an exception after a physical match, that match is
            // still returned; otherwise the empty cache value is returned as "".
            if (hasPhysicalMac)
                return networkKeyCache;
            return "";
        }
        #endregion

        #region GetBiosInstanceName
        /// <summary>
        /// Returns the last backslash-separated segment of the auo(2960) value of the first usable
        /// instance of the WMI class auo(2926), computing it once and caching the result, including
        /// an empty one.
        /// </summary>
        private static string GetBiosInstanceName()
        {
            if (!biosInstanceNameCached)
            {
                // The flag is set before the lookup, so a failure caches "" and later calls return
                // it without querying.
                biosInstanceNameCached = true;
                try
                {
                    string str = string.Empty;

                    ManagementClass bios = new ManagementClass(AppHelpers.auo(2926));
                    ManagementObjectCollection instanceCollection = bios.GetInstances();
                    foreach (ManagementObject obj in instanceCollection)
                    {
                        try
                        {
                            // The guard keeps the first accepted value; the break further down
                            // normally ends the loop once one is found.
                            if (str == string.Empty)
                            {
                                if (obj.Properties[AppHelpers.auo(2960)] != null)
                                {
                                    if (obj.Properties[AppHelpers.auo(2960)].Value != null)
                                    {
                                        str = obj.Properties[AppHelpers.auo(2960)].Value.ToString();
                                        // A value containing auo(2986) is rejected, so the loop
                                        // moves on to the next instance.
                                        if (str.Length > 0 && str.IndexOf(AppHelpers.auo(2986)) >= 0)
                                            str = "";
                                        // The same auo(2692) exclusion used in the two adapter
                                        // lookups also rejects an instance here.
                                        if (obj.Properties[AppHelpers.auo(2692)] != null && obj.Properties[AppHelpers.auo(2692)].Value != null)
                                        {
                                            if (obj.Properties[AppHelpers.auo(2692)].Value.ToString() == AppHelpers.auo(2722))
                                                str = "";
                                            if (obj.Properties[AppHelpers.auo(2692)].Value.ToString() == AppHelpers.auo(2732))
                                                str = "";
                                        }
                                        // The first non-empty value ends the loop; an empty one
                                        // lets the next instance be tried.
                                        if (str.Length == 0)
                                            str = string.Empty;
                                        else
                                            break;
                                    }
                                }
                            }
                        }
                        catch { }
                    }
                    if (str == string.Empty)
                        str = "";

                    // Only the text after the last backslash is kept: for "A\B\C" the split gives
                    // three parts and "C" is stored; a value with no backslash is kept whole.
                    biosInstanceName = str;
                    if (biosInstanceName.Length > 0)
                    {
                        string[] str3 = biosInstanceName.Split('\\');
                        biosInstanceName = str3[str3.Length - 1];
                    }
                }
                catch
                {
                    // A failure in creating the class or listing instances leaves the cached name
                    // empty.
                    biosInstanceName = "";
                }
            }
            return biosInstanceName;
        }
        #endregion

        #region GetMacAddress
        /// <summary>
        /// Reads the first adapter record returned by the native GetAdaptersInfo call and formats
        /// its first K8Xv5Om4Wu bytes of nwavRlsktZ with auo(1578), returning "" on any failure;
        /// nothing is cached, so every call queries again.
        /// </summary>
        internal static string GetMacAddress()
        {
            string userID = string.Empty;

            try
            {
                // The first attempt offers room for one AdapterInfo; when that is too small the
                // call writes the needed size back into memorySize.
                long memorySize = Marshal.SizeOf(typeof(AdapterInfo));
                IntPtr pointer = Marshal.AllocHGlobal(new IntPtr(memorySize));

                int result = GetAdaptersInfo(pointer, ref memorySize);

                // The buffer is grown to the size reported by the first call and the call is made
                // once more; any other failure code goes straight to the free branch.
                if (result == 111) // ERROR_BUFFER_OVERFLOW
                {
                    pointer = Marshal.ReAllocHGlobal(pointer, new IntPtr(memorySize));
                    result = GetAdaptersInfo(pointer, ref memorySize);
                }

                if (result == 0) // no error
                {
                    IntPtr currentPosition = pointer;
                    // Only the record at the start of the buffer is marshalled, so on a machine
                    // with several adapters the result depends on which one the list returns
                    // first.
                    AdapterInfo adapterInfo = (AdapterInfo)Marshal.PtrToStructure(currentPosition, typeof(AdapterInfo));

                    // K8Xv5Om4Wu sets how many bytes of nwavRlsktZ are used; with a count of 6 the
                    // result is six two-part groups from auo(1578) formatting, joined with no
                    // separator.
                    for (int i = 0; i < adapterInfo.K8Xv5Om4Wu; i++)
                        userID += adapterInfo.nwavRlsktZ[i].ToString(AppHelpers.auo(1578));

                    // The unmanaged buffer is freed after the record has been copied into the
                    // managed struct, so the loop above reads managed data only.
                    Marshal.FreeHGlobal(pointer);
                }
                else
                {
                    Marshal.FreeHGlobal(pointer);
                }
            }
            catch
            {
            }
            // An empty result stays "" whether the native call failed, reported zero bytes, or an
            // exception was swallowed.
            if (userID == string.Empty)
                userID = "";
            return userID;
        }
        #endregion

        #endregion internal implementation zone

        #region nested type

        #region nested LicenseConstants
        /// <summary>
        /// Holds the field tags and key strings used by the license records; the static fields are
        /// all assigned in the static constructor, which runs before first use of the class.
        /// </summary>
        internal class LicenseConstants
        {
            internal static string ProductNameKey;
            internal static string ProductVersionKey;
            internal static string ProductCodeKey;
            internal static string LicenseTypeKey;
            internal static string SerialKeyKey;
            internal static string HardwareIdKey;
            internal static string ActivationKey;
            internal static string SupportKey;
            internal static string ReleaseKey;
            internal static string BuildKey;
            internal static string RegionKey;
            internal static string LanguageKey;
            internal static string PlatformKey;
            internal static string DefaultProductKey;
            internal static string VendorKey;
            internal static string ServerKey;
            internal static string ProxyKey;
            internal static string PortKey;
            internal static string TimeoutKey;
            internal static string RetryKey;
            internal static string RegistrationKey;
            internal static string ChannelKey;
            internal static string FeatureKey;
            internal static string ModeKey;
            internal static string LevelKey;
            internal static string TierKey;
            internal static string UsageCountKey;
            internal static string MaxUsesKey;
            internal static string TrialDaysKey;
            internal static string GraceDaysKey;
            internal static string ModuleMaskKey;
            internal static string IssuedAtKey;
            internal static string UpdatedAtKey;
            internal static string OwnerNameKey;
            internal static string ExpiresAtKey;
            internal static string LifetimeFlagKey;
            internal static string CompanyNameKey;
            internal static string EmailKey;
            internal static string NoteKey;
            internal static string ExtraKey;

            #region constructor zone LicenseConstants
            /// <summary>
            /// Each tag comes from AppHelpers.auo; LicenseData writes and matches its twelve
            /// serialized fields against the tags set here, so changing a value here makes data
            /// written earlier unreadable for that field.
            /// </summary>
            static LicenseConstants()
            {
                ProductNameKey = AppHelpers.auo(3004);
                ProductVersionKey = AppHelpers.auo(3050);
                ProductCodeKey = AppHelpers.auo(3066);
                LicenseTypeKey = AppHelpers.auo(3116);
                SerialKeyKey = AppHelpers.auo(3156);
                HardwareIdKey = AppHelpers.auo(3194);
                ActivationKey = AppHelpers.auo(3226);
                SupportKey = AppHelpers.auo(3264);
                ReleaseKey = AppHelpers.auo(3306);
                BuildKey = AppHelpers.auo(3348);
                RegionKey = AppHelpers.auo(3386);
                LanguageKey = AppHelpers.auo(3424);
                PlatformKey = AppHelpers.auo(3470);
                DefaultProductKey = AppHelpers.auo(3504);
                VendorKey = AppHelpers.auo(3566);
                ServerKey = AppHelpers.auo(3598);
                ProxyKey = AppHelpers.auo(3624);
                PortKey = AppHelpers.auo(3654);
                TimeoutKey = AppHelpers.auo(3678);
                RetryKey = AppHelpers.auo(3716);
                RegistrationKey = AppHelpers.auo(3748);
                ChannelKey = AppHelpers.auo(3790);
                FeatureKey = AppHelpers.auo(3826);
                ModeKey = AppHelpers.auo(3864);
                LevelKey = AppHelpers.auo(3898);
                TierKey = AppHelpers.auo(3934);
                UsageCountKey = AppHelpers.auo(3962);
                MaxUsesKey = AppHelpers.auo(3968);
                TrialDaysKey = AppHelpers.auo(3974);
                GraceDaysKey = AppHelpers.auo(3980);
                ModuleMaskKey = AppHelpers.auo(3986);
                IssuedAtKey = AppHelpers.auo(3992);
                UpdatedAtKey = AppHelpers.auo(3998);
                OwnerNameKey = AppHelpers.auo(4004);
                ExpiresAtKey = AppHelpers.auo(4010);
                LifetimeFlagKey = AppHelpers.auo(4016);
                CompanyNameKey = AppHelpers.auo(4022);
                EmailKey = AppHelpers.auo(4028);
                NoteKey = AppHelpers.auo(4034);
                ExtraKey = AppHelpers.auo(4042);
            }
            #endregion constructor zone LicenseConstants
        }
        #endregion nested LicenseConstants

        #region nested LicenseData
        /// <summary>
        /// A license record that is written as encrypted Base64 text by SerializeEncrypted and read
        /// back by TryLoadEncrypted; both sides must use the same key, vector and AppHelpers.aul
        /// algorithm.
        /// </summary>
        internal class LicenseData
        {
            internal DateTime IssuedAt;
            internal DateTime UpdatedAt;
            internal DateTime ExpiresAt;
            internal int UsageCount;
            internal int MaxUses;
            internal int TrialDays;
            internal ulong ModuleMask;
            internal int GraceDays;
            internal string OwnerName;
            internal bool IsLifetime;
            internal string CompanyName;
            internal string Email;
            /// <summary>
            /// Scratch text built up by AppendField and AppendValue; after SerializeEncrypted it
            /// holds the final Base64 string.
            /// </summary>
            private string serializedBuffer;

            #region constructor zone LicenseData
            /// <summary>
            /// Defaults apply to any field missing from loaded text: issue and update times are the
            /// current local time, expiry is year 1700, the lifetime flag is true and trial days is
            /// 1.
            /// </summary>
            public LicenseData()
            {
                IssuedAt = DateTime.Now;
                UpdatedAt = DateTime.Now;
                ExpiresAt = new DateTime(1700, 1, 1);
                TrialDays = 1;
                OwnerName = "";
                IsLifetime = true;
                CompanyName = "";
                Email = "";
                serializedBuffer = "";
            }
            #endregion constructor zone LicenseData

            #region implementation nested type LicenseData

            #region TryLoadEncrypted
            /// <summary>
            /// Decrypts the Base64 text and fills the fields named in it, returning false only when
            /// a value fails to parse; fields whose tags are absent keep their current values.
            /// </summary>
            internal bool TryLoadEncrypted(string base64Code, byte[] key, byte[] vector)
            {
                // The Base64 decoding and decryption sit outside the try, so malformed text or a
                // wrong key throws to the caller instead of returning false.
                byte[] buffer = Convert.FromBase64String(base64Code);
                SymmetricAlgorithm des = AppHelpers.aul();
                des.Mode = CipherMode.CBC;
                ICryptoTransform transform = des.CreateDecryptor(key, vector);
                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms, transform, CryptoStreamMode.Write);
                cs.Write(buffer, 0, buffer.Length);
                // FlushFinalBlock processes the last block and its padding; without it the tail of
                // the plaintext would be missing from the memory stream.
                cs.FlushFinalBlock();
                byte[] Message = ms.ToArray();
                ms.Close();
                cs.Close();
                // The decrypted bytes are read as UTF-16, matching the encoding SerializeEncrypted
                // uses before encrypting.
                base64Code = Encoding.Unicode.GetString(Message, 0, Message.Length);
                string[] strs;
                try
                {
                    // The loader splits on '|', so the round trip holds only while the separator
                    // written by AppendField and AppendValue is that character, and no string
                    // value contains it.
                    strs = base64Code.Split('|');
                    // Parts are read as tag/value pairs; an odd trailing part is ignored, so five
                    // parts give two pairs.
                    for (int i = 0; i < strs.Length / 2; i++)
                    {
                        // Tags are compared exactly; an unknown tag is skipped without error, and
                        // a tag seen twice leaves the later value in place.
                        if (strs[i * 2] == ActivationLicenseProvider.LicenseConstants.UsageCountKey)
                        {
                            UsageCount = ParseInt(strs[i * 2 + 1]);
                        }
                        else if (strs[i * 2] == ActivationLicenseProvider.LicenseConstants.MaxUsesKey)
                        {
                            MaxUses = ParseInt(strs[i * 2 + 1]);
                        }
                        else if (strs[i * 2] == ActivationLicenseProvider.LicenseConstants.TrialDaysKey)
                        {
                            TrialDays = ParseInt(strs[i * 2 + 1]);
                        }
                        else if (strs[i * 2] == ActivationLicenseProvider.LicenseConstants.GraceDaysKey)
                        {
                            GraceDays = ParseInt(strs[i * 2 + 1]);
                        }
                        else if (strs[i * 2] == ActivationLicenseProvider.LicenseConstants.ModuleMaskKey)
                        {
                            ModuleMask = ParseULong(strs[i * 2 + 1]);
                        }
                        else if (strs[i * 2] == ActivationLicenseProvider.LicenseConstants.IssuedAtKey)
                        {
                            IssuedAt = ParseDateTime(strs[i * 2 + 1]);
                        }
                        else if (strs[i * 2] == ActivationLicenseProvider.LicenseConstants.UpdatedAtKey)
                        {
                            UpdatedAt = ParseDateTime(strs[i * 2 + 1]);
                        }
                        else if (strs[i * 2] == ActivationLicenseProvider.LicenseConstants.ExpiresAtKey)
                        {
                            ExpiresAt = ParseDateTime(strs[i * 2 + 1]);
                        }
                        else if (strs[i * 2] == ActivationLicenseProvider.LicenseConstants.LifetimeFlagKey)
                        {
                            IsLifetime = ParseBool(strs[i * 2 + 1]);
                        }
                        else if (strs[i * 2] == ActivationLicenseProvider.LicenseConstants.OwnerNameKey)
                        {
                            OwnerName = (strs[i * 2 + 1]);
                        }
                        else if (strs[i * 2] == ActivationLicenseProvider.LicenseConstants.CompanyNameKey)
                        {
                            CompanyName = (strs[i * 2 + 1]);
                        }
                        else if (strs[i * 2] == ActivationLicenseProvider.LicenseConstants.EmailKey)
                        {
                            Email = (strs[i * 2 + 1]);
                        }
                    }
                }
                catch
                {
                    // Fields assigned before the failing value keep their new values, so a false
                    // result can leave the record partly loaded.
                    return false;
                }
                return (true);
            }
            #endregion

            #region ParseBool
            /// <summary>
            /// Returns true only for text exactly equal to auo(296), the string AppendValue writes
            /// for true; any other text, including the false marker, gives false.
            /// </summary>
            internal bool ParseBool(string strparam)
            {
                if (strparam == AppHelpers.auo(296))
                    return true;
                return false;
            }
            #endregion

            #region ParseInt
            /// <summary>
            /// Convert.ToInt32 throws FormatException for non-numeric text and OverflowException
            /// beyond the int range, which TryLoadEncrypted turns into false.
            /// </summary>
            internal int ParseInt(string strparam)
            {
                return Convert.ToInt32(strparam);
            }
            #endregion

            #region ParseULong
            internal ulong ParseULong(string strparam)
            {
                return Convert.ToUInt64(strparam);
            }
            #endregion

            #region ParseDateTime
            /// <summary>
            /// Reads year, month and day from characters 0-3, 4-5 and 6-7, and hour and minute from
            /// 8-9 and 10-11 when present; seconds are always zero.
            /// </summary>
            internal DateTime ParseDateTime(string strparam)
            {
                string strYear = strparam.Substring(0, 4);
                string strMonth = strparam.Substring(4, 2);
                string strDay = strparam.Substring(6, 2);
                // With exactly eight characters the hour and minute come from these default
                // strings instead of the text.
                string strHour = AppHelpers.auo(4048);
                string strMinute = AppHelpers.auo(296);
                // Text longer than eight but shorter than twelve characters makes Substring throw
                // ArgumentOutOfRangeException.
                if (strparam.Length > 8)
                {
                    strHour = strparam.Substring(8, 2);
                    strMinute = strparam.Substring(10, 2);
                }
                // A value ending in auo(4054) is taken as UTC and converted to local time; any
                // other value is returned with unspecified kind, and AppendValue never writes that
                // suffix.
                bool utc = strparam.EndsWith(AppHelpers.auo(4054));
                if (utc)
                    return new DateTime(Convert.ToInt32(strYear), Convert.ToInt32(strMonth), Convert.ToInt32(strDay), Convert.ToInt32(strHour), Convert.ToInt32(strMinute), 0, DateTimeKind.Utc).ToLocalTime();
                else
                    return new DateTime(Convert.ToInt32(strYear), Convert.ToInt32(strMonth), Convert.ToInt32(strDay), Convert.ToInt32(strHour), Convert.ToInt32(strMinute), 0);
            }
            #endregion

            #region SerializeEncrypted
            /// <summary>
            /// Rebuilds the text from scratch as twelve tag/value pairs in a fixed order, encodes
            /// it as UTF-16, encrypts it in CBC mode and returns it as Base64; the loader matches
            /// by tag, so the order here is not required for reading.
            /// </summary>
            internal string SerializeEncrypted(byte[] key, byte[] vector)
            {
                serializedBuffer = "";
                // The first AppendField adds no leading separator because the buffer was just
                // cleared.
                AppendField(ActivationLicenseProvider.LicenseConstants.UsageCountKey);
                AppendValue(UsageCount);
                AppendField(ActivationLicenseProvider.LicenseConstants.MaxUsesKey);
                AppendValue(MaxUses);
                AppendField(ActivationLicenseProvider.LicenseConstants.TrialDaysKey);
                AppendValue(TrialDays);
                AppendField(ActivationLicenseProvider.LicenseConstants.GraceDaysKey);
                AppendValue(GraceDays);
                AppendField(ActivationLicenseProvider.LicenseConstants.ModuleMaskKey);
                AppendValue(ModuleMask);
                AppendField(ActivationLicenseProvider.LicenseConstants.IssuedAtKey);
                AppendValue(IssuedAt);
                AppendField(ActivationLicenseProvider.LicenseConstants.UpdatedAtKey);
                AppendValue(UpdatedAt);
                AppendField(ActivationLicenseProvider.LicenseConstants.ExpiresAtKey);
                AppendValue(ExpiresAt);
                AppendField(ActivationLicenseProvider.LicenseConstants.LifetimeFlagKey);
                AppendValue(IsLifetime);
                AppendField(ActivationLicenseProvider.LicenseConstants.OwnerNameKey);
                AppendValue(OwnerName);
                AppendField(ActivationLicenseProvider.LicenseConstants.CompanyNameKey);
                AppendValue(CompanyName);
                AppendField(ActivationLicenseProvider.LicenseConstants.EmailKey);
                AppendValue(Email);
                byte[] buffer;
                buffer = Encoding.Unicode.GetBytes(serializedBuffer);
                SymmetricAlgorithm des = AppHelpers.aul();
                des.Mode = CipherMode.CBC;
                ICryptoTransform transform = des.CreateEncryptor(key, vector);
                MemoryStream ms = new MemoryStream();
                CryptoStream cs = new CryptoStream(ms, transform, CryptoStreamMode.Write);
                cs.Write(buffer, 0, buffer.Length);
                // Needed so the final padded block is written before the bytes are copied out of
                // the memory stream.
                cs.FlushFinalBlock();
                byte[] Message = ms.ToArray();
                ms.Close();
                cs.Close();
                // The Base64 result is also kept in serializedBuffer, replacing the plain text
                // built above.
                serializedBuffer = Convert.ToBase64String(Message);
                return serializedBuffer;
            }
            #endregion

            #region AppendField
            /// <summary>
            /// Adds a separator before a tag only when the buffer already has content, so the text
            /// never starts with a separator.
            /// </summary>
            internal void AppendField(string str)
            {
                if (serializedBuffer.Length > 0)
                {
                    serializedBuffer += AppHelpers.auo(4064);
                }
                serializedBuffer += str;
            }
            #endregion

            #region AppendValue
            /// <summary>
            /// Always writes the separator and then the value in text form, giving tag, separator,
            /// value, separator, tag; an unsupported type, including null, throws.
            /// </summary>
            internal void AppendValue(object v)
            {
                serializedBuffer += AppHelpers.auo(4064);
                if (v is int)
                {
                    serializedBuffer += ((int)v).ToString();
                }
                else if (v is DateTime)
                {
                    // Dates are written as year, month, day, hour and minute with auo(4070) and
                    // auo(4078) formatting and no seconds or UTC marker, so ParseDateTime reads
                    // them back as unspecified-kind values truncated to the minute.
                    serializedBuffer += ((DateTime)v).Year.ToString(AppHelpers.auo(4070));
                    serializedBuffer += ((DateTime)v).Month.ToString(AppHelpers.auo(4078));
                    serializedBuffer += ((DateTime)v).Day.ToString(AppHelpers.auo(4078));
                    serializedBuffer += ((DateTime)v).Hour.ToString(AppHelpers.auo(4078));
                    serializedBuffer += ((DateTime)v).Minute.ToString(AppHelpers.auo(4078));
                }
                else if (v is ulong)
                {
                    serializedBuffer += ((ulong)v).ToString();
                }
                else if (v is string)
                {
                    // Strings are written unchanged, so a value containing the loader's split
                    // character shifts every later tag/value pair on load.
                    serializedBuffer += ((string)v).ToString();
                }
                else if (v is bool)
                {
                    // Booleans are written as auo(296) or auo(4048); ParseBool recognises only the
                    // first.
                    if ((bool)v)
                        serializedBuffer += AppHelpers.auo(296);
                    else
                        serializedBuffer += AppHelpers.auo(4048);
                }
                else
                    throw new Exception(AppHelpers.auo(4086));
            }
            #endregion

            #endregion
        }
        #endregion nested LicenseData

        #region nested LicenseData2
        internal partial class LicenseData2
        {
            internal string Identifier;
            /// <summary>
            /// Created empty by the constructor, so code adding to it need not check for null.
            /// </summary>
            internal ArrayList Items;
            internal bool UseMacCheck;
            internal bool UseDiskCheck;
            internal bool AllowOffline;
            internal bool StrictMode;
            internal bool AutoRenew;
            internal string ContactUrl;
            internal string SupportUrl;
            internal bool ShowNotice;
            internal bool LogErrors;
            internal bool EnableRemote;
            internal bool AllowClockSkew;
            internal bool CheckClock;
            internal bool UseCache;
            internal bool ShowDialog;
            internal bool ReservedFlag;
            internal bool PersistState;
            internal string Secret;
            internal bool VerifySignature;
            internal bool AllowProxy;
            internal bool AllowRedirect;
            internal string Prefix;
            internal bool UseFallback;
            internal int PeriodDays;
            internal string DefaultProduct;
            internal int Retries;
            internal int TimeoutSeconds;
            internal bool ForceRefresh;
            internal bool SkipWarning;
            internal int WarningDays;
            internal bool AllowDebug;
            internal DateTime NextCheck;
            internal bool CompressCache;
            internal int MaxSize;
            internal bool TrackUsage;
            internal int Interval;
            internal bool LimitRequests;
            internal int CacheMinutes;
            internal bool KeepHistory;
            internal int Level;
            internal bool AllowUpgrade;
            internal bool ValidateHost;
            internal bool ValidateCertificate;
            internal bool ValidateTime;
            internal bool ValidateModule;
            internal bool ValidateOwner;
            internal bool ValidateEmail;
            internal bool ValidateCompany;
            internal bool ValidateRegion;
            internal bool ValidateLanguage;
            internal bool ValidatePlatform;
            internal bool ValidateVendor;
            internal bool ValidateChannel;
            internal bool ValidateFeature;
            internal bool ValidateMode;
            internal bool ValidateTier;
            internal bool ValidateBuild;
            internal string MessageTitle;
            internal string MessageBody;
            internal string MessageExpired;
            internal string MessageTrial;
            internal string MessageInvalid;
            internal string MessageOffline;
            internal string MessageRenew;
            internal string MessageSupport;
            internal string MessageUpgrade;
            internal string MessageContact;
            internal string MessageFooter;
            internal bool ShowMessages;
            internal int RenewDays;
            internal string LastError;
            internal string ProductTag;
            internal Hashtable Properties;
            internal static CustomRsa SharedVerifier;

            #region constructor zone LicenseData2
            /// <summary>
            /// Sets defaults for a fresh instance; fields not assigned here keep the language
            /// defaults of false, zero, null or DateTime.MinValue.
            /// </summary>
            public LicenseData2()
            {
                Identifier = "";
                Items = new ArrayList();
                UseMacCheck = true;
                UseDiskCheck = true;
                ContactUrl = "";
                SupportUrl = "";
                EnableRemote = true;
                UseCache = true;
                Secret = "";
                VerifySignature = true;
                Prefix = AppHelpers.auo(4122);
                PeriodDays = 28;
                DefaultProduct = ActivationLicenseProvider.LicenseConstants.DefaultProductKey;
                Retries = 5;
                WarningDays = 31;
                // The next check is set one day after construction, measured in local time.
                NextCheck = System.DateTime.Now.AddDays(1);
                MaxSize = 20;
                Interval = 10;
                CacheMinutes = 60;
                Level = 1;
                ValidateHost = true;
                ValidateCertificate = true;
                ValidateTime = true;
                ValidateModule = true;
                ValidateOwner = true;
                ValidateEmail = true;
                ValidateCompany = true;
                ValidateRegion = true;
                ValidateLanguage = true;
                ValidatePlatform = true;
                ValidateVendor = true;
                ValidateChannel = true;
                ValidateMode = true;
                ValidateTier = true;
                ValidateBuild = true;
                MessageTitle = AppHelpers.auo(4140);
                MessageBody = AppHelpers.auo(4452);
                MessageExpired = AppHelpers.auo(4674);
                MessageTrial = AppHelpers.auo(5102);
                MessageInvalid = AppHelpers.auo(5372);
                MessageOffline = AppHelpers.auo(5546);
                MessageRenew = AppHelpers.auo(5880);
                MessageSupport = AppHelpers.auo(5934);
                MessageUpgrade = AppHelpers.auo(6096);
                MessageContact = AppHelpers.auo(6288);
                MessageFooter = AppHelpers.auo(6474);
                ShowMessages = true;
                RenewDays = 90;
                LastError = "";
                ProductTag = AppHelpers.auo(6584);
                Properties = new Hashtable();
            }
            #endregion constructor zone LicenseData2

            #region implementation nested type LicenseData2
            //Check licensing info and modification.
            #region VerifyPackage
            internal bool VerifyPackage(byte[] lic)
            {
                // Any exception while reading or checking, such as a package shorter than four
                // bytes or a negative length prefix, turns into a false result.
                try
                {
                    MemoryStream ms = new MemoryStream(lic);
                    BinaryReader binaryReader = new BinaryReader(ms);
                    // Reading starts at byte zero, where the package layout begins.
                    ms.Position = 0;

                    // The first four bytes are a little-endian Int32 giving the signature length;
                    // for a 100-byte package with prefix 64, the signature is bytes 4 to 67.
                    byte[] signature = binaryReader.ReadBytes(binaryReader.ReadInt32());
                    // Everything after the signature is the signed data, 32 bytes in the 100-byte
                    // example; if the prefix overstates the length, ReadBytes returns fewer bytes
                    // and this count becomes zero.
                    byte[] signedData = binaryReader.ReadBytes((int)(ms.Length - 4 - signature.Length));
                    binaryReader.Close();
                    // The package is accepted only when baw returns true for the object bav builds
                    // from auo(718) with the value 2048, the signed data and the signature.
                    if (ActivationLicenseProvider.baw(ActivationLicenseProvider.bav(AppHelpers.auo(718), 2048), signedData, signature))
                        return true;
                    else
                        return false;
                }
                catch
                {
                    return false;
                }
            }
            #endregion

            #region ReadSizedBlock
            /// <summary>
            /// Reads a block prefixed by a single length byte, so a block holds at most 255 bytes;
            /// position is advanced past the length byte and the block.
            /// </summary>
            private static byte[] ReadSizedBlock(ref int position, byte[] data)
            {
                // With position 5 and data[5] equal to 3, bytes 6 to 8 are copied and position
                // becomes 9; a length running past the end of data makes Array.Copy throw.
                byte[] bt3 = new byte[data[position]];
                System.Array.Copy(data, position + 1, bt3, 0, bt3.Length);
                position = position + 1 + bt3.Length;
                return bt3;
            }
            #endregion
            #endregion
        }
        #endregion nested LicenseData2

        #endregion nested type
    }
    #endregion ActivationLicenseProvider
}

#pragma warning restore CA2202
