using System.ServiceModel;

namespace Licensing
{
	/// <summary>
	/// The licence service's contract (a floating seat over net.tcp): activation and the periodic check.
	/// </summary>
	[ServiceContract]
	internal interface ILicenseChannel
	{
		[OperationContract]
		byte[] Activate(byte[] request);

		[OperationContract]
		byte[] Validate(byte[] request);
	}

	internal delegate void ActivateCompletedHandler(object sender, ActivationLicenseProvider.ActivateCompletedEventArgs e);
}
