using System;
using System.Security.Cryptography;

namespace Support
{
	internal static class AppHelpers
	{
		// The program's hidden string table (an index into text that does not ship with this build):
		// nothing is decoded, every lookup throws and the callers' catch blocks take over.
		internal static string GetString(int index) => throw new NotSupportedException("hidden text not available");

		internal static string auo(int index) => GetString(index);

		internal static string DecodeString(int index) => GetString(index);

		internal static byte[] ComputeHash(byte[] data)
		{
			using (var md5 = MD5.Create())
				return md5.ComputeHash(data);
		}

		internal static byte[] aum(byte[] data) => ComputeHash(data);

		internal static byte[] HashBytes(byte[] data) => ComputeHash(data);

		internal static string GetAssemblyPath(System.Reflection.Assembly assembly) => assembly.Location;

		internal static SymmetricAlgorithm CreateSymmetricAlgorithm() => Aes.Create();

		internal static SymmetricAlgorithm CreateCipher() => CreateSymmetricAlgorithm();

		internal static SymmetricAlgorithm aul() => CreateSymmetricAlgorithm();
	}
}

namespace b
{
	internal static class TypeHandleProvider
	{
		// The program's hidden metadata-token lookup (a token table that does not ship): it throws.
		internal static RuntimeTypeHandle GetTypeHandle(int token) => throw new NotSupportedException("hidden type lookup not available");
	}
}

namespace af
{
	internal static class Bootstrapper
	{
		// An obfuscator's start hook: there is nothing to start.
		internal static void Initialize()
		{
		}
	}
}

namespace ak
{
}
