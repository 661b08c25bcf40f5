/*
 * Gathers the hardware licence provider's shared static state and its low-level helpers. WMI
 * queries read the BIOS, product, processor and baseboard identifiers, and native imports reach
 * network adapters, module paths and processes. An RSA public-key loader feeds the signature
 * check, and bdr writes the encrypted licence record to the registry. Revalidate rebuilds the
 * three cached hardware keys together under LockObject.
 */
using System;
using System.Collections;
using System.Management;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace LicenseGuard
{
	internal partial class HardwareLicenseProvider
	{
		private static readonly object LockObject = new object();
		private static readonly object baa = new object();
		private static string cachedExecutablePath, CachedKeyFirst, CachedKeySecond, CachedKeyThird;
		private static string cachedAdapterId, cachedNetworkId, diskVolumeId;
		private static bool adapterIdLoaded, networkIdLoaded, diskVolumeIdLoaded;
		private static readonly Hashtable knownHashes = new Hashtable();
		internal static bool ReminderEnabled, RevalidationRequired;
		internal static int ReminderDueTime = 30000;

		// The key and vector of the stored records and server replies: they are not part of this
		// build, so every decrypt or encrypt fails.
		internal static byte[] ResponseKey, ResponseIV;

		// The name of the licence record is a hidden text, whose table does not ship.
		private static string LicenseName => throw new NotSupportedException("hidden text not available");

		/// <summary>
		/// Writes the record, encrypted, under the product's registry key.
		/// </summary>
		internal static void bdr(ref LicenseData data, Type type, bool trial, string licenseName)
		{
			// The record is encrypted with ResponseKey and ResponseIV before it is stored, so
			// whatever reads it back must decrypt with the same pair.
			var value = data.Encrypt(ResponseKey, ResponseIV);
			// The record goes under the current user's hive at ConfigKey01 plus the record name,
			// as the value "value". When licenseName is null, LicenseName supplies the name.
			using (var key = Registry.CurrentUser.CreateSubKey(ReplaceTokens.ConfigKey01 + (licenseName ?? LicenseName) + "\\"))
				key.SetValue("value", value);
		}

		/// <summary>
		/// Recomputes the three hardware keys (the stored ones are not reused after a forced run).
		/// </summary>
		internal static void Revalidate(bool force)
		{
			// The three keys and the cleared RevalidationRequired flag are written together under
			// LockObject, so code that takes the same lock sees either all old values or all new
			// ones.
			lock (LockObject)
			{
				CachedKeyFirst = BuildLicenseKey(true, true, true, true, true, true, !force);
				CachedKeySecond = BuildAlternateLicenseKey(true, true, true, true, true, true, !force);
				CachedKeyThird = BuildLegacyLicenseKey(true, true, true, true, true, true, !force);
				RevalidationRequired = false;
			}
		}

		/// <summary>
		/// Compares count bytes from the two offsets, with no bounds checks: an offset that runs
		/// past an array throws IndexOutOfRangeException. A count of 0 returns true. Example: a =
		/// {1,2,3}, b = {9,2,3}, offsets 1 and 1, count 2 gives true.
		/// </summary>
		internal static bool BytesEqual(byte[] a, byte[] b, int aOffset, int bOffset, int count)
		{
			for (var i = 0; i < count; i++)
				if (a[aOffset + i] != b[bOffset + i])
					return false;
			return true;
		}

		/// <summary>
		/// Only the public half of the XML key is exported. The modulus goes to Customer and the
		/// exponent to Product, the order that LicenseTable.Verify needs for ModPow(Product,
		/// Customer). bits is taken as given, not read from the key: 1024 makes a signature pass
		/// the length test only at exactly 128 bytes.
		/// </summary>
		internal static LicenseTable CreateRsaKey(string xml, int bits)
		{
			using (var rsa = new RSACryptoServiceProvider())
			{
				rsa.FromXmlString(xml);
				var key = rsa.ExportParameters(false);
				return new LicenseTable(bits) { Customer = new LicenseSegment(key.Modulus), Product = new LicenseSegment(key.Exponent) };
			}
		}

		/// <summary>
		/// A null key yields false rather than an exception.
		/// </summary>
		internal static bool VerifySignature(LicenseTable key, byte[] data, byte[] signature) => key != null && key.Verify(data, signature);

		internal partial class LicenseLoader
		{
			private static bool VerifySignature(LicenseTable key, byte[] data, byte[] signature) => HardwareLicenseProvider.VerifySignature(key, data, signature);
		}

		/// <summary>
		/// Appends the trimmed property of every returned instance with no separator, so two
		/// processors with ids "ABC" and "DEF" give "ABCDEF". Any failure returns "", the same
		/// result as a query that matches nothing.
		/// </summary>
		private static string ReadWmi(string query, string property)
		{
			try
			{
				var text = new StringBuilder();
				using (var searcher = new ManagementObjectSearcher(query))
					foreach (var item in searcher.Get())
						text.Append(Convert.ToString(item[property])?.Trim());
				return text.ToString();
			}
			catch
			{
				return "";
			}
		}

		private static string GetBiosInfo() => ReadWmi("SELECT SerialNumber FROM Win32_BIOS", "SerialNumber");

		private static string GetSystemSerial() => ReadWmi("SELECT IdentifyingNumber FROM Win32_ComputerSystemProduct", "IdentifyingNumber");

		private static string GetCpuId() => ReadWmi("SELECT ProcessorId FROM Win32_Processor", "ProcessorId");

		private static string GetBoardInfo() => ReadWmi("SELECT Product FROM Win32_BaseBoard", "Product");

		private static string GetBaseBoardId() => ReadWmi("SELECT SerialNumber FROM Win32_BaseBoard", "SerialNumber");

		/// <summary>
		/// Fills fileName with up to size characters of the module's path.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Auto)]
		private static extern int GetModuleFileName(IntPtr module, StringBuilder fileName, int size);

		/// <summary>
		/// Despite its name, this binds kernel32's TerminateProcess: it ends the process behind the
		/// handle with exitCode.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "TerminateProcess")]
		internal static extern bool SendHostCommand(IntPtr process, uint exitCode);

		/// <summary>
		/// Despite its name, this binds GetCurrentProcess and returns the current process's
		/// pseudo-handle, not a window.
		/// </summary>
		[DllImport("kernel32.dll", EntryPoint = "GetCurrentProcess")]
		internal static extern IntPtr GetHostWindow();

		[DllImport("user32.dll")]
		internal static extern bool EnableWindow(IntPtr window, bool enable);

		/// <summary>
		/// size is passed by reference: a buffer that is too small fails the call, and size is set
		/// to the length needed.
		/// </summary>
		[DllImport("iphlpapi.dll")]
		private static extern int GetAdaptersInfo(IntPtr adapterInfo, ref long size);

		/// <summary>
		/// IP_ADAPTER_INFO: the address length and the address bytes of one adapter.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
		private struct MacAddressTable
		{
			/// <summary>
			/// Links to the next adapter's entry; IntPtr.Zero ends the list.
			/// </summary>
			internal IntPtr Next;
			internal int ComboIndex;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			internal string AdapterName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 132)]
			internal string Description;
			internal uint AddressLength;
			/// <summary>
			/// Only the first AddressLength of these 8 bytes belong to the address.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			internal byte[] Address;
		}
	}
}
