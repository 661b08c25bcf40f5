/*
 * Implements activation by passing the product info directly to a new trial ActivateCommand or
 * DeactivateCommand instance on each call.
 */
using Devart.DbForge.Core.Trial;
using Devart.Shell;

namespace TrialActivation
{
	internal class TrialActivationCommands : IActivationCommands
	{
		public void Activate(IProductInfo productInfo)
		{
			new Devart.DbForge.Trial.ActivateCommand().Execute(productInfo);
		}

		public void Deactivate(IProductInfo productInfo)
		{
			new Devart.DbForge.Trial.DeactivateCommand().Execute(productInfo);
		}
	}
}
