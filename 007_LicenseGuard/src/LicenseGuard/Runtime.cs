using System;
using System.Numerics;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel;
using LicenseGuard;

namespace dj
{
	internal static class TextLookup
	{
		// The program's hidden string table (an index into text that does not ship with this build):
		// nothing is decoded, every lookup throws and the callers' catch blocks take over.
		internal static string ayh(int index) => throw new NotSupportedException("hidden text not available");

		internal static byte[] ayf(byte[] data)
		{
			using (var md5 = MD5.Create())
				return md5.ComputeHash(data);
		}

		internal static SymmetricAlgorithm aye() => Aes.Create();

		internal static SymmetricAlgorithm CreateCipher() => aye();
	}

	internal static class jj
	{
		internal static string ayh(int index) => TextLookup.ayh(index);

		internal static SymmetricAlgorithm aye() => TextLookup.aye();
	}
}

namespace MetadataResolution
{
	internal static class MetadataResolver
	{
		// The program's hidden metadata-token lookup (a token table that does not ship): it throws.
		internal static RuntimeTypeHandle ResolveTypeHandle(int token) => throw new NotSupportedException("hidden type lookup not available");
	}
}

namespace Helpers
{
	internal static class Bootstrapper
	{
		// An obfuscator's start hook: there is nothing to start.
		internal static void Touch()
		{
		}
	}
}

namespace LicenseGuard
{
	/// <summary>
	/// The licence service's contract (a floating seat over net.tcp): the periodic check.
	/// </summary>
	[ServiceContract]
	internal interface ILicenseService
	{
		[OperationContract]
		byte[] EIGwTGOrLkVIf0FnPhJw9iR(byte[] request);
	}

	internal delegate void ActivateCompletedEventHandler(object sender, HardwareLicenseProvider.ActivateCompletedEventArgs e);

	/// <summary>
	/// An unsigned big-endian number, as RSAParameters hold them.
	/// </summary>
	internal class LicenseSegment
	{
		internal readonly BigInteger Value;

		private LicenseSegment(BigInteger value)
		{
			Value = value;
		}

		internal LicenseSegment(byte[] bigEndian)
		{
			Value = new BigInteger(Enumerable.Reverse(bigEndian).Concat(new byte[] { 0 }).ToArray());
		}

		internal byte[] ToByteArray() => Enumerable.Reverse(Value.ToByteArray()).SkipWhile(b => b == 0).DefaultIfEmpty().ToArray();

		internal LicenseSegment ModPow(LicenseSegment exponent, LicenseSegment modulus) => new LicenseSegment(BigInteger.ModPow(Value, exponent.Value, modulus.Value));
	}

	/// <summary>
	/// An RSA public key (the fields hold the key's numbers in ImportParameters order) that
	/// checks PKCS#1 v1.5 signatures over a 16-byte digest.
	/// </summary>
	internal class LicenseTable
	{
		internal readonly int KeySizeBytes;
		internal LicenseSegment Customer, Product, Edition, IssueDate, ExpiryDate, Seats, Features, Signature;

		internal LicenseTable(int keySizeBits)
		{
			KeySizeBytes = keySizeBits / 8;
		}

		internal bool Verify(byte[] data, byte[] signature)
		{
			if (signature.Length != KeySizeBytes)
				return false;
			var block = new LicenseSegment(signature).ModPow(Product, Customer).ToByteArray();
			var digest = dj.TextLookup.ayf(data);
			// The block without its leading zero: 01 FF.. 00, an 18-byte DigestInfo, the digest.
			return block.Length == KeySizeBytes - 1 && block[0] == 1 && block.Skip(block.Length - 16).SequenceEqual(digest.Take(16));
		}
	}
}

/// <summary>
/// The process-wide licence verdict of the hardware-bound provider: it starts and stays
/// "not licensed"; the checkers report to it, and a stop marks the run unlicensed.
/// </summary>
internal static class LicenseRuntime
{
	internal class Host
	{
		private static readonly Host context = new Host();

		internal static Host GetContext() => context;

		internal static void DisableFeatures() => context.Status = MessageKind.Code.Stopped;

		internal static void Invalidate() => context.Status = MessageKind.Code.Stopped;

		internal bool IsSilent { get; set; }

		internal MessageKind.Code PendingMessage { get; set; }

		internal MessageKind.Code Status { get; set; } = MessageKind.Code.NotLicensed;

		internal ActionTarget.HostMode GetHostMode() => ActionTarget.HostMode.HDD;

		internal void ReportToHost(MessageKind.Code code) => Status = code;

		internal void ReportToAssembly(MessageKind.Code code) => Status = code;

		internal int UsageDays { get; private set; }

		internal void ReportUsageDays(int days) => UsageDays = days;
	}

	/// <summary>
	/// The same verdict under the names the session and checker code use.
	/// </summary>
	internal static class FJ0dKpu6iOqxwt9vK6
	{
		internal static Context K3ITIjfDgA() => Context.Instance;

		internal static void ImiTD4V5Iq() => Host.DisableFeatures();

		internal static void Nk4T1WMm9g() => Host.Invalidate();

		internal static void kmhT0cdZdJ(string address) => HardwareLicenseProvider.ClientSession.RemoveSession(address);
	}

	internal class Context
	{
		internal static readonly Context Instance = new Context();

		private static Host Host => Host.GetContext();

		internal bool NmrTOrmYuB => Host.IsSilent;

		internal MessageKind.VsUBADyfXJ9aa4w81Y uKgToLXWkK { set => Host.PendingMessage = (MessageKind.Code)value; }

		internal ActionTarget.HostMode CwpMXNXWQA() => Host.GetHostMode();

		internal void JpJMovTXVH(MessageKind.VsUBADyfXJ9aa4w81Y code) => Host.ReportToHost((MessageKind.Code)code);

		internal void leLME9642A(MessageKind.VsUBADyfXJ9aa4w81Y code) => Host.ReportToAssembly((MessageKind.Code)code);

		internal void Kg7MJHMM47(MessageKind.VsUBADyfXJ9aa4w81Y code) => Host.Status = (MessageKind.Code)code;

		internal MessageKind.VsUBADyfXJ9aa4w81Y y5uMnipjmM() => (MessageKind.VsUBADyfXJ9aa4w81Y)Host.Status;

		internal void KkaMHSysAc(int days) => Host.ReportUsageDays(days);
	}
}

namespace LicenseGuard
{
	internal static class MessageKind
	{
		internal enum Code { NotLicensed, ConnectionLost, HardwareCheckFailed, LicenseExpired, Stopped }

		internal enum VsUBADyfXJ9aa4w81Y { NotLicensed, ServerCheckFailed, HardwareCheckFailed, LicenseExpired, Stopped }
	}

	internal static class ActionTarget
	{
		internal enum HostMode { HDD, ExternalAssembly }
	}
}
