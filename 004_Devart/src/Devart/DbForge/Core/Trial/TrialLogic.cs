/*
 * Wires product activation and trial restrictions into the shell. When the product info also
 * implements ILicenseInfo, SetupUI, RegisterCommands and RegisterCommandHandlers add the activate
 * and deactivate menu items, commands and handlers; otherwise each does nothing. OnShellStarted
 * installs the blocking filter once the command service exists. After that, each license event
 * turns the filter off for a licensed product and on otherwise, and the first event also sends the
 * license status to analytics.
 */
using System;
using Devart.Shell;
using Devart.Shell.Core.Interfaces.Services.Command;

namespace Devart.DbForge.Core.Trial
{
	public class TrialLogic
	{
		private readonly IProductInfo _productInfo;
		private readonly Lazy<IBlockCommandsFilter> _blockingCommandFilter;
		private readonly Lazy<IActivationCommands> _activationCommands;

		private static readonly string c_activateProduct = "ActivateProduct";
		private static readonly string c_deactivateProduct = "DeactivateProduct";

		/// <summary>
		/// Either Lazy may be null. A null filter skips blocking altogether, and a null activation
		/// source makes the activate and deactivate commands do nothing.
		/// </summary>
		public TrialLogic(IProductInfo productInfo, Lazy<IBlockCommandsFilter> blockComandsFilter, Lazy<IActivationCommands> activationCommands)
		{
			_productInfo = productInfo;
			_blockingCommandFilter = blockComandsFilter;
			_activationCommands = activationCommands;
		}

		protected IProductInfo ProductInfo { get { return _productInfo; } }
		public bool IsTrialSupported { get { return ProductInfo is ILicenseInfo; } }

		/// <summary>
		/// The deactivate item goes at menuPosition + 1 (2011 by default), so it sits right after
		/// the activate item.
		/// </summary>
		public void SetupUI(ICommandBarService bars, int menuPosition = 2010)
		{
			if(IsTrialSupported)
			{
				bars.AddBarControl(CommandBarControlType.Menu, c_activateProduct, "Standard", "CRHelpMenu", menuPosition, null, CommandBarItemFlags.None);
				bars.AddBarControl(CommandBarControlType.Menu, c_deactivateProduct, "Standard", "CRHelpMenu", menuPosition + 1, null, CommandBarItemFlags.None);
			}
		}

		public void RegisterCommands(Shell.Integration.Interfaces.ICommandsIntegration commands)
		{
			if (IsTrialSupported)
			{
				commands.Add(c_activateProduct, "Standard", "Help", SR.ActivateProductCommandText, SR.ActivateProductCommandText, -1, CommandBehaviour.AutoCheck);
				commands.Add(c_deactivateProduct, "Standard", "Help", SR.DeactivateProductCommandText, SR.DeactivateProductCommandText, -1, CommandBehaviour.AutoCheck);
			}
		}

		public void RegisterCommandHandlers(ICommandHandlerRegistrator commandTarget)
		{
			if (IsTrialSupported)
			{
				commandTarget.RegisterCommandHandlers(c_activateProduct, "Standard", Activate, IsActivationAvailable);
				commandTarget.RegisterCommandHandlers(c_deactivateProduct, "Standard", Deactivate, IsDeactivationAvailable);
			}
		}

		public virtual void OnShellStarted()
		{
			if (IsTrialSupported && _blockingCommandFilter != null)
				SetupBlockCommandsFilter(_blockingCommandFilter.Value);
		}

		protected virtual void SetupBlockCommandsFilter(IBlockCommandsFilter commandsFilter)
		{
			// The callback adds the filter and subscribes to license events before enabling it.
			// Commands therefore stay blocked until a license event reports IsLicensed.
			ServiceManager.DoWhenServiceCreated<ICommandService>(s =>
			{
				s.AddCommandsFilter(commandsFilter);
				ServiceManager.Events.GetEvent<LicenseInfoEvent>().Subscribe(le => OnLicenseInfoChanged(le));
				commandsFilter.Enabled = true;
			});
		}

		/// <summary>
		/// Cleared only after TrackLicenseInfo has run, so the license status goes to analytics on
		/// the first event only.
		/// </summary>
		private bool m_firstTime = true;
		private void OnLicenseInfoChanged(LicenseInfoEventArgs e)
		{
			_blockingCommandFilter.Value.Enabled = !e.IsLicensed;			

			if(m_firstTime)
			{
				var lic = ProductInfo as ILicenseInfo;
				if(lic != null)
				{
					TrackLicenseInfo(lic);
					m_firstTime = false;
				}
			}
		}

		private void Activate(ICommand cmd, ref CommandStatus status, object cmdParameter)
		{
			_activationCommands?.Value?.Activate(ProductInfo);
		}

		private void IsActivationAvailable(ICommand cmd, ref CommandStatus status, object cmdParameter)
		{
			var lic = ProductInfo as ILicenseInfo;
			// Activation is shown only while there is no license owner, which includes a product
			// without ILicenseInfo (lic is null). Deactivation below is the opposite test, so
			// exactly one of the two items is visible.
			cmd.Enabled = cmd.Visible = lic?.Owner == null;
			status = CommandStatus.ExecuteSucceeded;
		}

		private void Deactivate(ICommand cmd, ref CommandStatus status, object cmdParameter)
		{
			_activationCommands?.Value?.Deactivate(ProductInfo);
		}

		private void IsDeactivationAvailable(ICommand cmd, ref CommandStatus status, object cmdParameter)
		{
			var lic = ProductInfo as ILicenseInfo;
			cmd.Enabled = cmd.Visible = lic?.Owner != null;
			status = CommandStatus.ExecuteSucceeded;
		}

		/// <summary>
		/// An unlicensed product reports Express with 0 days. A licensed product with evaluation
		/// enabled reports Trial with its days left, for example 12. Any other licensed product
		/// reports Licensed with 0.
		/// </summary>
		public static void TrackLicenseInfo(ILicenseInfo licInfo)
		{
			var status = "Express";
			var daysLeft = 0;
			if (licInfo.Licensed)
			{
				if (licInfo.EvaluationEnabled)
				{
					status = "Trial";
					daysLeft = licInfo.EvaluationDaysLeft;
				}
				else
					status = "Licensed";
			}
			ServiceManager.Analytics.Track("LicenseInfo", new { Status = status, DaysLeft = daysLeft });
		}
	}
}
