/*
 * Builds a machine fingerprint from WMI network adapter data, from one property of a WMI class's
 * instances, and from the first entry that the native GetAdaptersInfo call returns. It also reads
 * and writes encrypted license records. Each WMI reader runs its queries once per process, keeps
 * the result in a static cache guarded by a loaded flag, and returns an empty string on any
 * failure. LicenseData turns named fields into name/value text, encrypts its UTF-16 bytes in CBC
 * mode and base64-encodes the result; TryLoad reverses those steps. LicenseLoader holds default
 * licensing and reminder settings and checks signed blobs. Field names, query texts and format
 * strings all come from TextLookup.ayh lookups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using dj;

namespace LicenseGuard
{
   internal partial class HardwareLicenseProvider : LicenseProvider
   {
      private uint revision = 1u;

      /// <summary>
      /// Returns the trimmed value of property ayh(2024) from the first adapter in the second WMI
      /// query whose property ayh(2814) equals one of the addresses collected from the first query.
      /// Addresses are tried in query order. The loaded flag is set before any query runs, so a
      /// failure or an empty result is cached too, and later calls return it without querying
      /// again.
      /// </summary>
      private static string ReadAdapterSerial()
      {
         if (adapterIdLoaded)
         {
            return cachedAdapterId;
         }
         adapterIdLoaded = true;
         cachedAdapterId = "";
         try
         {
            ArrayList macAddresses = new ArrayList();
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(TextLookup.ayh(2610));
            foreach (ManagementObject configuration in searcher.Get())
            {
               // Keeps property ayh(2672) only from instances that have it and whose property
               // ayh(2692) is present and equals neither of the two excluded values.
               if (configuration[TextLookup.ayh(2672)] != null && configuration[TextLookup.ayh(2692)] != null && configuration[TextLookup.ayh(2692)].ToString() != TextLookup.ayh(2722) && configuration[TextLookup.ayh(2692)].ToString() != TextLookup.ayh(2732))
               {
                  macAddresses.Add(configuration[TextLookup.ayh(2672)].ToString());
               }
            }
            // The adapter collection is fetched once and enumerated again for each collected
            // address, so the work grows with addresses times adapters.
            searcher = new ManagementObjectSearcher(TextLookup.ayh(2744));
            ManagementObjectCollection adapters = searcher.Get();
            foreach (string macAddress in macAddresses)
            {
               foreach (ManagementObject adapter in adapters)
               {
                  if (adapter[TextLookup.ayh(2814)] != null)
                  {
                     string adapterMac = adapter[TextLookup.ayh(2814)].ToString();
                     if (adapterMac == macAddress && adapter[TextLookup.ayh(2024)] != null)
                     {
                        object value = adapter[TextLookup.ayh(2024)];
                        // An empty value, or one starting with character code 31, ends the search
                        // for this address only: break leaves the inner loop, and the next address
                        // is tried.
                        if (value == null || value.ToString() == string.Empty || value.ToString()[0] == Convert.ToChar(31))
                        {
                           break;
                        }
                        cachedAdapterId = value.ToString().Trim();
                        return cachedAdapterId;
                     }
                  }
               }
            }
         }
         catch
         {
            // Any WMI or conversion exception leaves the cache empty. The loaded flag stays set,
            // so the query is not retried.
            cachedAdapterId = "";
         }
         return "";
      }

      /// <summary>
      /// Checks a key against the set that ReadNetworkKey fills while matching adapters, so the
      /// answer depends on whether ReadNetworkKey has already run in this process.
      /// </summary>
      internal static bool IsKnownHash(string hash)
      {
         return knownHashes.Contains(hash);
      }

      /// <summary>
      /// Returns the name (property ayh(2024)) of the first matching adapter that was not marked
      /// non-physical. Along the way it registers a derived key in knownHashes for every matching
      /// named adapter. It queries only once per process; later calls return the cached value,
      /// which is empty when nothing was found.
      /// </summary>
      private static string ReadNetworkKey()
      {
         if (networkIdLoaded)
         {
            return cachedNetworkId;
         }
         networkIdLoaded = true;
         cachedNetworkId = "";
         // found tells a real hit apart from the empty starting cache value, so only a matched,
         // non-excluded adapter produces a result.
         bool found = false;
         try
         {
            ArrayList macAddresses = new ArrayList();
            Dictionary<string, string> names = new Dictionary<string, string>();
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(TextLookup.ayh(2610));
            Hashtable excluded = new Hashtable();
            foreach (ManagementObject configuration in searcher.Get())
            {
               if (configuration[TextLookup.ayh(2672)] != null && configuration[TextLookup.ayh(2692)] != null && configuration[TextLookup.ayh(2692)].ToString() != TextLookup.ayh(2722) && configuration[TextLookup.ayh(2692)].ToString() != TextLookup.ayh(2732))
               {
                  // An adapter counts as physical unless property ayh(2824) equals ayh(2846), or
                  // its upper-cased text contains ayh(2880) or ayh(2904).
                  bool isPhysical = true;
                  if (configuration[TextLookup.ayh(2824)] != null && configuration[TextLookup.ayh(2824)].ToString() == TextLookup.ayh(2846))
                  {
                     isPhysical = false;
                  }
                  if (isPhysical && configuration[TextLookup.ayh(2824)] != null)
                  {
                     string upperText = configuration[TextLookup.ayh(2824)].ToString().ToUpper();
                     if (upperText.IndexOf(TextLookup.ayh(2880)) >= 0 || upperText.IndexOf(TextLookup.ayh(2904)) >= 0)
                     {
                        isPhysical = false;
                     }
                  }
                  // Every filtered address is kept for the matching pass. Only addresses with a
                  // non-blank trimmed name get a names entry, and only named non-physical ones go
                  // into excluded. An unnamed address can never match later, because names lacks
                  // it.
                  macAddresses.Add(configuration[TextLookup.ayh(2672)].ToString());
                  if (configuration[TextLookup.ayh(2024)] != null && configuration[TextLookup.ayh(2024)].ToString().Trim().Length > 0)
                  {
                     names[configuration[TextLookup.ayh(2672)].ToString()] = configuration[TextLookup.ayh(2024)].ToString().Trim();
                     if (!isPhysical)
                     {
                        excluded.Add(configuration[TextLookup.ayh(2672)].ToString(), configuration[TextLookup.ayh(2672)].ToString());
                     }
                  }
               }
            }
            searcher = new ManagementObjectSearcher(TextLookup.ayh(2744));
            ManagementObjectCollection adapters = searcher.Get();
            foreach (string macAddress in macAddresses)
            {
               foreach (ManagementObject adapter in adapters)
               {
                  if (adapter[TextLookup.ayh(2814)] != null)
                  {
                     string adapterMac = adapter[TextLookup.ayh(2814)].ToString();
                     if (adapterMac == macAddress && names.ContainsKey(adapterMac))
                     {
                        // The key joins bytes 3 and 11 of what ayf returns for the name's UTF-16
                        // bytes, each formatted with ayh(1578). ayf must return at least 12 bytes,
                        // otherwise the index throws and the outer catch ends the whole pass.
                        byte[] hash = TextLookup.ayf(Encoding.Unicode.GetBytes(names[adapterMac]));
                        string key = hash[3].ToString(TextLookup.ayh(1578));
                        key += hash[11].ToString(TextLookup.ayh(1578));
                        knownHashes.Add(key, key);
                        // The loops keep running after the first hit so that every matching
                        // adapter still adds its key. Only the first non-excluded adapter, in
                        // address order, sets the cached name.
                        if (!found && !excluded.ContainsKey(adapterMac))
                        {
                           found = true;
                           cachedNetworkId = names[adapterMac];
                        }
                     }
                  }
               }
            }
         }
         catch
         {
         }
         if (found)
         {
            return cachedNetworkId;
         }
         return "";
      }

      /// <summary>
      /// Takes property ayh(2960) from the first instance of WMI class ayh(2926) whose value passes
      /// the filters, keeps only the text after the last backslash, and caches the result for the
      /// process, including an empty result.
      /// </summary>
      private static string ReadDiskVolumeId()
      {
         if (!diskVolumeIdLoaded)
         {
            diskVolumeIdLoaded = true;
            try
            {
               string text = string.Empty;
               ManagementClass managementClass = new ManagementClass(TextLookup.ayh(2926));
               ManagementObjectCollection instances = managementClass.GetInstances();
               foreach (ManagementObject managementObject in instances)
               {
                  // The inner try lets one unreadable instance be skipped without ending the scan.
                  try
                  {
                     if (text == string.Empty && managementObject.Properties[TextLookup.ayh(2960)] != null && managementObject.Properties[TextLookup.ayh(2960)].Value != null)
                     {
                        text = managementObject.Properties[TextLookup.ayh(2960)].Value.ToString();
                        // A value is rejected when it contains ayh(2986), or when the instance's
                        // ayh(2692) property equals either of the two values the adapter readers
                        // also exclude. A rejected value is reset to empty so the next instance is
                        // tried.
                        if (text.Length > 0 && text.IndexOf(TextLookup.ayh(2986)) >= 0)
                        {
                           text = "";
                        }
                        if (managementObject.Properties[TextLookup.ayh(2692)] != null && managementObject.Properties[TextLookup.ayh(2692)].Value != null)
                        {
                           if (managementObject.Properties[TextLookup.ayh(2692)].Value.ToString() == TextLookup.ayh(2722))
                           {
                              text = "";
                           }
                           if (managementObject.Properties[TextLookup.ayh(2692)].Value.ToString() == TextLookup.ayh(2732))
                           {
                              text = "";
                           }
                        }
                        if (text.Length == 0)
                        {
                           text = string.Empty;
                        }
                        else
                        {
                           // break stops at the first accepted value, so instance order decides
                           // which value is used.
                           break;
                        }
                     }
                  }
                  catch
                  {
                  }
               }
               if (text == string.Empty)
               {
                  text = "";
               }
               diskVolumeId = text;
               if (diskVolumeId.Length > 0)
               {
                  // A value made of segments A, B and C separated by backslashes becomes C; a
                  // value with no backslash is kept whole.
                  string[] array = diskVolumeId.Split('\\');
                  diskVolumeId = array[array.Length - 1];
               }
            }
            catch
            {
               // When the class query itself fails the cache is empty, and because the flag is
               // already set it stays empty.
               diskVolumeId = "";
            }
         }
         return diskVolumeId;
      }

      /// <summary>
      /// Reads the adapter list with the native GetAdaptersInfo call and returns only the first
      /// entry's address bytes, each formatted with ayh(1578) and concatenated in order. It does
      /// not cache, so every call queries again.
      /// </summary>
      internal static string ReadMacAddress()
      {
         string text = string.Empty;
         try
         {
            // The first call uses a buffer the size of one MacAddressTable. When that call returns
            // 111, the buffer is grown to the size the call wrote back into size, and the call is
            // repeated once.
            long size = Marshal.SizeOf(typeof(MacAddressTable));
            IntPtr buffer = Marshal.AllocHGlobal(new IntPtr(size));
            int result = GetAdaptersInfo(buffer, ref size);
            if (result == 111)
            {
               buffer = Marshal.ReAllocHGlobal(buffer, new IntPtr(size));
               result = GetAdaptersInfo(buffer, ref size);
            }
            if (result == 0)
            {
               MacAddressTable table = (MacAddressTable)Marshal.PtrToStructure(buffer, typeof(MacAddressTable));
               // Only the first AddressLength bytes of Address are used, so a six-byte address
               // gives six formatted pieces.
               for (int i = 0; i < table.AddressLength; i++)
               {
                  text += table.Address[i].ToString(TextLookup.ayh(1578));
               }
               Marshal.FreeHGlobal(buffer);
            }
            else
            {
               Marshal.FreeHGlobal(buffer);
            }
         }
         catch
         {
         }
         // Any exception or non-zero result leaves the empty string, which is returned as is.
         if (text == string.Empty)
         {
            text = "";
         }
         return text;
      }

      /// <summary>
      /// Returns a fixed true, and IsPlatformUnsupported returns the matching fixed false. The
      /// active and trial pairs below follow the same pattern.
      /// </summary>
      internal static bool IsPlatformSupported()
      {
         return true;
      }

      internal static bool IsPlatformUnsupported()
      {
         return false;
      }

      internal static bool IsLicenseActive()
      {
         return true;
      }

      internal static bool IsLicenseInactive()
      {
         return false;
      }

      internal static bool IsTrialAllowed()
      {
         return true;
      }

      internal static bool IsTrialDenied()
      {
         return false;
      }

      /// <summary>
      /// Holds field names and other text keys as static strings, filled once from TextLookup.ayh
      /// by the static constructor. LicenseData matches and writes record fields by these names,
      /// and LicenseLoader takes its default plan from ConfigKey14.
      /// </summary>
      internal class ReplaceTokens
      {
         internal static string ConfigKey01;
         internal static string ConfigKey02;
         internal static string ConfigKey03;
         internal static string ConfigKey04;
         internal static string ConfigKey05;
         internal static string ConfigKey06;
         internal static string ConfigKey07;
         internal static string ConfigKey08;
         internal static string ConfigKey09;
         internal static string ConfigKey10;
         internal static string ConfigKey11;
         internal static string ConfigKey12;
         internal static string ConfigKey13;
         internal static string ConfigKey14;
         internal static string ConfigKey15;
         internal static string ConfigKey16;
         internal static string ConfigKey17;
         internal static string ConfigKey18;
         internal static string ConfigKey19;
         internal static string ConfigKey20;
         internal static string ConfigKey21;
         internal static string ConfigKey22;
         internal static string ConfigKey23;
         internal static string ConfigKey24;
         internal static string ConfigKey25;
         internal static string ConfigKey26;
         internal static string SeatsKey;
         internal static string UsersKey;
         internal static string VersionKey;
         internal static string LevelKey;
         internal static string FlagsKey;
         internal static string IssuedKey;
         internal static string UpdatedKey;
         internal static string CustomerKey;
         internal static string ExpiresKey;
         internal static string ActiveKey;
         internal static string ProductKey;
         internal static string EditionKey;
         internal static string ConfigKey27;
         internal static string ConfigKey28;

         static ReplaceTokens()
         {
            ReplaceTokens.ConfigKey01 = TextLookup.ayh(3004);
            ReplaceTokens.ConfigKey02 = TextLookup.ayh(3050);
            ReplaceTokens.ConfigKey03 = TextLookup.ayh(3066);
            ReplaceTokens.ConfigKey04 = TextLookup.ayh(3116);
            ReplaceTokens.ConfigKey05 = TextLookup.ayh(3156);
            ReplaceTokens.ConfigKey06 = TextLookup.ayh(3194);
            ReplaceTokens.ConfigKey07 = TextLookup.ayh(3226);
            ReplaceTokens.ConfigKey08 = TextLookup.ayh(3264);
            ReplaceTokens.ConfigKey09 = TextLookup.ayh(3306);
            ReplaceTokens.ConfigKey10 = TextLookup.ayh(3348);
            ReplaceTokens.ConfigKey11 = TextLookup.ayh(3386);
            ReplaceTokens.ConfigKey12 = TextLookup.ayh(3424);
            ReplaceTokens.ConfigKey13 = TextLookup.ayh(3470);
            ReplaceTokens.ConfigKey14 = TextLookup.ayh(3504);
            ReplaceTokens.ConfigKey15 = TextLookup.ayh(3566);
            ReplaceTokens.ConfigKey16 = TextLookup.ayh(3598);
            ReplaceTokens.ConfigKey17 = TextLookup.ayh(3624);
            ReplaceTokens.ConfigKey18 = TextLookup.ayh(3654);
            ReplaceTokens.ConfigKey19 = TextLookup.ayh(3678);
            ReplaceTokens.ConfigKey20 = TextLookup.ayh(3716);
            ReplaceTokens.ConfigKey21 = TextLookup.ayh(3748);
            ReplaceTokens.ConfigKey22 = TextLookup.ayh(3790);
            ReplaceTokens.ConfigKey23 = TextLookup.ayh(3826);
            ReplaceTokens.ConfigKey24 = TextLookup.ayh(3864);
            ReplaceTokens.ConfigKey25 = TextLookup.ayh(3898);
            ReplaceTokens.ConfigKey26 = TextLookup.ayh(3934);
            ReplaceTokens.SeatsKey = TextLookup.ayh(3962);
            ReplaceTokens.UsersKey = TextLookup.ayh(3968);
            ReplaceTokens.VersionKey = TextLookup.ayh(3974);
            ReplaceTokens.LevelKey = TextLookup.ayh(3980);
            ReplaceTokens.FlagsKey = TextLookup.ayh(3986);
            ReplaceTokens.IssuedKey = TextLookup.ayh(3992);
            ReplaceTokens.UpdatedKey = TextLookup.ayh(3998);
            ReplaceTokens.CustomerKey = TextLookup.ayh(4004);
            ReplaceTokens.ExpiresKey = TextLookup.ayh(4010);
            ReplaceTokens.ActiveKey = TextLookup.ayh(4016);
            ReplaceTokens.ProductKey = TextLookup.ayh(4022);
            ReplaceTokens.EditionKey = TextLookup.ayh(4028);
            ReplaceTokens.ConfigKey27 = TextLookup.ayh(4034);
            ReplaceTokens.ConfigKey28 = TextLookup.ayh(4042);
         }
      }

      /// <summary>
      /// One license record. TryLoad fills the fields from an encrypted string and Encrypt writes
      /// them back, both using the keys in ReplaceTokens. Any field missing from a loaded record
      /// keeps its constructor default.
      /// </summary>
      internal class LicenseData
      {
         internal DateTime IssuedAt;
         internal DateTime LastCheckedAt;
         internal DateTime ExpiresAt;
         internal int Seats;
         internal int Users;
         internal int Version;
         internal ulong Flags;
         internal int Level;
         internal string Customer;
         internal bool IsActive;
         internal string Product;
         internal string Edition;

         /// <summary>
         /// Working buffer for Encrypt. After Encrypt returns, it holds the base64 result rather
         /// than the plain text.
         /// </summary>
         private string payload;

         public LicenseData()
         {
            this.IssuedAt = DateTime.Now;
            this.LastCheckedAt = DateTime.Now;
            this.ExpiresAt = new DateTime(1700, 1, 1);
            this.Seats = 0;
            this.Users = 0;
            this.Version = 1;
            this.Flags = 0UL;
            this.Level = 0;
            this.Customer = "";
            this.IsActive = true;
            this.Product = "";
            this.Edition = "";
            this.payload = "";
         }

         /// <summary>
         /// Base64-decodes the input, decrypts it in CBC mode with the given key and IV using the
         /// algorithm aye returns, reads the plaintext as UTF-16, and applies each name/value pair
         /// to its field. Decoding and decryption sit outside the try, so bad base64, a wrong key
         /// or bad padding throws to the caller. Only a field value that fails to parse returns
         /// false.
         /// </summary>
         internal bool TryLoad(string encoded, byte[] key, byte[] iv)
         {
            byte[] array = Convert.FromBase64String(encoded);
            SymmetricAlgorithm symmetricAlgorithm = TextLookup.aye();
            symmetricAlgorithm.Mode = CipherMode.CBC;
            ICryptoTransform transform = symmetricAlgorithm.CreateDecryptor(key, iv);
            MemoryStream memoryStream = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
            cryptoStream.Write(array, 0, array.Length);
            // FlushFinalBlock processes the last block and its padding before the buffer is read.
            cryptoStream.FlushFinalBlock();
            byte[] array2 = memoryStream.ToArray();
            memoryStream.Close();
            cryptoStream.Close();
            encoded = Encoding.Unicode.GetString(array2, 0, array2.Length);
            try
            {
               // The text is split on '|' into alternating name and value items; with an odd
               // count, the trailing item is ignored. For example, items A, 1, B, 2 give the pairs
               // (A, 1) and (B, 2). Unknown names are skipped, and a repeated name overwrites the
               // earlier value.
               string[] array3 = encoded.Split(new char[]
               {
                  '|'
               });
               for (int i = 0; i < array3.Length / 2; i++)
               {
                  if (array3[i * 2] == HardwareLicenseProvider.ReplaceTokens.SeatsKey)
                  {
                     this.Seats = this.ParseInt(array3[i * 2 + 1]);
                  }
                  else if (array3[i * 2] == HardwareLicenseProvider.ReplaceTokens.UsersKey)
                  {
                     this.Users = this.ParseInt(array3[i * 2 + 1]);
                  }
                  else if (array3[i * 2] == HardwareLicenseProvider.ReplaceTokens.VersionKey)
                  {
                     this.Version = this.ParseInt(array3[i * 2 + 1]);
                  }
                  else if (array3[i * 2] == HardwareLicenseProvider.ReplaceTokens.LevelKey)
                  {
                     this.Level = this.ParseInt(array3[i * 2 + 1]);
                  }
                  else if (array3[i * 2] == HardwareLicenseProvider.ReplaceTokens.FlagsKey)
                  {
                     this.Flags = this.ParseULong(array3[i * 2 + 1]);
                  }
                  else if (array3[i * 2] == HardwareLicenseProvider.ReplaceTokens.IssuedKey)
                  {
                     this.IssuedAt = this.ParseDate(array3[i * 2 + 1]);
                  }
                  else if (array3[i * 2] == HardwareLicenseProvider.ReplaceTokens.UpdatedKey)
                  {
                     this.LastCheckedAt = this.ParseDate(array3[i * 2 + 1]);
                  }
                  else if (array3[i * 2] == HardwareLicenseProvider.ReplaceTokens.ExpiresKey)
                  {
                     this.ExpiresAt = this.ParseDate(array3[i * 2 + 1]);
                  }
                  else if (array3[i * 2] == HardwareLicenseProvider.ReplaceTokens.ActiveKey)
                  {
                     this.IsActive = this.ParseFlag(array3[i * 2 + 1]);
                  }
                  else if (array3[i * 2] == HardwareLicenseProvider.ReplaceTokens.CustomerKey)
                  {
                     this.Customer = array3[i * 2 + 1];
                  }
                  else if (array3[i * 2] == HardwareLicenseProvider.ReplaceTokens.ProductKey)
                  {
                     this.Product = array3[i * 2 + 1];
                  }
                  else if (array3[i * 2] == HardwareLicenseProvider.ReplaceTokens.EditionKey)
                  {
                     this.Edition = array3[i * 2 + 1];
                  }
               }
            }
            catch
            {
               // Fields set before the failing pair keep their new values, so a false result can
               // leave the record partly updated.
               return false;
            }
            return true;
         }

         /// <summary>
         /// A flag is true only for exact, case-sensitive equality with ayh(296), the text
         /// AppendValue writes for true. Anything else, including null, reads as false.
         /// </summary>
         internal bool ParseFlag(string value)
         {
            return value == TextLookup.ayh(296);
         }

         /// <summary>
         /// Convert.ToInt32 returns 0 for null and throws for non-numeric or out-of-range text,
         /// which TryLoad turns into false; ParseULong below behaves the same way.
         /// </summary>
         internal int ParseInt(string value)
         {
            return Convert.ToInt32(value);
         }

         internal ulong ParseULong(string value)
         {
            return Convert.ToUInt64(value);
         }

         /// <summary>
         /// Reads fixed positions: characters 0–3 give the year, 4–5 the month and 6–7 the day.
         /// When the text is longer than 8, characters 8–9 give the hour and 10–11 the minute.
         /// Seconds are always 0. Text shorter than 8, or 9 to 11 characters long, makes Substring
         /// throw. Without a time part, hour and minute come from ayh(4048) and ayh(296).
         /// </summary>
         internal DateTime ParseDate(string value)
         {
            string s = value.Substring(0, 4);
            string s2 = value.Substring(4, 2);
            string s3 = value.Substring(6, 2);
            string s4 = TextLookup.ayh(4048);
            string text = TextLookup.ayh(296);
            if (value.Length > 8)
            {
               s4 = value.Substring(8, 2);
               text = value.Substring(10, 2);
            }
            // A value ending with ayh(4054) is built as UTC and converted to local time; otherwise
            // the result has unspecified kind. Any text past position 8 is read as hour and
            // minute, so the suffix belongs after the full twelve characters.
            bool flag = value.EndsWith(TextLookup.ayh(4054));
            if (flag)
            {
               return new DateTime(Convert.ToInt32(s), Convert.ToInt32(s2), Convert.ToInt32(s3), Convert.ToInt32(s4), Convert.ToInt32(text), 0, DateTimeKind.Utc).ToLocalTime();
            }
            return new DateTime(Convert.ToInt32(s), Convert.ToInt32(s2), Convert.ToInt32(s3), Convert.ToInt32(s4), Convert.ToInt32(text), 0);
         }

         /// <summary>
         /// Rebuilds the plain text from scratch in a fixed field order (name, value, name, value)
         /// joined by ayh(4064). It then encrypts the UTF-16 bytes in CBC mode with the given key
         /// and IV and returns base64 text. TryLoad splits on '|', so each reads the other's output
         /// only when ayh(4064) is that character.
         /// </summary>
         internal string Encrypt(byte[] key, byte[] iv)
         {
            this.payload = "";
            this.AppendField(HardwareLicenseProvider.ReplaceTokens.SeatsKey);
            this.AppendValue(this.Seats);
            this.AppendField(HardwareLicenseProvider.ReplaceTokens.UsersKey);
            this.AppendValue(this.Users);
            this.AppendField(HardwareLicenseProvider.ReplaceTokens.VersionKey);
            this.AppendValue(this.Version);
            this.AppendField(HardwareLicenseProvider.ReplaceTokens.LevelKey);
            this.AppendValue(this.Level);
            this.AppendField(HardwareLicenseProvider.ReplaceTokens.FlagsKey);
            this.AppendValue(this.Flags);
            this.AppendField(HardwareLicenseProvider.ReplaceTokens.IssuedKey);
            this.AppendValue(this.IssuedAt);
            this.AppendField(HardwareLicenseProvider.ReplaceTokens.UpdatedKey);
            this.AppendValue(this.LastCheckedAt);
            this.AppendField(HardwareLicenseProvider.ReplaceTokens.ExpiresKey);
            this.AppendValue(this.ExpiresAt);
            this.AppendField(HardwareLicenseProvider.ReplaceTokens.ActiveKey);
            this.AppendValue(this.IsActive);
            this.AppendField(HardwareLicenseProvider.ReplaceTokens.CustomerKey);
            this.AppendValue(this.Customer);
            this.AppendField(HardwareLicenseProvider.ReplaceTokens.ProductKey);
            this.AppendValue(this.Product);
            this.AppendField(HardwareLicenseProvider.ReplaceTokens.EditionKey);
            this.AppendValue(this.Edition);
            byte[] bytes = Encoding.Unicode.GetBytes(this.payload);
            SymmetricAlgorithm symmetricAlgorithm = TextLookup.aye();
            symmetricAlgorithm.Mode = CipherMode.CBC;
            ICryptoTransform transform = symmetricAlgorithm.CreateEncryptor(key, iv);
            MemoryStream memoryStream = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
            cryptoStream.Write(bytes, 0, bytes.Length);
            cryptoStream.FlushFinalBlock();
            byte[] inArray = memoryStream.ToArray();
            memoryStream.Close();
            cryptoStream.Close();
            this.payload = Convert.ToBase64String(inArray);
            return this.payload;
         }

         /// <summary>
         /// Puts the separator before every name except the first, so the text never starts with a
         /// separator.
         /// </summary>
         internal void AppendField(string name)
         {
            if (this.payload.Length > 0)
            {
               this.payload += TextLookup.ayh(4064);
            }
            this.payload += name;
         }

         /// <summary>
         /// Appends the separator, then the value's text, choosing the format by runtime type in
         /// the order int, DateTime, ulong, string, bool. Any other type, or null, reaches the
         /// throw, so string fields must not be null when Encrypt runs.
         /// </summary>
         internal void AppendValue(object value)
         {
            this.payload += TextLookup.ayh(4064);
            if (value is int)
            {
               this.payload += ((int)value).ToString();
               return;
            }
            if (value is DateTime)
            {
               // Writes year, month, day, hour and minute with formats ayh(4070) and ayh(4078),
               // dropping seconds and adding no UTC suffix. ParseDate reads fixed positions, so
               // these formats must yield four and two characters, and the value comes back with
               // unspecified kind.
               DateTime date = (DateTime)value;
               this.payload = string.Concat(
                  this.payload,
                  date.Year.ToString(TextLookup.ayh(4070)),
                  date.Month.ToString(TextLookup.ayh(4078)),
                  date.Day.ToString(TextLookup.ayh(4078)),
                  date.Hour.ToString(TextLookup.ayh(4078)),
                  date.Minute.ToString(TextLookup.ayh(4078)));
               return;
            }
            if (value is ulong)
            {
               this.payload += ((ulong)value).ToString();
               return;
            }
            if (value is string)
            {
               // Strings go in unchanged, so a value containing the separator would split into
               // extra items when read back.
               this.payload += value.ToString();
               return;
            }
            if (value is bool)
            {
               // true is written as ayh(296) and false as ayh(4048), matching ParseFlag, which
               // accepts only ayh(296) as true.
               if ((bool)value)
               {
                  this.payload += TextLookup.ayh(296);
                  return;
               }
               this.payload += TextLookup.ayh(4048);
               return;
            }
            throw new Exception(TextLookup.ayh(4086));
         }
      }

      internal partial class LicenseLoader
      {
         /// <summary>
         /// Holds licensing, reminder and display settings whose defaults the constructor sets.
         /// Fields the constructor leaves out, such as IsBlocked, Timeout or HasExpiry, start as
         /// false, 0 or null.
         /// </summary>
         internal string Label;
         internal ArrayList Entries;
         internal bool EnableCheck;
         internal bool EnableSync;
         internal bool IsBlocked;
         internal bool IsDebugMode;
         internal bool IsRegistered;
         internal string Message;
         internal string AltMessage;
         internal bool IsCompressed;
         internal bool IsEncrypted;
         internal bool IsOffline;
         internal bool AllowOffline;
         internal bool AllowRoaming;
         internal bool IsEnabled;
         internal bool IsNetworkAllowed;
         internal bool CheckNetwork;
         internal bool CheckHardware;
         internal string Edition;
         internal bool IsHidden;
         internal bool IsBlocking;
         internal bool IsPrompt;
         internal string Caption;
         internal bool IsRequired;
         internal int GraceDays;
         internal string DefaultPlan;
         internal int Interval;
         internal int Timeout;
         internal bool IsLimited;
         internal bool IsLicensedCopy;
         internal int MaxAttempts;
         internal bool IsBound;
         internal DateTime ExpiryDate;
         internal bool HasExpiry;
         internal int ReminderDays;
         internal bool IsMachineBound;
         internal int Duration;
         internal bool IsUpgradable;
         internal int CacheMinutes;
         internal bool IsTerminal;
         internal int MinLevel;
         internal bool IsPersistent;
         internal bool IsRemote;
         internal bool AllowExport;
         internal bool AllowPrint;
         internal bool AllowCopy;
         internal bool AllowEdit;
         internal bool AllowShare;
         internal bool AllowSave;
         internal bool AllowSync;
         internal bool AllowBackup;
         internal bool AllowUpdate;
         internal bool AllowPlugins;
         internal bool AllowNetwork;
         internal bool IsActivated;
         internal bool AllowReports;
         internal bool AllowImport;
         internal bool AllowSupport;
         internal string Product;
         internal string BodyText;
         internal string Company;
         internal string Email;
         internal string Phone;
         internal string Address;
         internal string ActivationText;
         internal string Region;
         internal string Country;
         internal string Notice;
         internal string ErrorText;
         internal bool IsDemo;
         internal int Priority;
         internal string Notes;
         internal string Footer;
         internal Hashtable Overrides;

         /// <summary>
         /// Static, so one value is shared by every LicenseLoader in the process.
         /// </summary>
         internal static LicenseTable CachedLicense;

         public LicenseLoader()
         {
            this.Label = "";
            this.Entries = new ArrayList();
            this.EnableCheck = true;
            this.EnableSync = true;
            this.Message = "";
            this.AltMessage = "";
            this.IsOffline = true;
            this.IsEnabled = true;
            this.Edition = "";
            this.IsHidden = true;
            this.Caption = TextLookup.ayh(4122);
            this.GraceDays = 28;
            this.DefaultPlan = HardwareLicenseProvider.ReplaceTokens.ConfigKey14;
            this.Interval = 5;
            this.MaxAttempts = 31;
            // Uses the local clock at construction plus one day, so loaders built at different
            // moments get different dates.
            this.ExpiryDate = DateTime.Now.AddDays(1.0);
            this.ReminderDays = 20;
            this.Duration = 10;
            this.CacheMinutes = 60;
            this.MinLevel = 1;
            this.IsRemote = true;
            this.AllowExport = true;
            this.AllowPrint = true;
            this.AllowCopy = true;
            this.AllowEdit = true;
            this.AllowShare = true;
            this.AllowSave = true;
            this.AllowSync = true;
            this.AllowBackup = true;
            this.AllowUpdate = true;
            this.AllowPlugins = true;
            this.AllowNetwork = true;
            this.AllowReports = true;
            this.AllowImport = true;
            this.AllowSupport = true;
            this.Product = TextLookup.ayh(4140);
            this.BodyText = TextLookup.ayh(4452);
            this.Company = TextLookup.ayh(4674);
            this.Email = TextLookup.ayh(5102);
            this.Phone = TextLookup.ayh(5372);
            this.Address = TextLookup.ayh(5546);
            this.ActivationText = TextLookup.ayh(5880);
            this.Region = TextLookup.ayh(5934);
            this.Country = TextLookup.ayh(6096);
            this.Notice = TextLookup.ayh(6288);
            this.ErrorText = TextLookup.ayh(6474);
            this.IsDemo = true;
            this.Priority = 90;
            this.Notes = "";
            this.Footer = TextLookup.ayh(6584);
            this.Overrides = new Hashtable();
         }

         /// <summary>
         /// Expects a little-endian Int32 length N, then N signature bytes, then signed content
         /// filling the rest. For a 300-byte blob starting with 256, the signature is bytes 4–259
         /// and the content is the last 40 bytes. Both go to the static VerifySignature with the
         /// key CreateRsaKey builds from ayh(642) and 2048. Any exception, such as a negative
         /// length, gives false.
         /// </summary>
         internal bool VerifySignature(byte[] data)
         {
            bool result;
            try
            {
               MemoryStream memoryStream = new MemoryStream(data);
               BinaryReader binaryReader = new BinaryReader(memoryStream);
               memoryStream.Position = 0L;
               byte[] signature = binaryReader.ReadBytes(binaryReader.ReadInt32());
               // The content length uses the signature bytes actually read, so a length prefix
               // larger than the data gives a short signature and empty content rather than an
               // exception.
               byte[] content = binaryReader.ReadBytes((int)(memoryStream.Length - 4L - signature.Length));
               binaryReader.Close();
               if (HardwareLicenseProvider.VerifySignature(HardwareLicenseProvider.CreateRsaKey(TextLookup.ayh(642), 2048), content, signature))
               {
                  result = true;
               }
               else
               {
                  result = false;
               }
            }
            catch
            {
               result = false;
            }
            return result;
         }

         /// <summary>
         /// Reads one length-prefixed item: the byte at offset gives a length from 0 to 255, the
         /// following bytes are copied, and offset moves past them. With offset 0 and buffer[0]
         /// equal to 3, bytes 1–3 are returned and offset becomes 4. A length running past the end
         /// makes Array.Copy throw before offset changes.
         /// </summary>
         private static byte[] ReadChunk(ref int offset, byte[] buffer)
         {
            byte[] array = new byte[(int)buffer[offset]];
            Array.Copy(buffer, offset + 1, array, 0, array.Length);
            offset = offset + 1 + array.Length;
            return array;
         }
      }
   }
}
