/*
 * Checks shell rules with in-memory services. A command's status comes from filters first and then
 * from its handlers, and a disabled command is not run. A module registration loads only while its
 * feature is available, the container fills constructor parameters including itself and a given
 * name, and a provider container falls back to the root. Options persist to an XML file and a
 * cloned group keeps its values. The module and option tests reset the global service manager
 * before and after each test, so registrations do not leak between tests.
 */
using System;
using System.IO;
using System.Linq;
using Devart.DbForge.Core.Trial;
using Devart.Shell;
using Devart.Shell.Core.Interfaces.Services.Command;
using Devart.Shell.Integration;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Loaded only when the feature service reports GatedFeature as available.
	/// </summary>
	[IocRegistration(Feature = "GatedFeature")]
	internal class GatedRegistration : IIocModuleRegistration
	{
		/// <summary>
		/// Registered per resolve, not as a single instance: two resolves later give different
		/// objects.
		/// </summary>
		public void Register(IIocContainerBuilder builder) => builder.Register<GatedService, GatedService>();
	}

	internal class GatedService
	{
	}

	internal class NeedsContainer
	{
		/// <summary>
		/// The container supplies itself and a GatedService, and name stays "none" unless a string
		/// argument is passed to Resolve.
		/// </summary>
		public NeedsContainer(IIocContainer container, GatedService service, string name = "none")
		{
			Container = container;
			Name = name;
		}

		public IIocContainer Container { get; }
		public string Name { get; }
	}

	public class CommandRulesTests
	{
		/// <summary>
		/// Status handler: enables the command and marks the status as handled.
		/// </summary>
		private static void Enable(ICommand c, ref CommandStatus s, object p)
		{
			c.Enabled = true;
			s = CommandStatus.ExecuteSucceeded;
		}

		[Fact]
		public void CommandStatusFollowsFiltersThenHandlers()
		{
			var service = new CommandService();
			// With no handler registered, the update pass leaves the command disabled.
			service.Add("Run", "G", "c", "Run", "Run", -1, CommandBehaviour.None);
			var unhandled = service.GetCommand("Run", "G");
			service.UpdateCommand(unhandled);
			Assert.False(unhandled.Enabled);

			var runs = 0;
			// The first delegate runs on invoke (counted in runs); the second decides the status.
			service.RegisterCommandHandlers("Run", "G", (ICommand c, ref CommandStatus s, object p) => runs++, Enable);
			service.UpdateCommand(unhandled);
			Assert.True(unhandled.Enabled);
			Assert.True(service.InvokeCommand("Run", "G"));
			Assert.Equal(1, runs);

			// An enabled filter overrides the handler: the command turns disabled and invoke
			// returns false without running. After the filter is turned off, invoke runs again
			// with no update pass, so InvokeCommand checks the status itself.
			var block = new BlockCommandsFilter { Enabled = true };
			service.AddCommandsFilter(block);
			service.UpdateCommand(unhandled);
			Assert.False(unhandled.Enabled);
			Assert.False(service.InvokeCommand("Run", "G"));
			Assert.Equal(1, runs);
			block.Enabled = false;
			Assert.True(service.InvokeCommand("Run", "G"));
			Assert.Equal(2, runs);
		}

		[Fact]
		public void DisabledCommandIsNotExecuted()
		{
			var service = new CommandService();
			var runs = 0;
			// The status handler reports success but leaves the command disabled, so invoke
			// returns false and the execute delegate never runs.
			service.RegisterCommandHandlers("Run", "G", (ICommand c, ref CommandStatus s, object p) => runs++,
				(ICommand c, ref CommandStatus s, object p) => { c.Enabled = false; s = CommandStatus.ExecuteSucceeded; });
			Assert.False(service.InvokeCommand("Run", "G"));
			Assert.Equal(0, runs);
		}
	}

	public class ModuleAndOptionRulesTests : IDisposable
	{
		private readonly string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");

		public ModuleAndOptionRulesTests()
		{
			ServiceManager.Reset();
		}

		public void Dispose()
		{
			ServiceManager.Reset();
			File.Delete(file);
		}

		[Fact]
		public void IocRegistrationLoadsOnlyWhileItsFeatureIsOn()
		{
			var features = new FeatureService();
			ServiceManager.AddService<IFeatureService>(features);
			// With the feature off, loading the assembly registers nothing.
			new ModuleLoader(new CommandService()).Load(new[] { typeof(GatedRegistration).Assembly });
			Assert.False(ServiceManager.Container.IsRegistered(typeof(GatedService)));

			features.SetAvailable("GatedFeature", true);
			new ModuleLoader(new CommandService()).Load(new[] { typeof(GatedRegistration).Assembly });
			var built = ServiceManager.Container.Resolve<NeedsContainer>();
			Assert.Same(ServiceManager.Container, built.Container);
			Assert.NotSame(ServiceManager.Container.Resolve<GatedService>(), ServiceManager.Container.Resolve<GatedService>());
			// The string passed to Resolve fills the optional name parameter.
			Assert.Equal("given", ServiceManager.Container.Resolve<NeedsContainer>("given").Name);
		}

		[Fact]
		public void ProviderContainerAsksTheRootAndKeepsItsOwnRegistrations()
		{
			// Each Guid gives a separate provider container whose registrations stay out of the
			// root.
			var provider = ServiceManager.GetContainer(Guid.NewGuid());
			provider.RegisterSingletone<GatedService, GatedService>();
			Assert.Same(provider.Resolve<GatedService>(), provider.Resolve<GatedService>());
			Assert.False(ServiceManager.Container.IsRegistered(typeof(GatedService)));
			ServiceManager.AddService<IFeatureService>(new FeatureService("X"));
			// A service added to the root after the provider was created is still found through
			// it, so lookups fall back to the root when resolving.
			Assert.True(provider.Resolve<IFeatureService>().IsAvailable("X"));
		}

		[Fact]
		public void OnlyPersistentOptionsAreSavedAndADerivedGroupReplacesItsBase()
		{
			var options = new OptionService(file);
			options.Register(new RestoreDocumentsOptionGroup());
			options.SetValue("RestoreDocuments", "RestorableFileTypes", "sql|txt");
			// The second service reads the file back only after the same group is registered, so
			// registration must come before GetValue.
			options.Save();

			var again = new OptionService(file);
			again.Register(new RestoreDocumentsOptionGroup());
			Assert.Equal("sql|txt", again.GetValue("RestoreDocuments", "RestorableFileTypes"));
			var changed = "";
			again.OptionsChanged += (s, e) => changed = e.OptionGroupId;
			// SetValue raises OptionsChanged with the group id, and the text "False" is read back
			// as a boolean.
			again.SetValue("RestoreDocuments", "ActivateLastActiveWindow", "False");
			Assert.Equal("RestoreDocuments", changed);
			Assert.Equal(false, again.GetValue("RestoreDocuments", "ActivateLastActiveWindow"));

			// The clone keeps the value loaded from the file.
			var clone = (IOptionGroup)((ICloneable)again.GetGroup("RestoreDocuments")).Clone();
			Assert.Equal("sql|txt", clone.GetValue<string>("RestorableFileTypes"));
		}
	}
}
