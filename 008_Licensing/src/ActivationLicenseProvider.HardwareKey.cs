/*
 * Derives machine-bound license keys from hashes of system values, and also reads assembly
 * metadata and the path of the running executable. ComputeLicenseKey, ComputeLicenseKeyAlt and
 * ComputeLicenseKeyBackup each build six groups in a fixed order. An enabled group takes two bytes
 * of a hash of its source value, and a disabled group takes two bytes of a hash of the key built
 * so far. The three builders differ only in which sources feed groups 3 and 5, and each keeps its
 * own cache field. When caching is requested and that cache holds at least 29 characters,
 * BuildKeyFromCache copies groups from it instead of hashing, and GetLicenseKey picks the Alt or
 * Backup builder by GetKeyVariant.
 */
namespace Licensing;
using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.ComponentModel;
using b;
using Support;
internal partial class ActivationLicenseProvider : LicenseProvider {
    /// <summary>
    /// Returns one piece of assembly metadata chosen by attributeType. It returns an empty string
    /// when the type matches no branch or when any step throws. Each branch compares attributeType
    /// with a type resolved through TypeHandleProvider, then casts the first matching attribute to
    /// the class it reads. An assembly without that attribute therefore fails at index [0] and ends
    /// up in the catch.
    /// </summary>
    string GetAssemblyAttributeValue(Assembly assembly, Type attributeType) {
        try {
            AssemblyCompanyAttribute company;
            if (attributeType == Type.GetTypeFromHandle(TypeHandleProvider.GetTypeHandle(16777224))) {
                company = (AssemblyCompanyAttribute)assembly.GetCustomAttributes(attributeType, false)
                    [0];
                return company.Company.ToString();
            }
            AssemblyCopyrightAttribute copyright;
            if (attributeType == Type.GetTypeFromHandle(TypeHandleProvider.GetTypeHandle(16777226))) {
                copyright =
                (AssemblyCopyrightAttribute)assembly.GetCustomAttributes(attributeType, false)[0];
                return copyright.Copyright.ToString();
            }
            AssemblyDescriptionAttribute description;
            if (attributeType == Type.GetTypeFromHandle(TypeHandleProvider.GetTypeHandle(16777231))) {
                description =
                (AssemblyDescriptionAttribute)assembly.GetCustomAttributes(attributeType,
                false)[0];
                return description.Description.ToString();
            }
            AssemblyProductAttribute product;
            if (attributeType == Type.GetTypeFromHandle(TypeHandleProvider.GetTypeHandle(16777233))) {
                product =
                (AssemblyProductAttribute)assembly.GetCustomAttributes(attributeType, false)[0];
                return product.Product.ToString();
            }
            AssemblyTitleAttribute title;
            if (attributeType == Type.GetTypeFromHandle(TypeHandleProvider.GetTypeHandle(16777230))) {
                title = (AssemblyTitleAttribute)assembly.GetCustomAttributes(attributeType, false)
                    [0];
                return title.Title.ToString();
            }
            AssemblyTrademarkAttribute trademark;
            if (attributeType == Type.GetTypeFromHandle(TypeHandleProvider.GetTypeHandle(16777237))) {
                trademark =
                (AssemblyTrademarkAttribute)assembly.GetCustomAttributes(attributeType, false)
                    [0];
                return trademark.Trademark.ToString();
            }
            Version version;
            if (attributeType == Type.GetTypeFromHandle(TypeHandleProvider.GetTypeHandle(16777640))) {
                // The version branch reads the assembly name's Version rather than a custom
                // attribute and removes two strings from its text; a null Version throws on
                // ToString and gives the empty result.
                version = assembly.GetName().Version;
                return version.ToString().Replace(AppHelpers.GetString(1552), "").Replace(AppHelpers.
                    GetString(1560), "");
            }
            // The name branch needs no custom attribute, since the simple name always comes from
            // AssemblyName.
            if (attributeType == Type.GetTypeFromHandle(TypeHandleProvider.GetTypeHandle(16777283))) {
                return assembly.GetName().Name;
            }
        }
        catch {
            // Any failure, such as a missing attribute or a failed cast, collapses to an empty
            // string, so callers cannot tell a failure from a blank value.
            return "";
        }
        return "";
    }
    internal static void ShowMessage(string message) { }
    internal static void ReportError(string message) { }
    /// <summary>
    /// Resolves the program path once and stores it in CachedExecutablePath, so later calls return
    /// the same string without querying the assembly or the OS again. An exception that escapes
    /// returns an empty string without caching it, so the next call tries again.
    /// </summary>
    static string GetExecutablePath() {
        try {
            if (CachedExecutablePath == null) {
                Assembly entryAssembly = Assembly.GetEntryAssembly();
                if (entryAssembly == null) {
                    try {
                        // With no managed entry assembly, the path comes from the native
                        // GetModuleFileName with a null module handle, which reports the process
                        // executable; the 260-character buffer caps how long that path can be.
                        StringBuilder buffer = new StringBuilder(260);
                        GetModuleFileName(IntPtr.Zero, buffer, buffer.Capacity);
                        CachedExecutablePath = Path.GetFullPath(buffer.ToString());
                    }
                    catch {
                        string fallbackCodeBase = entryAssembly.EscapedCodeBase;
                        Uri fallbackUri = new Uri(fallbackCodeBase);
                        if (fallbackUri.Scheme == AppHelpers.GetString(1566)) {
                            CachedExecutablePath = ToLocalPath(fallbackCodeBase);
                        }
                        else {
                            CachedExecutablePath = fallbackUri.ToString();
                        }
                    }
                }
                else {
                    // EscapedCodeBase is a URI. When its scheme equals GetString(1566) it is
                    // turned into a local path, and otherwise the URI text itself is cached.
                    string codeBase = entryAssembly.EscapedCodeBase;
                    Uri codeBaseUri = new Uri(codeBase);
                    if (codeBaseUri.Scheme == AppHelpers.GetString(1566)) {
                        CachedExecutablePath = ToLocalPath(codeBase);
                    }
                    else {
                        CachedExecutablePath = codeBaseUri.ToString();
                    }
                }
            }
            return CachedExecutablePath;
        }
        catch {
            return "";
        }
    }
    /// <summary>
    /// Converts a URI to a path and appends Fragment, because Uri splits anything after a '#' off
    /// LocalPath, which would otherwise cut such a path short.
    /// </summary>
    internal static string ToLocalPath(string uriString) {
        Uri uri = new Uri(uriString);
        return uri.LocalPath + uri.Fragment;
    }
    /// <summary>
    /// Builds a key of six groups joined by the separator from GetString(60), with no separator
    /// after the sixth. The parameter order matters: the flags for segments 2 to 5 come first, the
    /// segment 1 flag is fifth, and the segment 6 flag and useCached follow. Callers passing
    /// positional arguments must keep this order.
    /// </summary>
    internal static string ComputeLicenseKey(bool useSegment2, bool useSegment3, bool useSegment4, bool useSegment5, bool useSegment1, bool useSegment6,
    bool useCached) {
        // Holds LockObject for the whole build. ComputeLicenseKeyAlt and ComputeLicenseKeyBackup
        // take the same lock, so only one key is built or rebuilt at a time.
        lock (LockObject) {
            // A cached key is used only at 29 or more characters, because BuildKeyFromCache reads
            // four-character groups at offsets 0, 5, 10, 15, 20 and 25, and the last group ends at
            // index 28.
            if (useCached && CachedSerialKey != null && CachedSerialKey.Length >= 29) {
                return BuildKeyFromCache(CachedSerialKey, useSegment2, useSegment3, useSegment4, useSegment5, useSegment1, useSegment6);
            }
            string key = "";
            // An enabled group takes bytes 3 and 11 of the hash of its source, each formatted with
            // the format string from GetString(1578), so that group depends only on its source.
            if (useSegment1) {
                byte[] hash = AppHelpers.ComputeHash(Encoding.Unicode.GetBytes(GetSegment1Source()));
                key = hash[3].ToString(AppHelpers.GetString(1578));
                key += hash[11].ToString(AppHelpers.GetString(1578)) + AppHelpers.GetString(60);
            }
        else {
                // A disabled first group is the constant from GetString(1586) with no hashing, and
                // it seeds every filler group after it.
                key = AppHelpers.GetString(1586);
            }
            if (useSegment2) {
                byte[] hash = AppHelpers.ComputeHash(Encoding.Unicode.GetBytes(GetSegment2Source()));
                key = key + hash[3].ToString(AppHelpers.GetString(1578));
                key = key + hash[11].ToString(AppHelpers.GetString(1578)) + AppHelpers.GetString(60);
            }
        else {
                // A disabled group is filled from the hash of everything built so far, using bytes
                // 6 and 7 at this position. For example, with all flags false, group 2 hashes the
                // constant, group 3 hashes the constant plus group 2, and so on. Changing any
                // earlier group therefore changes every later filler.
                byte[] hash = AppHelpers.ComputeHash(Encoding.Unicode.GetBytes(key));
                key = key + hash[6].ToString(AppHelpers.GetString(1578));
                key = key + hash[7].ToString(AppHelpers.GetString(1578)) + AppHelpers.GetString(60);
            }
            if (useSegment3) {
                byte[] hash = AppHelpers.ComputeHash(Encoding.Unicode.GetBytes(GetSegment3Source()));
                key += hash[3].ToString(AppHelpers.GetString(1578));
                key = key + hash[11].ToString(AppHelpers.GetString(1578)) + AppHelpers.GetString(60);
            }
        else {
                // Filler byte indices differ by position: 15 and 7 here, then 2 and 14, then 1 and
                // 9, and 6 and 8 for the last group. BuildKeyFromCache uses the same indices, so
                // its fillers match the builders' fillers for the same prefix.
                byte[] hash = AppHelpers.ComputeHash(Encoding.Unicode.GetBytes(key));
                key = key + hash[15].ToString(AppHelpers.GetString(1578));
                key = key + hash[7].ToString(AppHelpers.GetString(1578)) + AppHelpers.GetString(60);
            }
            if (useSegment4) {
                byte[] hash = AppHelpers.ComputeHash(Encoding.Unicode.GetBytes(GetSegment4Source()));
                key += hash[3].ToString(AppHelpers.GetString(1578));
                key = key + hash[11].ToString(AppHelpers.GetString(1578)) + AppHelpers.GetString(60);
            }
        else {
                byte[] hash = AppHelpers.ComputeHash(Encoding.Unicode.GetBytes(key));
                key = key + hash[2].ToString(AppHelpers.GetString(1578));
                key = key + hash[14].ToString(AppHelpers.GetString(1578)) + AppHelpers.GetString(60);
            }
            if (useSegment5) {
                // Group 5 here hashes GetBiosInstanceName; ComputeLicenseKeyAlt uses
                // GetPhysicalDiskSerial in this position and ComputeLicenseKeyBackup uses
                // GetNetworkDeviceKey.
                byte[] hash = AppHelpers.ComputeHash(Encoding.Unicode.GetBytes(GetBiosInstanceName()));
                key += hash[3].ToString(AppHelpers.GetString(1578));
                key = key + hash[11].ToString(AppHelpers.GetString(1578)) + AppHelpers.GetString(60);
            }
        else {
                byte[] hash = AppHelpers.ComputeHash(Encoding.Unicode.GetBytes(key));
                key = key + hash[1].ToString(AppHelpers.GetString(1578));
                key = key + hash[9].ToString(AppHelpers.GetString(1578)) + AppHelpers.GetString(60);
            }
            if (useSegment6) {
                // The last group gets no trailing separator, whether it comes from its source or
                // from a filler.
                byte[] hash = AppHelpers.ComputeHash(Encoding.Unicode.GetBytes(GetSegment6Source()));
                key += hash[3].ToString(AppHelpers.GetString(1578));
                key += hash[11].ToString(AppHelpers.GetString(1578));
            }
        else {
                byte[] hash = AppHelpers.ComputeHash(Encoding.Unicode.GetBytes(key));
                key = key + hash[6].ToString(AppHelpers.GetString(1578));
                key += hash[8].ToString(AppHelpers.GetString(1578));
            }
            return key;
        }
    }
    internal static string GetKeyPrefix() {
        return AppHelpers.GetString(230);
    }
    /// <summary>
    /// GetLicenseKey compares this string with GetString(1608) to choose a builder.
    /// </summary>
    internal static string GetKeyVariant() {
        return AppHelpers.GetString(1600);
    }
    /// <summary>
    /// Chooses the builder for a key. When GetKeyVariant equals GetString(1608) the Alt builder
    /// runs; otherwise the Backup builder runs, so ComputeLicenseKey is not reached from here.
    /// useCached is passed as true, so a long enough cached key for the chosen builder is used
    /// instead of recomputing from system values.
    /// </summary>
    internal static string GetLicenseKey(bool useSegment2, bool useSegment3, bool useSegment4, bool useSegment5, bool useSegment1, bool useSegment6) {
        if (GetKeyVariant() == AppHelpers.GetString(1608)) {
            return ComputeLicenseKeyAlt(useSegment2, useSegment3, useSegment4, useSegment5, useSegment1, useSegment6, true);
        }
        return ComputeLicenseKeyBackup(useSegment2, useSegment3, useSegment4, useSegment5, useSegment1, useSegment6, true);
    }
    /// <summary>
    /// Uses the same group layout and filler rules as ComputeLicenseKey, but reads the
    /// CachedSerialKeyAlt cache and hashes GetPhysicalDiskSerial for group 5.
    /// </summary>
    internal static string ComputeLicenseKeyAlt(bool useSegment2, bool useSegment3, bool useSegment4, bool useSegment5, bool useSegment1, bool useSegment6,
    bool useCached) {
        lock (LockObject) {
            // Each builder checks only its own cache field, so a key cached for one builder is
            // never reused by another.
            if (useCached && CachedSerialKeyAlt != null && CachedSerialKeyAlt.Length >= 29) {
                return BuildKeyFromCache(CachedSerialKeyAlt, useSegment2, useSegment3, useSegment4, useSegment5, useSegment1, useSegment6);
            }
            string key = "";
            if (useSegment1) {
                byte[] hash = AppHelpers.ComputeHash(Encoding.Unicode.GetBytes(GetSegment1Source()));
                key = hash[3].ToString(AppHelpers.GetString(1578));
                key = key + hash[11].ToString(AppHelpers.GetString(1578)) + AppHelpers.GetString(60);
            }
        else {
                key = AppHelpers.GetString(1586);
            }
            if (useSegment2) {
                byte[] hash = AppHelpers.ComputeHash(Encoding.Unicode.GetBytes(GetSegment2Source()));
                key = key + hash[3].ToString(AppHelpers.GetString(1578));
                key = key + hash[11].ToString(AppHelpers.GetString(1578)) + AppHelpers.GetString(60);
            }
        else {
                byte[] hash = AppHelpers.ComputeHash(Encoding.Unicode.GetBytes(key));
                key = key + hash[6].ToString(AppHelpers.GetString(1578));
                key = key + hash[7].ToString(AppHelpers.GetString(1578)) + AppHelpers.GetString(60);
            }
            if (useSegment3) {
                byte[] hash = AppHelpers.ComputeHash(Encoding.Unicode.GetBytes(GetSegment3Source()));
                key = key + hash[3].ToString(AppHelpers.GetString(1578));
                key = key + hash[11].ToString(AppHelpers.GetString(1578)) + AppHelpers.GetString(60);
            }
        else {
                byte[] hash = AppHelpers.ComputeHash(Encoding.Unicode.GetBytes(key));
                key = key + hash[15].ToString(AppHelpers.GetString(1578));
                key = key + hash[7].ToString(AppHelpers.GetString(1578)) + AppHelpers.GetString(60);
            }
            if (useSegment4) {
                byte[] hash = AppHelpers.ComputeHash(Encoding.Unicode.GetBytes(GetSegment4Source()));
                key += hash[3].ToString(AppHelpers.GetString(1578));
                key = key + hash[11].ToString(AppHelpers.GetString(1578)) + AppHelpers.GetString(60);
            }
        else {
                byte[] hash = AppHelpers.ComputeHash(Encoding.Unicode.GetBytes(key));
                key = key + hash[2].ToString(AppHelpers.GetString(1578));
                key = key + hash[14].ToString(AppHelpers.GetString(1578)) + AppHelpers.GetString(60);
            }
            if (useSegment5) {
                byte[] hash = AppHelpers.ComputeHash(Encoding.Unicode.GetBytes(GetPhysicalDiskSerial()));
                key += hash[3].ToString(AppHelpers.GetString(1578));
                key = key + hash[11].ToString(AppHelpers.GetString(1578)) + AppHelpers.GetString(60);
            }
            else {
                byte[] hash = AppHelpers.ComputeHash(Encoding.Unicode.GetBytes(key));
                key = key + hash[1].ToString(AppHelpers.GetString(1578));
                key = key + hash[9].ToString(AppHelpers.GetString(1578)) + AppHelpers.GetString(60);
            }
            if (useSegment6) {
                byte[] hash = AppHelpers.ComputeHash(Encoding.Unicode.GetBytes(GetSegment6Source()));
                key += hash[3].ToString(AppHelpers.GetString(1578));
                key += hash[11].ToString(AppHelpers.GetString(1578));
            }
        else {
                byte[] hash = AppHelpers.ComputeHash(Encoding.Unicode.GetBytes(key));
                key = key + hash[6].ToString(AppHelpers.GetString(1578));
                key += hash[8].ToString(AppHelpers.GetString(1578));
            }
            return key;
        }
    }
    /// <summary>
    /// Rebuilds a key from a cached one. Enabled groups are copied as four characters from fixed
    /// offsets, and disabled groups are recomputed from the hash of the new prefix exactly as in
    /// the builders. It takes no lock itself; the three builders call it while holding LockObject.
    /// They pass only keys of 29 or more characters, and with a shorter key Substring throws for
    /// any enabled group that runs past the end.
    /// </summary>
    internal static string BuildKeyFromCache(string cachedKey, bool useSegment2, bool useSegment3, bool useSegment4, bool useSegment5, bool useSegment1,
    bool useSegment6) {
        string key = "";
        if (useSegment1) {
            // Copies four characters from offset 0, then appends a fresh separator instead of
            // copying position 4, so separators stored in the cached key are never carried over.
            key = cachedKey.Substring(0, 4) + AppHelpers.GetString(60);
        }
        else {
            key = AppHelpers.GetString(1586);
        }
        if (useSegment2) {
            key = key + cachedKey.Substring(5, 4) + AppHelpers.GetString(60);
        }
        else {
            // The filler hashes the rebuilt prefix, not the cached text. When earlier flags differ
            // from those used to build the cache, this group can differ from the cached group at
            // the same offset.
            byte[] hash = AppHelpers.ComputeHash(Encoding.Unicode.GetBytes(key));
            key = key + hash[6].ToString(AppHelpers.GetString(1578));
            key = key + hash[7].ToString(AppHelpers.GetString(1578)) + AppHelpers.GetString(60);
        }
        if (useSegment3) {
            key = key + cachedKey.Substring(10, 4) + AppHelpers.GetString(60);
        }
        else {
            byte[] hash = AppHelpers.ComputeHash(Encoding.Unicode.GetBytes(key));
            key = key + hash[15].ToString(AppHelpers.GetString(1578));
            key = key + hash[7].ToString(AppHelpers.GetString(1578)) + AppHelpers.GetString(60);
        }
        if (useSegment4) {
            key = key + cachedKey.Substring(15, 4) + AppHelpers.GetString(60);
        }
        else {
            byte[] hash = AppHelpers.ComputeHash(Encoding.Unicode.GetBytes(key));
            key = key + hash[2].ToString(AppHelpers.GetString(1578));
            key = key + hash[14].ToString(AppHelpers.GetString(1578)) + AppHelpers.GetString(60);
        }
        if (useSegment5) {
            key = key + cachedKey.Substring(20, 4) + AppHelpers.GetString(60);
        }
        else {
            byte[] hash = AppHelpers.ComputeHash(Encoding.Unicode.GetBytes(key));
            key = key + hash[1].ToString(AppHelpers.GetString(1578));
            key = key + hash[9].ToString(AppHelpers.GetString(1578)) + AppHelpers.GetString(60);
        }
        if (useSegment6) {
            // The final group is copied from offset 25 without a separator, matching the builders'
            // layout.
            key += cachedKey.Substring(25, 4);
        }
        else {
            byte[] hash = AppHelpers.ComputeHash(Encoding.Unicode.GetBytes(key));
            key = key + hash[6].ToString(AppHelpers.GetString(1578));
            key += hash[8].ToString(AppHelpers.GetString(1578));
        }
        return key;
    }
    /// <summary>
    /// Uses the same layout as the other builders and caches in CachedSerialKeyBackup, but group 3
    /// hashes GetMacAddress and group 5 hashes GetNetworkDeviceKey. The flags for those two groups
    /// are the second and fourth parameters.
    /// </summary>
    internal static string ComputeLicenseKeyBackup(bool useSegment2, bool useSegment3, bool useSegment4, bool useSegment5, bool useSegment1, bool useSegment6,
    bool useCached) {
        lock (LockObject) {
            if (useCached && CachedSerialKeyBackup != null && CachedSerialKeyBackup.Length >= 29) {
                return BuildKeyFromCache(CachedSerialKeyBackup, useSegment2, useSegment3, useSegment4, useSegment5, useSegment1, useSegment6);
            }
            string key = "";
            if (useSegment1) {
                byte[] hash = AppHelpers.ComputeHash(Encoding.Unicode.GetBytes(GetSegment1Source()));
                key = hash[3].ToString(AppHelpers.GetString(1578));
                key = key + hash[11].ToString(AppHelpers.GetString(1578)) + AppHelpers.GetString(60);
            }
        else {
                key = AppHelpers.GetString(1586);
            }
            if (useSegment2) {
                byte[] hash = AppHelpers.ComputeHash(Encoding.Unicode.GetBytes(GetSegment2Source()));
                key = key + hash[3].ToString(AppHelpers.GetString(1578));
                key = key + hash[11].ToString(AppHelpers.GetString(1578)) + AppHelpers.GetString(60);
            }
        else {
                byte[] hash = AppHelpers.ComputeHash(Encoding.Unicode.GetBytes(key));
                key = key + hash[6].ToString(AppHelpers.GetString(1578));
                key = key + hash[7].ToString(AppHelpers.GetString(1578)) + AppHelpers.GetString(60);
            }
            if (useSegment3) {
                // Only this builder replaces the third source with GetMacAddress; when useSegment3
                // is false, the same prefix filler as in the other builders is used.
                byte[] hash = AppHelpers.ComputeHash(Encoding.Unicode.GetBytes(GetMacAddress()));
                key += hash[3].ToString(AppHelpers.GetString(1578));
                key = key + hash[11].ToString(AppHelpers.GetString(1578)) + AppHelpers.GetString(60);
            }
        else {
                byte[] hash = AppHelpers.ComputeHash(Encoding.Unicode.GetBytes(key));
                key = key + hash[15].ToString(AppHelpers.GetString(1578));
                key = key + hash[7].ToString(AppHelpers.GetString(1578)) + AppHelpers.GetString(60);
            }
            if (useSegment4) {
                byte[] hash = AppHelpers.ComputeHash(Encoding.Unicode.GetBytes(GetSegment4Source()));
                key += hash[3].ToString(AppHelpers.GetString(1578));
                key = key + hash[11].ToString(AppHelpers.GetString(1578)) + AppHelpers.GetString(60);
            }
        else {
                byte[] hash = AppHelpers.ComputeHash(Encoding.Unicode.GetBytes(key));
                key = key + hash[2].ToString(AppHelpers.GetString(1578));
                key = key + hash[14].ToString(AppHelpers.GetString(1578)) + AppHelpers.GetString(60);
            }
            if (useSegment5) {
                // Group 5 hashes GetNetworkDeviceKey here; when its flag is false, bytes 1 and 9
                // of the prefix hash fill it as in the other builders.
                byte[] hash = AppHelpers.ComputeHash(Encoding.Unicode.GetBytes(GetNetworkDeviceKey()));
                key += hash[3].ToString(AppHelpers.GetString(1578));
                key = key + hash[11].ToString(AppHelpers.GetString(1578)) + AppHelpers.GetString(60);
            }
        else {
                byte[] hash = AppHelpers.ComputeHash(Encoding.Unicode.GetBytes(key));
                key = key + hash[1].ToString(AppHelpers.GetString(1578));
                key = key + hash[9].ToString(AppHelpers.GetString(1578)) + AppHelpers.GetString(60);
            }
            if (useSegment6) {
                byte[] hash = AppHelpers.ComputeHash(Encoding.Unicode.GetBytes(GetSegment6Source()));
                key += hash[3].ToString(AppHelpers.GetString(1578));
                key += hash[11].ToString(AppHelpers.GetString(1578));
            }
        else {
                byte[] hash = AppHelpers.ComputeHash(Encoding.Unicode.GetBytes(key));
                key = key + hash[6].ToString(AppHelpers.GetString(1578));
                key += hash[8].ToString(AppHelpers.GetString(1578));
            }
            return key;
        }
    }
}
