/*
 * RSA signature support for the activation provider. It provides an unsigned big-endian number
 * over BigInteger for modular exponentiation, byte helpers for the custom RSA class, and the check
 * of a signed server reply. VerifyResponse splits a reply into a length-prefixed signature and the
 * remaining data, then builds a 2048-bit key from an XML string got by a hidden lookup and
 * verifies the signature. Any exception on the way, including the lookup's, yields false.
 */
using System;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Xml;
using Support;

namespace Licensing
{
	internal partial class ActivationLicenseProvider
	{
		/// <summary>
		/// An unsigned big-endian number, as RSAParameters hold them.
		/// </summary>
		internal class BigNumber
		{
			private readonly BigInteger value;

			private BigNumber(BigInteger value)
			{
				this.value = value;
			}

			internal BigNumber(byte[] bigEndian)
			{
				// BigInteger reads little-endian two's complement, so the bytes are reversed and a
				// zero byte is appended to keep a set top bit from making the value negative; for
				// example, {0x80} becomes {0x80, 0x00}, which is 128 rather than -128.
				value = new BigInteger(Enumerable.Reverse(bigEndian).Concat(new byte[] { 0 }).ToArray());
			}

			internal byte[] ToByteArray()
			{
				// The bytes are reversed back to big-endian and leading zeros, the sign byte among
				// them, are dropped; zero leaves an empty array, which is returned as a single
				// zero byte.
				var bytes = Enumerable.Reverse(value.ToByteArray()).SkipWhile(b => b == 0).ToArray();
				return bytes.Length == 0 ? new byte[1] : bytes;
			}

			/// <summary>
			/// BigInteger.ModPow throws DivideByZeroException for a zero modulus.
			/// </summary>
			internal BigNumber ModPow(BigNumber exponent, BigNumber modulus) => new BigNumber(BigInteger.ModPow(value, exponent.value, modulus.value));

			public static bool operator >=(BigNumber a, BigNumber b) => a.value >= b.value;

			public static bool operator <=(BigNumber a, BigNumber b) => a.value <= b.value;
		}

		internal partial class CustomRsa
		{
			private bool TryReadParameter(XmlTextReader reader, string name, string elementName, ref BigNumber field)
			{
				// When the element is not the wanted one, the method returns false without
				// reading, leaving the reader where it is.
				if (name != elementName)
					return false;
				field = new BigNumber(Convert.FromBase64String(reader.ReadElementContentAsString()));
				return true;
			}

			private byte[] PadToLength(byte[] bytes, int length)
			{
				// Arrays that are already long enough are returned unchanged, never truncated.
				if (bytes.Length >= length)
					return bytes;
				var padded = new byte[length];
				// The bytes are right-aligned behind zeros: {1, 2} at length 4 becomes {0, 0, 1,
				// 2}, the same big-endian value.
				Array.Copy(bytes, 0, padded, length - bytes.Length, bytes.Length);
				return padded;
			}

			private bool CompareBytes(byte[] a, int aOffset, byte[] b, int bOffset, int count)
			{
				// There is no bounds check, so offsets past either array throw
				// IndexOutOfRangeException.
				for (var i = 0; i < count; i++)
					if (a[aOffset + i] != b[bOffset + i])
						return false;
				return true;
			}
		}

		internal static CustomRsa bav(string xml, int bits)
		{
			var rsa = new CustomRsa(bits);
			rsa.FromXmlString(xml);
			return rsa;
		}

		internal static bool baw(CustomRsa rsa, byte[] data, byte[] signature) => rsa.VerifyData(data, signature);

		internal partial class LicenseData2
		{
			/// <summary>
			/// Checks a signed server reply: an Int32 length, the signature, then the signed data.
			/// </summary>
			internal static bool VerifyResponse(byte[] response)
			{
				try
				{
					using (var reader = new BinaryReader(new MemoryStream(response)))
					{
						// The reply starts with a little-endian Int32 length N, then N signature
						// bytes, and the data is the rest; a 1000-byte reply with N = 256 gives
						// 1000 - 4 - 256 = 740 data bytes.
						var signature = reader.ReadBytes(reader.ReadInt32());
						var data = reader.ReadBytes(response.Length - 4 - signature.Length);
						return baw(bav(AppHelpers.auo(718), 2048), data, signature);
					}
				}
				catch
				{
					// Truncated input, a bad key or a failing lookup all end here as an unverified
					// reply.
					return false;
				}
			}
		}
	}
}
