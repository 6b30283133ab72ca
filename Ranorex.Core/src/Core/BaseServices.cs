/*
 * Holds the core's process-wide service instances in static properties, each preset to a default
 * implementation, and registers them or newly built services in Services.Locator.
 * RegisterInLocator adds a service only when the locator cannot yet resolve its interface under
 * the unnamed registration, so anything registered earlier wins; it also loads optional report and
 * integration assemblies by type name. TestOverride swaps one static property for a replacement
 * chosen by interface and restores the previous value on Dispose, so a using block limits the
 * override to its scope.
 */
using System;
using Ranorex.Libs;
using Ranorex.Core.Utils.IO;
using Ranorex.Core.Testing.Services;
using Ranorex.Common.Util;
using Ranorex.Core.Utils;
using Ranorex.Common.IO;
using Ranorex.Core.Monitoring;
using Ranorex.Core.Recorder;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Ranorex.Core
{
	internal static class BaseServices
	{
		public static IIdeService Ide { get; set; } = new NoIdeService();

		public static IMaintenanceModeService MaintenanceMode { get; set; } = new NoMaintenanceModeService();

		public static ISystemIO SystemIO { get; set; } = new SystemIO();

		public static IFileSystemService FileSystem { get; set; } = new FileSystemService();

		public static ITimeSource Time { get; private set; } = new TimeSource();

		public static IWebOperationsService Web { get; private set; } = new WebOperationsService();

		public static IThreadingUtil Threading { get; private set; } = new ThreadingUtil();

		public static ILifecycleService Lifecycle { get; private set; } = new LifecycleService();

		public static IUserKeyValueStore UserKeyValueStore { get; } = new RegistryCurrentUserKeyValueStore();

		/// <summary>
		/// Puts the services that the core resolves from <see cref="Services.Locator"/> there, unless a program
		/// registered its own before.
		/// </summary>
		internal static void RegisterInLocator()
		{
			var locator = Services.Locator;
			// Because the first four properties have public setters, whatever Ide, FileSystem or
			// Lifecycle holds at call time is what gets registered, so a replacement must be
			// assigned before this method runs.
			if (!locator.CanGetInstance(typeof(IIdeService), string.Empty))
				locator.RegisterInstance(Ide);
			if (!locator.CanGetInstance(typeof(IFileSystemService), string.Empty))
				locator.RegisterInstance(FileSystem);
			if (!locator.CanGetInstance(typeof(ILifecycleService), string.Empty))
				locator.RegisterInstance(Lifecycle);
			if (!locator.CanGetInstance(typeof(ITestSuiteMonitor), string.Empty))
			{
				// one monitor: the run's nodes report to it, the replay service (progress, pause) reads it
				var monitor = new TestSuiteMonitor();
				// The same monitor goes under both interfaces and into PauseResumeService; all
				// three depend only on ITestSuiteMonitor being absent, so an existing monitor
				// registration also skips the sink and pause service.
				locator.RegisterInstance<ITestSuiteMonitor>(monitor);
				locator.RegisterInstance<ITestSuiteMonitorSink>(monitor);
				locator.RegisterInstance<IPauseResumeService>(new PauseResumeService(monitor));
			}
			if (!locator.CanGetInstance(typeof(Reporting.Activities.Interfaces.IPdfCreator), string.Empty))
			{
				// the PDF report engine is its own assembly beside the core's; registered where it is deployed
				var pdfCreator = Type.GetType("Ranorex.PDFReport.PDF.PDFCreator, Ranorex.PDFReport", false);
				// With throwOnError false, GetType returns null when the assembly or type is not
				// found, leaving IPdfCreator unregistered; passing true to CreateInstance also
				// accepts a non-public parameterless constructor.
				if (pdfCreator != null)
					locator.RegisterInstance((Reporting.Activities.Interfaces.IPdfCreator)Activator.CreateInstance(pdfCreator, true));
			}
			// the services a test run hands to the integrations' modules (no IDE: no solution is open)
			if (!locator.CanGetInstance(typeof(Variables.IVariableService), string.Empty))
			{
				// One VariableService backs both the variable interface and the
				// VarContentProcessor, so content processing sees the same variables.
				var variables = new Variables.VariableService(Reporting.ActivityStack.Instance);
				locator.RegisterInstance<Variables.IVariableService>(variables);
				locator.RegisterInstance<Contracts.Core.IContentProcessor>(new Variables.VarContentProcessor(variables));
			}
			if (!locator.CanGetInstance(typeof(Contracts.Credential.ICredentialsService), string.Empty))
				locator.RegisterInstance<Contracts.Credential.ICredentialsService>(new Utils.Credentials.CredentialService());
			if (!locator.CanGetInstance(typeof(Contracts.Integrations.Studio.IIntegrationStudioService), string.Empty))
				locator.RegisterInstance<Contracts.Integrations.Studio.IIntegrationStudioService>(new Contracts.Integrations.Studio.NoIntegrationStudioService());
			// an integration registers its services where its assembly is deployed beside the core
			var jira = Type.GetType("Ranorex.Integrations.Jira.JiraCompositionRoot, Ranorex.Integrations.Jira", false);
			// The composition root runs only if its type loads and IJiraApi
			// (IReportingServiceBuilderFactory for TestRail) is not yet resolvable.
			if (jira != null && !locator.CanGetInstance(typeof(Contracts.Integrations.Jira.IJiraApi), string.Empty))
				((Libs.LightInject.ICompositionRoot)Activator.CreateInstance(jira, true)).Compose(locator);
			var testRail = Type.GetType("Ranorex.Integrations.TestRail.Service.TestRailCompositionRoot, Ranorex.Integrations.TestRail.Service", false);
			if (testRail != null && !locator.CanGetInstance(typeof(Contracts.Integrations.IReportingServiceBuilderFactory), string.Empty))
				((Libs.LightInject.ICompositionRoot)Activator.CreateInstance(testRail, true)).Compose(locator);
		}

		public sealed class TestOverride : IDisposable
		{
			private readonly object serviceImpl;
			private readonly PropertyInfo p;

			public TestOverride(object testService)
			{
				// The current value is read before the replacement is written, so Dispose can
				// restore it; nested overrides of one property restore the original only when
				// disposed in reverse order.
				p = GetProp(GetMatchingInterface(testService.GetType()));
				serviceImpl = GetValue();

				SetValue(testService);
			}

			public void Dispose()
			{
				SetValue(serviceImpl);
			}

			private static PropertyInfo GetProp(Type t)
			{
				return
					typeof(BaseServices)
					.GetProperties()
					.First(p => p.PropertyType == t);
			}

			/// <summary>
			/// Picks the first BaseServices property type, in GetProperties order, that the given
			/// type implements; First throws InvalidOperationException when it implements none, and
			/// a type implementing two of them overrides only one.
			/// </summary>
			private static Type GetMatchingInterface(Type t)
			{
				return
					typeof(BaseServices)
					.GetProperties()
					.Select(p => p.PropertyType)
					.Intersect(t.GetInterfaces())
					.First();
			}

			private void SetValue(object o)
			{
				p.SetValue(null, o);
			}

			private object GetValue()
			{
				return p.GetValue(null);
			}
		}
	}
}
