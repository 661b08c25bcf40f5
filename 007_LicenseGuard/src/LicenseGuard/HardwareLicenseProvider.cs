/*
 * Builds machine-bound license keys and reads a few assembly details for the licensing provider.
 * Three builders (BuildLicenseKey, BuildAlternateLicenseKey, BuildLegacyLicenseKey) each assemble
 * a key of six groups. Each enabled group passes one hardware identifier through ayf, and each
 * disabled group is derived from ayf over the text already built, so disabled groups still depend
 * on the earlier ones. Before reading any hardware, each builder checks its own cached key field.
 * If that field holds at least 29 characters, the builder re-masks it through
 * FormatKeyFromSegments instead. GetLicenseKey picks the alternate or legacy builder from
 * GetKeyMode, and all builders serialize on LockObject.
 */
using MetadataResolution;
using LicenseGuard;
using dj;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
namespace LicenseGuard;

internal partial class HardwareLicenseProvider : LicenseProvider
{
    /// <summary>
    /// Returns one descriptive value of the assembly, chosen by attributeType, or an empty string
    /// when attributeType matches no branch or reading fails. Each branch compares attributeType
    /// with a type resolved from a metadata handle and reads the property of the attribute named in
    /// its cast.
    /// </summary>
    private string GetAssemblyAttribute(System.Reflection.Assembly assembly, Type attributeType)
    {
        // An assembly lacking the attribute gives an empty array, so [0] throws. If the attribute
        // is not of the cast type, `as` yields null and the property access throws. The catch
        // turns both cases into an empty string.
        try
        {
            if (attributeType == Type.GetTypeFromHandle(MetadataResolver.ResolveTypeHandle(16777232)))
            {
                return (assembly.GetCustomAttributes(attributeType, inherit: false)[0] as System.Reflection.AssemblyCompanyAttribute).Company.ToString();
            }
            if (attributeType == Type.GetTypeFromHandle(MetadataResolver.ResolveTypeHandle(16777233)))
            {
                return (assembly.GetCustomAttributes(attributeType, inherit: false)[0] as System.Reflection.AssemblyCopyrightAttribute).Copyright.ToString();
            }
            if (attributeType == Type.GetTypeFromHandle(MetadataResolver.ResolveTypeHandle(16777227)))
            {
                return (assembly.GetCustomAttributes(attributeType, inherit: false)[0] as System.Reflection.AssemblyDescriptionAttribute).Description.ToString();
            }
            if (attributeType == Type.GetTypeFromHandle(MetadataResolver.ResolveTypeHandle(16777230)))
            {
                return (assembly.GetCustomAttributes(attributeType, inherit: false)[0] as System.Reflection.AssemblyProductAttribute).Product.ToString();
            }
            if (attributeType == Type.GetTypeFromHandle(MetadataResolver.ResolveTypeHandle(16777226)))
            {
                return (assembly.GetCustomAttributes(attributeType, inherit: false)[0] as System.Reflection.AssemblyTitleAttribute).Title.ToString();
            }
            if (attributeType == Type.GetTypeFromHandle(MetadataResolver.ResolveTypeHandle(16777237)))
            {
                return (assembly.GetCustomAttributes(attributeType, inherit: false)[0] as System.Reflection.AssemblyTrademarkAttribute).Trademark.ToString();
            }
            if (attributeType == Type.GetTypeFromHandle(MetadataResolver.ResolveTypeHandle(16777740)))
            {
                // The version is formatted from the assembly name rather than an attribute, and
                // two strings from ayh are then removed from that text.
                return assembly.GetName().Version.ToString().Replace(TextLookup.ayh(1552), "").Replace(TextLookup.ayh(1560), "");
            }
            if (attributeType == Type.GetTypeFromHandle(MetadataResolver.ResolveTypeHandle(16777437)))
            {
                // Needs no custom attribute, so a missing attribute cannot make this branch fail.
                return assembly.GetName().Name;
            }
        }
        catch
        {
            return "";
        }
        // Reached when attributeType matched none of the branches above.
        return "";
    }

    internal static void ShowMessage(string message)
    {
    }

    internal static void ShowDebugMessage(string message)
    {
    }

    /// <summary>
    /// Works out the running program's path once and keeps it in cachedExecutablePath, so later
    /// calls return it without touching reflection. If resolution throws, the outer catch returns
    /// an empty string and leaves the cache null, so the next call tries again. The cache is read
    /// and written without a lock, so concurrent first calls may each compute it.
    /// </summary>
    private static string GetExecutablePath()
    {
        try
        {
            if (cachedExecutablePath == null)
            {
                System.Reflection.Assembly entryAssembly = System.Reflection.Assembly.GetEntryAssembly();
                // GetEntryAssembly returns null when the process was not started from a managed
                // executable, so the path is then asked of the operating system.
                if (entryAssembly == null)
                {
                    try
                    {
                        // The buffer holds 260 characters, the classic Windows MAX_PATH length.
                        StringBuilder stringBuilder = new StringBuilder(260);
                        // A zero module handle asks GetModuleFileName for the file of the current
                        // process's executable.
                        GetModuleFileName(IntPtr.Zero, stringBuilder, stringBuilder.Capacity);
                        // GetFullPath turns the returned text into a normalized absolute path.
                        cachedExecutablePath = Path.GetFullPath(stringBuilder.ToString());
                    }
                    catch
                    {
                        string escapedCodeBase = entryAssembly.EscapedCodeBase;
                        Uri uri = new Uri(escapedCodeBase);
                        if (uri.Scheme == TextLookup.ayh(1566))
                        {
                            cachedExecutablePath = GetLocalPathFromUri(escapedCodeBase);
                        }
                        else
                        {
                            cachedExecutablePath = uri.ToString();
                        }
                    }
                }
                else
                {
                    // EscapedCodeBase gives the assembly location as an escaped URI, so it is
                    // parsed before deciding how to turn it into a path.
                    string escapedCodeBase2 = entryAssembly.EscapedCodeBase;
                    Uri uri2 = new Uri(escapedCodeBase2);
                    // A scheme equal to ayh(1566) is converted to a local path; any other scheme
                    // keeps the full URI text as the result.
                    if (uri2.Scheme == TextLookup.ayh(1566))
                    {
                        cachedExecutablePath = GetLocalPathFromUri(escapedCodeBase2);
                    }
                    else
                    {
                        cachedExecutablePath = uri2.ToString();
                    }
                }
            }
            return cachedExecutablePath;
        }
        catch
        {
            return "";
        }
    }

    internal static string GetLocalPathFromUri(string uriText)
    {
        Uri uri = new Uri(uriText);
        return uri.LocalPath + uri.Fragment;
    }

    /// <summary>
    /// Groups one to six come from BIOS info, system serial, CPU id, board info, disk volume id and
    /// base board id. Each enabled group takes bytes 3 and 11 of ayf over the identifier's UTF-16
    /// bytes. Exceptions from the identifier readers or ayf are not caught here and reach the
    /// caller, and the lock statement still releases LockObject.
    /// </summary>
    internal static string BuildLicenseKey(bool useSystemSerial, bool useCpuId, bool useBoardInfo, bool useDiskVolume, bool useBios, bool useBaseBoard, bool useCache)
    {
        lock (LockObject)
        {
            // A cached key of at least 29 characters is treated as six four-character groups
            // joined by single separators (6 × 4 + 5 = 29). That is the layout
            // FormatKeyFromSegments slices at offsets 0, 5, 10, 15, 20 and 25.
            if (useCache && CachedKeyFirst != null && CachedKeyFirst.Length >= 29)
            {
                return FormatKeyFromSegments(CachedKeyFirst, useSystemSerial, useCpuId, useBoardInfo, useDiskVolume, useBios, useBaseBoard);
            }
            string text = "";
            if (useBios)
            {
                byte[] bytes = TextLookup.ayf(Encoding.Unicode.GetBytes(GetBiosInfo()));
                // Every group appends two bytes formatted with ayh(1578), then ayh(60) as a
                // separator, except the last group.
                text = bytes[3].ToString(TextLookup.ayh(1578));
                text = text + bytes[11].ToString(TextLookup.ayh(1578)) + TextLookup.ayh(60);
            }
            else
            {
                // With BIOS off, the whole first group is the string from ayh(1586) and no
                // separator follows it, unlike the enabled branch. FormatKeyFromSegments repeats
                // this exactly.
                text = TextLookup.ayh(1586);
            }
            if (useSystemSerial)
            {
                byte[] bytes2 = TextLookup.ayf(Encoding.Unicode.GetBytes(GetSystemSerial()));
                text += bytes2[3].ToString(TextLookup.ayh(1578));
                text = text + bytes2[11].ToString(TextLookup.ayh(1578)) + TextLookup.ayh(60);
            }
            else
            {
                // The input here is the text built so far, so this disabled group depends on what
                // group one became. Two bytes other than 3 and 11 are taken, here 6 and 7.
                byte[] bytes3 = TextLookup.ayf(Encoding.Unicode.GetBytes(text));
                text += bytes3[6].ToString(TextLookup.ayh(1578));
                text = text + bytes3[7].ToString(TextLookup.ayh(1578)) + TextLookup.ayh(60);
            }
            if (useCpuId)
            {
                byte[] bytes4 = TextLookup.ayf(Encoding.Unicode.GetBytes(GetCpuId()));
                text += bytes4[3].ToString(TextLookup.ayh(1578));
                text = text + bytes4[11].ToString(TextLookup.ayh(1578)) + TextLookup.ayh(60);
            }
            else
            {
                // Index 15 means ayf must return at least 16 bytes, or an IndexOutOfRangeException
                // leaves the method.
                byte[] bytes5 = TextLookup.ayf(Encoding.Unicode.GetBytes(text));
                text += bytes5[15].ToString(TextLookup.ayh(1578));
                text = text + bytes5[7].ToString(TextLookup.ayh(1578)) + TextLookup.ayh(60);
            }
            if (useBoardInfo)
            {
                byte[] bytes6 = TextLookup.ayf(Encoding.Unicode.GetBytes(GetBoardInfo()));
                text += bytes6[3].ToString(TextLookup.ayh(1578));
                text = text + bytes6[11].ToString(TextLookup.ayh(1578)) + TextLookup.ayh(60);
            }
            else
            {
                byte[] bytes7 = TextLookup.ayf(Encoding.Unicode.GetBytes(text));
                text += bytes7[2].ToString(TextLookup.ayh(1578));
                text = text + bytes7[14].ToString(TextLookup.ayh(1578)) + TextLookup.ayh(60);
            }
            if (useDiskVolume)
            {
                byte[] bytes8 = TextLookup.ayf(Encoding.Unicode.GetBytes(ReadDiskVolumeId()));
                text += bytes8[3].ToString(TextLookup.ayh(1578));
                text = text + bytes8[11].ToString(TextLookup.ayh(1578)) + TextLookup.ayh(60);
            }
            else
            {
                byte[] bytes9 = TextLookup.ayf(Encoding.Unicode.GetBytes(text));
                text += bytes9[1].ToString(TextLookup.ayh(1578));
                text = text + bytes9[9].ToString(TextLookup.ayh(1578)) + TextLookup.ayh(60);
            }
            // The sixth group appends no separator, so the key ends right after its last two
            // bytes.
            if (useBaseBoard)
            {
                byte[] bytes10 = TextLookup.ayf(Encoding.Unicode.GetBytes(GetBaseBoardId()));
                text += bytes10[3].ToString(TextLookup.ayh(1578));
                text += bytes10[11].ToString(TextLookup.ayh(1578));
            }
            else
            {
                byte[] bytes11 = TextLookup.ayf(Encoding.Unicode.GetBytes(text));
                text += bytes11[6].ToString(TextLookup.ayh(1578));
                text += bytes11[8].ToString(TextLookup.ayh(1578));
            }
            // The freshly built key is returned without being written to CachedKeyFirst.
            return text;
        }
    }

    internal static string GetKeyHeader()
    {
        return TextLookup.ayh(230);
    }

    /// <summary>
    /// GetLicenseKey compares this value with ayh(1608) to choose between the alternate and legacy
    /// builders.
    /// </summary>
    internal static string GetKeyMode()
    {
        return TextLookup.ayh(1600);
    }

    /// <summary>
    /// Dispatches to BuildAlternateLicenseKey when the mode equals ayh(1608) and to
    /// BuildLegacyLicenseKey otherwise, always with useCache true so a stored key is reused when
    /// present. BuildLicenseKey is never reached through this method.
    /// </summary>
    internal static string GetLicenseKey(bool useSystemSerial, bool useCpuId, bool useBoardInfo, bool useDiskVolume, bool useBios, bool useBaseBoard)
    {
        if (GetKeyMode() == TextLookup.ayh(1608))
        {
            return BuildAlternateLicenseKey(useSystemSerial, useCpuId, useBoardInfo, useDiskVolume, useBios, useBaseBoard, useCache: true);
        }
        return BuildLegacyLicenseKey(useSystemSerial, useCpuId, useBoardInfo, useDiskVolume, useBios, useBaseBoard, useCache: true);
    }

    /// <summary>
    /// Uses the same six-group scheme as BuildLicenseKey, except that the fifth group comes from
    /// ReadAdapterSerial and the cache checked is CachedKeySecond. All three builders keep the same
    /// group order and disabled-group byte indexes, and that is what lets FormatKeyFromSegments
    /// re-mask any of their cached keys.
    /// </summary>
    internal static string BuildAlternateLicenseKey(bool useSystemSerial, bool useCpuId, bool useBoardInfo, bool useAdapterSerial, bool useBios, bool useBaseBoard, bool useCache)
    {
        lock (LockObject)
        {
            // On a cache hit no hardware is read; the flags only decide which stored groups are
            // kept and which are recomputed.
            if (useCache && CachedKeySecond != null && CachedKeySecond.Length >= 29)
            {
                return FormatKeyFromSegments(CachedKeySecond, useSystemSerial, useCpuId, useBoardInfo, useAdapterSerial, useBios, useBaseBoard);
            }
            string text = "";
            if (useBios)
            {
                byte[] bytes = TextLookup.ayf(Encoding.Unicode.GetBytes(GetBiosInfo()));
                text = bytes[3].ToString(TextLookup.ayh(1578));
                text = text + bytes[11].ToString(TextLookup.ayh(1578)) + TextLookup.ayh(60);
            }
            else
            {
                text = TextLookup.ayh(1586);
            }
            if (useSystemSerial)
            {
                byte[] bytes2 = TextLookup.ayf(Encoding.Unicode.GetBytes(GetSystemSerial()));
                text += bytes2[3].ToString(TextLookup.ayh(1578));
                text = text + bytes2[11].ToString(TextLookup.ayh(1578)) + TextLookup.ayh(60);
            }
            else
            {
                byte[] bytes3 = TextLookup.ayf(Encoding.Unicode.GetBytes(text));
                text += bytes3[6].ToString(TextLookup.ayh(1578));
                text = text + bytes3[7].ToString(TextLookup.ayh(1578)) + TextLookup.ayh(60);
            }
            if (useCpuId)
            {
                byte[] bytes4 = TextLookup.ayf(Encoding.Unicode.GetBytes(GetCpuId()));
                text += bytes4[3].ToString(TextLookup.ayh(1578));
                text = text + bytes4[11].ToString(TextLookup.ayh(1578)) + TextLookup.ayh(60);
            }
            else
            {
                byte[] bytes5 = TextLookup.ayf(Encoding.Unicode.GetBytes(text));
                text += bytes5[15].ToString(TextLookup.ayh(1578));
                text = text + bytes5[7].ToString(TextLookup.ayh(1578)) + TextLookup.ayh(60);
            }
            if (useBoardInfo)
            {
                byte[] bytes6 = TextLookup.ayf(Encoding.Unicode.GetBytes(GetBoardInfo()));
                text += bytes6[3].ToString(TextLookup.ayh(1578));
                text = text + bytes6[11].ToString(TextLookup.ayh(1578)) + TextLookup.ayh(60);
            }
            else
            {
                byte[] bytes7 = TextLookup.ayf(Encoding.Unicode.GetBytes(text));
                text += bytes7[2].ToString(TextLookup.ayh(1578));
                text = text + bytes7[14].ToString(TextLookup.ayh(1578)) + TextLookup.ayh(60);
            }
            if (useAdapterSerial)
            {
                // Only this identifier source differs from BuildLicenseKey; the byte picks and
                // separator stay the same.
                byte[] bytes8 = TextLookup.ayf(Encoding.Unicode.GetBytes(ReadAdapterSerial()));
                text += bytes8[3].ToString(TextLookup.ayh(1578));
                text = text + bytes8[11].ToString(TextLookup.ayh(1578)) + TextLookup.ayh(60);
            }
            else
            {
                byte[] bytes9 = TextLookup.ayf(Encoding.Unicode.GetBytes(text));
                text += bytes9[1].ToString(TextLookup.ayh(1578));
                text = text + bytes9[9].ToString(TextLookup.ayh(1578)) + TextLookup.ayh(60);
            }
            if (useBaseBoard)
            {
                byte[] bytes10 = TextLookup.ayf(Encoding.Unicode.GetBytes(GetBaseBoardId()));
                text += bytes10[3].ToString(TextLookup.ayh(1578));
                text += bytes10[11].ToString(TextLookup.ayh(1578));
            }
            else
            {
                byte[] bytes11 = TextLookup.ayf(Encoding.Unicode.GetBytes(text));
                text += bytes11[6].ToString(TextLookup.ayh(1578));
                text += bytes11[8].ToString(TextLookup.ayh(1578));
            }
            // The result is not written back to CachedKeySecond.
            return text;
        }
    }

    /// <summary>
    /// Re-masks a stored key to the current flags without reading hardware. An enabled group is
    /// copied from the key at its offset, and a disabled group is recomputed from ayf over the text
    /// built so far with the builders' byte indexes. The result therefore matches a fresh build
    /// whenever the stored key came from the same identifiers. The flags are not in group order:
    /// useFirst controls group one and comes fifth in the list, where every caller passes its BIOS
    /// flag. The key must hold at least 29 characters or Substring throws; every caller checks this
    /// first.
    /// </summary>
    internal static string FormatKeyFromSegments(string key, bool useSecond, bool useThird, bool useFourth, bool useFifth, bool useFirst, bool useSixth)
    {
        string text = "";
        if (useFirst)
        {
            // Group one spans characters 0 to 3, and the separator is re-added from ayh(60) rather
            // than copied from the key.
            text = key.Substring(0, 4) + TextLookup.ayh(60);
        }
        else
        {
            text = TextLookup.ayh(1586);
        }
        if (useSecond)
        {
            text = text + key.Substring(5, 4) + TextLookup.ayh(60);
        }
        else
        {
            // Example: with useFirst true and useSecond false, text is group one plus a separator
            // at this point, and bytes 6 and 7 of ayf over it become group two.
            byte[] bytes = TextLookup.ayf(Encoding.Unicode.GetBytes(text));
            text += bytes[6].ToString(TextLookup.ayh(1578));
            text = text + bytes[7].ToString(TextLookup.ayh(1578)) + TextLookup.ayh(60);
        }
        if (useThird)
        {
            text = text + key.Substring(10, 4) + TextLookup.ayh(60);
        }
        else
        {
            byte[] bytes2 = TextLookup.ayf(Encoding.Unicode.GetBytes(text));
            text += bytes2[15].ToString(TextLookup.ayh(1578));
            text = text + bytes2[7].ToString(TextLookup.ayh(1578)) + TextLookup.ayh(60);
        }
        if (useFourth)
        {
            // Group four spans characters 15 to 18; the character at 19 is the separator this
            // method skips.
            text = text + key.Substring(15, 4) + TextLookup.ayh(60);
        }
        else
        {
            byte[] bytes3 = TextLookup.ayf(Encoding.Unicode.GetBytes(text));
            text += bytes3[2].ToString(TextLookup.ayh(1578));
            text = text + bytes3[14].ToString(TextLookup.ayh(1578)) + TextLookup.ayh(60);
        }
        if (useFifth)
        {
            text = text + key.Substring(20, 4) + TextLookup.ayh(60);
        }
        else
        {
            byte[] bytes4 = TextLookup.ayf(Encoding.Unicode.GetBytes(text));
            text += bytes4[1].ToString(TextLookup.ayh(1578));
            text = text + bytes4[9].ToString(TextLookup.ayh(1578)) + TextLookup.ayh(60);
        }
        if (useSixth)
        {
            // Group six is characters 25 to 28, the last four of a 29-character key, with no
            // trailing separator.
            text += key.Substring(25, 4);
        }
        else
        {
            byte[] bytes5 = TextLookup.ayf(Encoding.Unicode.GetBytes(text));
            text += bytes5[6].ToString(TextLookup.ayh(1578));
            text += bytes5[8].ToString(TextLookup.ayh(1578));
        }
        return text;
    }

    /// <summary>
    /// Uses the same scheme with its own cache field, CachedKeyThird. The third group comes from
    /// GetMacAddress and the fifth from ReadNetworkKey. useMacAddress sits where the other builders
    /// take their CPU flag, so FormatKeyFromSegments applies it to group three.
    /// </summary>
    internal static string BuildLegacyLicenseKey(bool useSystemSerial, bool useMacAddress, bool useBoardInfo, bool useNetworkKey, bool useBios, bool useBaseBoard, bool useCache)
    {
        lock (LockObject)
        {
            // A cache hit re-masks CachedKeyThird and ignores the current hardware entirely.
            if (useCache && CachedKeyThird != null && CachedKeyThird.Length >= 29)
            {
                return FormatKeyFromSegments(CachedKeyThird, useSystemSerial, useMacAddress, useBoardInfo, useNetworkKey, useBios, useBaseBoard);
            }
            string text = "";
            if (useBios)
            {
                byte[] bytes = TextLookup.ayf(Encoding.Unicode.GetBytes(GetBiosInfo()));
                text = bytes[3].ToString(TextLookup.ayh(1578));
                text = text + bytes[11].ToString(TextLookup.ayh(1578)) + TextLookup.ayh(60);
            }
            else
            {
                text = TextLookup.ayh(1586);
            }
            if (useSystemSerial)
            {
                byte[] bytes2 = TextLookup.ayf(Encoding.Unicode.GetBytes(GetSystemSerial()));
                text += bytes2[3].ToString(TextLookup.ayh(1578));
                text = text + bytes2[11].ToString(TextLookup.ayh(1578)) + TextLookup.ayh(60);
            }
            else
            {
                byte[] bytes3 = TextLookup.ayf(Encoding.Unicode.GetBytes(text));
                text += bytes3[6].ToString(TextLookup.ayh(1578));
                text = text + bytes3[7].ToString(TextLookup.ayh(1578)) + TextLookup.ayh(60);
            }
            if (useMacAddress)
            {
                // Only the identifier source differs in this group; bytes 3 and 11 of ayf are
                // still used.
                byte[] bytes4 = TextLookup.ayf(Encoding.Unicode.GetBytes(ReadMacAddress()));
                text += bytes4[3].ToString(TextLookup.ayh(1578));
                text = text + bytes4[11].ToString(TextLookup.ayh(1578)) + TextLookup.ayh(60);
            }
            else
            {
                byte[] bytes5 = TextLookup.ayf(Encoding.Unicode.GetBytes(text));
                text += bytes5[15].ToString(TextLookup.ayh(1578));
                text = text + bytes5[7].ToString(TextLookup.ayh(1578)) + TextLookup.ayh(60);
            }
            if (useBoardInfo)
            {
                byte[] bytes6 = TextLookup.ayf(Encoding.Unicode.GetBytes(GetBoardInfo()));
                text += bytes6[3].ToString(TextLookup.ayh(1578));
                text = text + bytes6[11].ToString(TextLookup.ayh(1578)) + TextLookup.ayh(60);
            }
            else
            {
                byte[] bytes7 = TextLookup.ayf(Encoding.Unicode.GetBytes(text));
                text += bytes7[2].ToString(TextLookup.ayh(1578));
                text = text + bytes7[14].ToString(TextLookup.ayh(1578)) + TextLookup.ayh(60);
            }
            if (useNetworkKey)
            {
                // The fifth group keeps the same byte picks as the other builders, so a cached
                // legacy key slices at the same offsets.
                byte[] bytes8 = TextLookup.ayf(Encoding.Unicode.GetBytes(ReadNetworkKey()));
                text += bytes8[3].ToString(TextLookup.ayh(1578));
                text = text + bytes8[11].ToString(TextLookup.ayh(1578)) + TextLookup.ayh(60);
            }
            else
            {
                byte[] bytes9 = TextLookup.ayf(Encoding.Unicode.GetBytes(text));
                text += bytes9[1].ToString(TextLookup.ayh(1578));
                text = text + bytes9[9].ToString(TextLookup.ayh(1578)) + TextLookup.ayh(60);
            }
            if (useBaseBoard)
            {
                byte[] bytes10 = TextLookup.ayf(Encoding.Unicode.GetBytes(GetBaseBoardId()));
                text += bytes10[3].ToString(TextLookup.ayh(1578));
                text += bytes10[11].ToString(TextLookup.ayh(1578));
            }
            else
            {
                byte[] bytes11 = TextLookup.ayf(Encoding.Unicode.GetBytes(text));
                text += bytes11[6].ToString(TextLookup.ayh(1578));
                text += bytes11[8].ToString(TextLookup.ayh(1578));
            }
            // Like the other builders, the key is returned without updating its cache field.
            return text;
        }
    }
}
