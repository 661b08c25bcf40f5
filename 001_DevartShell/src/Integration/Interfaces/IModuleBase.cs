namespace Devart.Shell.Integration.Interfaces;

/// <summary>
///   <para>Interface for DevartShell integration packages.</para>
/// </summary>
public interface IModuleBase
{
	/// <summary>
	///   <para>Performs the most basic initialization for the engine with IDE instance passed as <i>shellIntegration</i> parameter.</para>
	/// </summary>
	/// <param name="shellIntegration">
	///   <para><see cref="T:Devart.Shell.IShellIntegration" /> interface instance.</para>
	/// </param>
	/// <remarks>
	///   <para>This is the first method called for the DevartShell package. After this phase, the Dynamic Help integration can be provided, if needed. Then <see cref="M:Devart.Shell.Integration.Interfaces.IModuleBase.Detach" /> method is called to perform clean up operations.</para>
	/// </remarks>
	void Attach(IShellIntegration shellIntegration);

	/// <summary>
	///   <para>Performs clean up actions for integration module.</para>
	/// </summary>
	void Detach();
}
