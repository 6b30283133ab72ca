using NLog;
using Ranorex.Core;
using Ranorex.Core.Injection;
using Ranorex.Core.Injection.Pipes;
using Ranorex.Core.Utils.Help;
using Ranorex.Core.WinApi;
using Ranorex.Libs;
using Ranorex.QtInjector;
using System;
using System.IO;
using System.Threading;

namespace Ranorex.Plugin
{
	public class QtWindowRule : LineageGlueRule
	{
		internal static readonly string LIMITATION_NAME = "QtWindow";
		internal static readonly string LIMITATION_TECHNOLOGY = "Qt";
		internal static readonly string LIMITATION_MESSAGE = CoreResourcesLimitationWarnings.QTLimitation;
		internal static readonly string LIMITATION_QTLIBSDIRNOTFOUND_MESSAGE = CoreResourcesLimitationWarnings.QTLibsLimitation;

		private static readonly Logger logger = LogManager.GetCurrentClassLogger();
		private static readonly object qtInjectLock = new object();

		public QtWindowRule()
			: base("qt_window", "Creates the default top level Qt window object.", "win32", "qt", LineageGlueRule.Action.Create, null, new string[] { "msaa_window" })
		{
		}

		private static void CreateAndAddLimitation(GlueRuleExecutionState state, Win32FlavorElement candidate, string message)
		{
			var limit = TechnologyLimitation
				.Build(LIMITATION_NAME, LIMITATION_TECHNOLOGY, message)
				.ProcessInfo(candidate.ProcessName, candidate.ProcessId)
				.Help(HelpKeywords.LimitationQtTesting)
				.Create();

			state.SourceElement.Limitations.Add(limit);
		}

		private static string ResolveNet48AssemblyPath(Type type)
		{
			string assemblyPath = type.Assembly.Location;
			string assemblyDir = Path.GetDirectoryName(assemblyPath);
			string assemblyFile = Path.GetFileName(assemblyPath);

			string[] candidates = new string[]
			{
				Path.Combine(Path.GetFullPath(Path.Combine(assemblyDir, "..")), "net48", assemblyFile),
				Path.Combine(assemblyDir, "net48", assemblyFile),
				Path.Combine(assemblyDir, "Runtime", assemblyFile)
			};

			foreach (string candidate in candidates)
			{
				if (File.Exists(candidate))
				{
					return candidate;
				}
			}

			return assemblyPath;
		}

		public override void Execute(GlueRuleExecutionState state)
		{
			Win32FlavorElement element = state.SourceFlavorElement.AsEquivalentWin32FlavorElement();
			if (element != null && QtWindowRuleHelper.IsQtClassName(element.ClassName))
			{
				// If the old QT-Libs path is set, do not load QT plugin
				// because of versioning issues
				if ((bool)Configuration.Current["plugins.qt.legacymode"])
				{
					return;
				}

				string qtdir = Path.Combine(RanorexEnvironment.GetRanorexAssemblyDir(), "qt");

				if (!Directory.Exists(qtdir))
				{
					logger.Warn(string.Format("Failed to get QT libs, directory does not exist: {0}", qtdir));
					CreateAndAddLimitation(state, element, string.Format(LIMITATION_QTLIBSDIRNOTFOUND_MESSAGE, qtdir));
					return;
				}

				bool addedWidgetOrQuick = false;
				var hwnd = element.Handle;
				for (int i = 0; i < 2; i++)
				{
					try
					{
						// If we reinject, the cached IQtBaseAutomation will throw RemotingException.
						// However, we know that this will only happen if we will reinject, so we can
						// do the required level of exception handling here.

						IQtBaseAutomation iqtbase = QtFlavor.GetBaseInterface(hwnd);
						string appinfo = iqtbase.GetAppInfo();

						IQtWidgetAutomation iqtwidget = iqtbase.GetWidgetAutomation();
						var iqtquick = iqtbase.GetQuickAutomation();

						_ = state.Bucket?.Count;

						// add Widget elements if any
						if (iqtwidget != null)
						{
							addedWidgetOrQuick = true;
							var objInfo = iqtwidget.GetWidgetFromHandle(hwnd);
							if (objInfo != null)
							{
								var wndelem = new QtWidgetWindowFlavorElement(element, iqtbase, iqtwidget, appinfo, objInfo);
								state.AddElement(wndelem);
								break;
							}
						}

						// add Quick elements if any
						if (iqtquick != null)
						{
							addedWidgetOrQuick = true;

							var objInfo = iqtquick.GetQuickFromHandle(hwnd);
							if (objInfo != null)
							{
								var wndelem = new QtQuickWindowFlavorElement(element, iqtbase, iqtquick, appinfo, objInfo);
								state.AddElement(wndelem);
							}
						}

						break; // from retry loop
					}
					catch (ThreadInterruptedException)
					{
						QtFlavor.InvalidateBaseInterface(hwnd);
						throw;
					}
					catch (Exception ex)
					{
						QtFlavor.InvalidateBaseInterface(hwnd);

						// give up, if we have already reinjected (this may occur due to race conditions if the app is shutting down)
						if (i == 1)
						{
							logger.Warn(() => $"Failed to fetch QtBase interface from hwnd: {hwnd}. {ExceptionHelper.PrettyExceptionToString(ex)}");
							break;
						}
					}

					lock (qtInjectLock)
					{
						ICommonControls commonControls = CommonControlsFactory.Create(hwnd, out TechnologyLimitation limitation);
						if (limitation != null || commonControls == null)
						{
							logger.Warn("Could not create CommonControls for AUT: {0}", limitation);
							state.SourceElement.Limitations.Add(limitation);
							continue;
						}

						var injectionFlags = Injector.InjectionFlags.Managed | Injector.InjectionFlags.NetFramework;
						if (FeatureFlags.IsVCRedistLoadingInAutRequired)
						{
							injectionFlags |= Injector.InjectionFlags.LoadVCRedist;
						}

						var injectResult = commonControls.InjectManagedEndpoint(hwnd, Ranorex.Core.WinApi.Win32.GetCurrentProcessId(), injectionFlags);
						if (injectResult.HasError)
						{
							logger.Warn("Could not create IDotNetThingy in AUT: {0}", injectResult.ErrorMessage);
							continue;
						}

						Guid? appDomainId = injectResult.Value.GetRanorexInstrumentationAppDomainId();
						if (!appDomainId.HasValue)
						{
							logger.Warn("Failed to find RanorexInstrumentation app-domain.");
							CreateAndAddLimitation(state, element, LIMITATION_MESSAGE);
							continue;
						}

						PipeInterfaceProxy<IQtInjection>.Create((IPipeBackedProxy)injectResult.Value.CreateInstanceFromAndUnwrap(
							appDomainId.Value, ResolveNet48AssemblyPath(typeof(QtInjection)), typeof(QtInjection).FullName)).Register(qtdir);
					}
				}

				// No element found at cursor position - CommonControls may not be injected or we do not
				// find any Ranorex::Qt-elements (e.g. due to classic QWidget-support) There may be overlap
				// with MSAA-elements in custom container widgets, so disallowing overlap does not work here.
				if (!addedWidgetOrQuick)
				{
					CreateAndAddLimitation(state, element, LIMITATION_MESSAGE);
				}
			}
		}
	}
}
