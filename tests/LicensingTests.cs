/*
 * Checks how the program behaves without a licence. The product info reports not licensed, a
 * notice form opens, and commands stay disabled until a licence event says otherwise. Activation
 * runs in a separate application domain whose config points the activation URL at a local server
 * that refuses, and each key must be rejected before any request reaches it. The last test shows
 * that a failure inside licence lookup leaves the licence unlicensed with an empty hardware id.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using ActivationServer;
using Devart.DbForge.Core.Trial;
using Devart.DbForge.Shell.Core;
using Devart.DbForge.Trial;
using Devart.Shell;
using Devart.Shell.Core.Interfaces.Services.Command;
using Xunit;

namespace Tests
{
	public class LicensingTests
	{
		/// <summary>
		/// Enabled is read only after the command service's update pass, because filters and
		/// handlers set it during that pass.
		/// </summary>
		private static bool IsEnabled(string command)
		{
			var c = ServiceManager.Commands.GetCommand(command, "Standard");
			ServiceManager.Commands.UpdateCommand(c);
			return c.Enabled;
		}

		[Fact]
		public void StartWithoutLicenceIsNotLicensedAndGreysEveryCommand()
		{
			using (var shell = new StartedShell())
			{
				var licence = (ILicenseInfo)shell.Host.ProductInfo;
				// The tuple compares all five values at once; "Exp" is the edition reported when
				// there is no licence.
				Assert.Equal((false, null, false, 0, "Exp"), (licence.Licensed, licence.Owner, licence.EvaluationEnabled, licence.EvaluationDaysLeft, licence.Edition));
				Assert.Single(shell.Form.OwnedForms.OfType<LicenseNoticeForm>());
				Assert.False(IsEnabled("About"));
				Assert.False(IsEnabled("ActivateProduct"));
				// The filter follows each licence event.
				var events = ServiceManager.Events.GetEvent<LicenseInfoEvent>();
				// Publishing true enables About and publishing false disables it again, so the
				// filter follows each event's value and not only the state at start.
				events.Publish(new LicenseInfoEventArgs(true));
				Assert.True(IsEnabled("About"));
				events.Publish(new LicenseInfoEventArgs(false));
				Assert.False(IsEnabled("About"));
				// Two events were published, yet exactly one LicenseInfo entry is tracked.
				Assert.Equal(new[] { "LicenseInfo { Status = Express, DaysLeft = 0 }" },
					((AnalyticsService)ServiceManager.Analytics).Tracked.Where(t => t.StartsWith("LicenseInfo")));
			}
		}

		/// <summary>
		/// Activates in a domain whose config names the stand-in's address (Mono's settings cannot
		/// be changed at run time). The settings' hidden lookup (LicenseData2()) stops a key before
		/// any request is sent.
		/// </summary>
		[Theory]
		[InlineData(" ", "Enter the activation key.")]
		[InlineData("ABCD-EFGH-IJKL-MNOP", "Activation failed: hidden text not available.")]
		public void ActivationAgainstTheStandInIsRefusedAndChangesNothing(string key, string answer)
		{
			// Port 0 makes the OS pick a free loopback port; the listener is stopped at once, so
			// only its number is kept for the URL the server below then uses.
			var port = new TcpListener(IPAddress.Loopback, 0);
			port.Start();
			var url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/Activation.asmx";
			port.Stop();
			var config = Path.GetTempFileName();
			File.WriteAllText(config, "<configuration><appSettings><add key='LicenseActivationUrl' value='" + url + "'/></appSettings></configuration>");
			// The new domain uses the test's base directory, so the same assemblies load, but it
			// reads the temporary config, so the URL applies only inside it.
			var domain = AppDomain.CreateDomain("activation", null,
				new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
			using (var server = new RefusingActivationServer(url))
			{
				domain.SetData("key", key);
				// Key and results cross the domain boundary as a string and a bool, through
				// SetData and GetData.
				domain.DoCallBack(Activate);
				Assert.StartsWith(answer, (string)domain.GetData("answer"));
				// Zero requests shows that both the blank key and the well-formed key are stopped
				// before anything is sent.
				Assert.Equal(0, server.Requests);
				Assert.Equal(false, domain.GetData("licensed"));
			}
			AppDomain.Unload(domain);
			File.Delete(config);
		}

		private static void Activate()
		{
			var domain = AppDomain.CurrentDomain;
			var product = new DataGeneratorProductInfo();
			domain.SetData("answer", new ActivateCommand().Activate(product, (string)domain.GetData("key")));
			domain.SetData("licensed", product.Licensed);
		}

		[Fact]
		public void HiddenLookupFailingInsideGetLicenseEndsNotLicensed()
		{
			// The type is found by name through reflection on the licensing assembly, and
			// LicenseManager.Validate on it must throw.
			var licensedType = typeof(ProgramLicenseInfo).Assembly.GetType("Licensing.LicensedProgram");
			Assert.Throws<LicenseException>(() => LicenseManager.Validate(licensedType));
			var licence = new ProgramLicenseInfo(new DataGeneratorProductInfo());
			licence.ValidateLicense(false);
			Assert.False(licence.Licensed);
			// Validation without a licence also leaves the hardware id empty.
			Assert.Equal("", licence.HardwareId);
		}
	}
}
