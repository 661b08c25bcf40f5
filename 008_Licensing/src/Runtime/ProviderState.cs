/*
 * Shared static state and machine-level helpers of the activation licence provider. It holds lock
 * objects, one-time flags, cached keys and hardware values, and the registry write of a licence
 * record. WMI readers supply the hardware-key segments, and there are Win32 imports for module
 * paths, process termination, window enabling and adapter data. The licence names and the
 * integrity code throw NotSupportedException, so every path through them fails, and the provider's
 * callers turn such failures into "not licensed".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;
using Support;

namespace Licensing
{
	internal partial class ActivationLicenseProvider
	{
		private static readonly object LockObject = new object();
		private static readonly object syncLock = new object();
		private static readonly object SyncRoot = new object();
		private static bool storeLoaded, pollingStarted, heartbeatDetached, exitHandlerAttached, drivesScanned;
		private static bool diskSerialCached, networkKeyCached, biosInstanceNameCached;
		internal static bool WatchdogEnabled;
		internal static int WatchdogDelay = 30000;
		private static string CachedExecutablePath, CachedSerialKey, CachedSerialKeyAlt, CachedSerialKeyBackup, licenseeName;
		private static string overrideKey, defaultKey, diskSerialCache, networkKeyCache, biosInstanceName;
		private static readonly List<DriveInfo> validDrives = new List<DriveInfo>();
		private static readonly Hashtable knownHashes = new Hashtable();
		/// <summary>
		/// Filled only by the processor-id reader and queried by IsKnownCode.
		/// </summary>
		private static readonly Hashtable knownCodes = new Hashtable();
		private static DateTime lastCheckTime;
		/// <summary>
		/// Unlike the surrounding fields these are per-instance, so each provider instance starts
		/// from the same values.
		/// </summary>
		private uint xorState0 = 123456789, xorState1 = 362436069, xorState2 = 521288629, xorState3 = 88675123;
		private uint bitBuffer;

		// The key and vector of the stored licence records: they are not part of this build, so
		// every record read or write fails.
		internal static byte[] CipherKey, CipherIV;

		// The names of the licence file and registry key are hidden texts, whose table does not ship.
		private static string DefaultLicenseName => throw new NotSupportedException("hidden text not available");

		private static string AlternateLicenseName => throw new NotSupportedException("hidden text not available");

		/// <summary>
		/// Either branch reads a property that throws, so every call ends in NotSupportedException.
		/// </summary>
		private static string GetLicenseName(bool alternate) => alternate ? AlternateLicenseName : DefaultLicenseName;

		// The obfuscator's integrity value of this assembly; it is not part of this build.
		private static int GetIntegrityCode() => throw new NotSupportedException("integrity value not available");

		private static string ReadLicenseText(string directory, string licenseName)
		{
			var path = Path.Combine(directory, licenseName);
			// A missing file yields "" rather than an error, and an existing file is read as
			// UTF-16.
			return File.Exists(path) ? File.ReadAllText(path, Encoding.Unicode) : "";
		}

		/// <summary>
		/// Unlike ReadLicenseText, a missing file throws here; GetLicense's catch turns that into
		/// no licence.
		/// </summary>
		private static byte[] ReadLicenseBytes(string path) => File.ReadAllBytes(path);

		/// <summary>
		/// Writes the record, encrypted, under the product's registry key (the place read first).
		/// </summary>
		internal static void StoreLicense(ref LicenseData data, Type type, bool trial, string licenseName)
		{
			// An explicit name wins; a null or empty one falls back to the name chosen by the
			// trial flag.
			var name = string.IsNullOrEmpty(licenseName) ? GetLicenseName(trial) : licenseName;
			var value = data.SerializeEncrypted(CipherKey, CipherIV);
			// CreateSubKey opens or creates the key under HKEY_CURRENT_USER, and the record
			// overwrites any earlier one in the entry named "value".
			using (var key = Registry.CurrentUser.CreateSubKey(LicenseConstants.ProductNameKey + name + "\\"))
				key.SetValue("value", value);
		}

		internal static bool IsKnownCode(string code) => knownCodes.Contains(code);

		private static string ReadWmi(string query, string property, Hashtable known = null)
		{
			try
			{
				var text = new StringBuilder();
				using (var searcher = new ManagementObjectSearcher(query))
					foreach (var item in searcher.Get())
					{
						// Null properties and blank values are skipped, and the rest are joined
						// with no separator; two processors reporting "A1" and "B2" give "A1B2".
						var value = Convert.ToString(item[property])?.Trim();
						if (string.IsNullOrEmpty(value))
							continue;
						text.Append(value);
						// This applies only when a table is passed, and each distinct value is
						// recorded once.
						if (known != null && !known.Contains(value))
							known.Add(value, value);
					}
				return text.ToString();
			}
			catch
			{
				// Any WMI failure gives an empty string, so that segment simply contributes
				// nothing.
				return "";
			}
		}

		private static string GetSegment1Source() => ReadWmi("SELECT SerialNumber FROM Win32_BIOS", "SerialNumber");

		private static string GetSegment2Source() => ReadWmi("SELECT IdentifyingNumber FROM Win32_ComputerSystemProduct", "IdentifyingNumber");

		private static string GetSegment3Source() => ReadWmi("SELECT ProcessorId FROM Win32_Processor", "ProcessorId", knownCodes);

		private static string GetSegment4Source() => ReadWmi("SELECT Product FROM Win32_BaseBoard", "Product");

		private static string GetSegment6Source() => ReadWmi("SELECT SerialNumber FROM Win32_BaseBoard", "SerialNumber");

		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		private static extern int GetModuleFileName(IntPtr module, StringBuilder fileName, int size);

		[DllImport("kernel32.dll")]
		internal static extern bool TerminateProcess(IntPtr process, uint exitCode);

		[DllImport("kernel32.dll")]
		internal static extern IntPtr GetCurrentProcess();

		[DllImport("user32.dll")]
		internal static extern bool EnableWindow(IntPtr window, bool enable);

		[DllImport("iphlpapi.dll")]
		private static extern int GetAdaptersInfo(IntPtr adapterInfo, ref long size);

		/// <summary>
		/// IP_ADAPTER_INFO: the address length and the address bytes of one adapter.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		private struct AdapterInfo
		{
			/// <summary>
			/// GetAdaptersInfo returns adapters as a linked list; this field points to the next
			/// entry.
			/// </summary>
			internal IntPtr Next;
			internal int ComboIndex;
			/// <summary>
			/// Sequential layout and these fixed sizes must match the native struct, because
			/// marshaling reads each field at its offset.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			internal string AdapterName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
			internal string Description;
			internal uint K8Xv5Om4Wu;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			internal byte[] nwavRlsktZ;
		}
	}
}
