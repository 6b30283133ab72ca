/*
 * Builds a lazily created engine singleton that first enforces licensing and then keeps the
 * registries of flavors, capabilities, adapter types and lineage glue rules used to build the
 * element tree. The first access to Instance runs the license check in a fixed order: a held
 * floating license, then the node-locked license on this machine, then a configured license
 * manager, a subscription license manager, and finally the trial path. Static state shared by
 * these paths (sepChar, sepCharNotChanged, _features and the last-activity timestamp) decides when
 * the license is re-asserted or released. A one-shot timer and a LicenseReleaser event let an idle
 * process release its floating license. Child elements are computed by running Create glue rules
 * of the source flavor into a bucket, then letting Replace rules rewrite, remove or split each
 * newly inserted element.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using Infralution.Licensing;
using Keygen.Licensing;
using NLog;
using Ranorex.Common.Process;
using Ranorex.Common.Time;
using Ranorex.Common.Types;
using Ranorex.Controls;
using Ranorex.Core.License;
using Ranorex.Core.Remote.Service;
using Ranorex.Core.Utils;
using Ranorex.Core.Utils.IO;
using Ranorex.Core.WinApi;
using Ranorex.Libs;
using Ranorex.Libs.Collections;
using Ranorex.Libs.PerformanceLogger;
using Ranorex.Libs.Threading;
using Ranorex.Libs.Util;
using PerformanceData = Ranorex.Libs.PerformanceLogger.PerformanceData;
using PerformanceDataUpdate = Ranorex.Libs.PerformanceLogger.PerformanceDataUpdate;

#pragma warning disable 618

namespace Ranorex.Core
{
    using DateTime = System.DateTime;
	/// <summary>The core engine that manages flavors, capabilities, adapters and lineage glue rules.</summary>
	public sealed class ElementEngine : MarshalByRefObject
	{
		private static readonly Logger logger = LogManager.GetCurrentClassLogger();
		/// <summary>
		/// The singleton, created on the first read of Instance while engineLock is held, and never
		/// replaced afterwards.
		/// </summary>
		private static ElementEngine engine = null;
		/// <summary>
		/// Guards singleton creation, every write through the SepChar setter and the whole body of
		/// CheckLicense, so license state is never checked and changed at the same time.
		/// </summary>
		private static readonly object engineLock = new object();

		/// <summary>
		/// Feature set from the most recent license check. GetNodeLockedLicenseStatus,
		/// IsValidFloatingLicense (via CheckFloatingLicense) and the trial Continue choice all
		/// overwrite it, so it reflects whichever path ran last.
		/// </summary>
		private static ProductFeatures<ElementEngine> _features = ProductFeatures<ElementEngine>.Create(ProductFeaturesFlags.Default);

		/// <summary>
		/// Flavors keyed by Name. Because the dictionary is a SortedList, GlueRules and
		/// SortGlueRules visit flavors in key order.
		/// </summary>
		private readonly IDictionary<string, Flavor> flavors;
		private readonly IDictionary<string, Capability> capabilities;
		/// <summary>
		/// Alternative lookup for capabilities, keyed by Name, DisplayName and, unless already
		/// taken, by ShortName and ShortDisplayName.
		/// </summary>
		private readonly IDictionary<string, Capability> capabilityLookup;
		/// <summary>
		/// Adapter types keyed by the lower-cased capability name, because Register(string, Type)
		/// lower-cases the key before storing it.
		/// </summary>
		private readonly IDictionary<string, Type> adapters;

		/// <summary>
		/// Display names allowed to reuse an already registered short name. For these,
		/// Register(Capability) skips the short-name entries instead of throwing, so the earlier
		/// capability keeps the short name in the lookup.
		/// </summary>
		private static readonly string[] LegacyCapabilityDisplayNamesWithAllowedDuplicateShortName =
		{
			"ButtonTag",
			"FormTag",
			"LinkTag",
			"TableTag",
			"PictureTag",
			"JavaApplet",
		};

		/// <summary>
		/// Write-only. The value is accepted only when CompareProduct ranks it above the current
		/// sepChar, so the requirement can rise but never fall. Clearing sepCharNotChanged makes
		/// the next read of Instance run AssertLicense again against the higher requirement.
		/// </summary>
		private static char SepChar
		{
			set
			{
				lock (engineLock)
				{
					// if an assert with a higher level is last called, it has precedence
					if (LicenseHelper.CompareProduct(value, sepChar) > 0)
					{
						sepChar = value;
						// sepChar changed, license initialized with weaker product -> need initialization
						sepCharNotChanged = null;
					}
				}
			}
		}

		/// <summary>
		/// Stamped by Instance and by ApplyGlueRules. ElementEngineRecentlyActive compares it with
		/// TimeBeforeBeingMarkedAsInActiveInMs to decide whether a floating license may be
		/// released.
		/// </summary>
		private static DateTime lastTimeExecutingElementEngine = DateTime.UtcNow;
		/// <summary>
		/// One-shot timer (AutoReset is false). The elapsed handler restarts it in its finally
		/// block, so checks never overlap and continue even after a failure.
		/// </summary>
		private static System.Timers.Timer engineActiveTimer = null;
		/// <summary>
		/// Result of GetNodeLockedLicenseStatus. Only Success and SuccessEvaluationLimited count as
		/// a usable license in GetCurrentlyUsedLicense. CheckMachineLicense sends FailedNoLicense
		/// and SuccessEvaluationLimited to the trial path and every other value to the failure
		/// messages.
		/// </summary>
		private enum NodeLockedLicenseStatus
		{
			Success = 0,
			SuccessEvaluationLimited = 1,
			FailedNoLicense = 2,
			FailedFloatingLicense = 3,
			FailedProfessionalNeeded = 4,
			FailedPremiumNeeded = 5,
			FailedEpoch = 6,
			FailedTrialExpired = 7,
			FailedAlreadyInUse = 8,
			FailedVirtualMachine = 9,
			FailedUnknownProduct = 10,
		}

		/// <summary>
		/// Technology name under which AddTechnologyLimitations files both the DPI and the
		/// operating-system limitation on the root element.
		/// </summary>
		private static readonly string LimitationTechnology = "General";

		private static readonly string WindowsVersionXP = "Windows XP";

		private static readonly string DpiLimitationName = "DifferentDpi";
		private static readonly string DpiLimitationMessage = CoreResourcesLimitationWarnings.DPILimitation;

		private static readonly string WindowsXPLimitationName = "SupportEndForWindowsXP";

		/// <summary>
		/// Starts true because no rules exist yet. Register(LineageGlueRule) clears it and
		/// SortGlueRules sets it again after sorting.
		/// </summary>
		private bool rulesSorted = true;
		private readonly object rulesSortedLockObject = new object();
		private readonly Flavor rootFlavor = new RootFlavor();
		/// <summary>
		/// Key under which GetRootElement caches the root element in the current cache session.
		/// </summary>
		private readonly CacheId cacheId = CacheId.Create();

		/// <summary>
		/// User store key set to true once the user chose to start a trial, so
		/// ShouldShowActivationDialog stops offering the activation dialog.
		/// </summary>
		private static readonly string TrialKey = "Trial/IsTrialActivated";

		/// <summary>
		/// Timer period of 10 seconds between idle checks.
		/// </summary>
		private const double CheckIntervalInMs = 10000d;
		/// <summary>
		/// Five minutes without engine activity before a held floating license may be released.
		/// </summary>
		private const double TimeBeforeBeingMarkedAsInActiveInMs = 300000d;

		/// <summary>
		/// Created once in the static constructor. Its MachineStateChanged event runs the same idle
		/// check as the timer, and ReleaseLicenseImmediatly drops held licenses without any idle
		/// check.
		/// </summary>
		private static readonly LicenseReleaser releaser;

		/// <summary>
		/// Extra wait in milliseconds added to timeouts, read and written through TimeoutEpsilon,
		/// which rejects negative values.
		/// </summary>
		internal int timeoutEpsilon = 50;   // in milliseconds

		/// <summary>
		/// The order of steps matters. The exit handlers and resources come first, then
		/// AssertLicense ends the process if no license is obtained, so no timer or registry exists
		/// for an unlicensed process. Only then are the registries built and the core capabilities
		/// registered.
		/// </summary>
		private ElementEngine()
		{
			logger.Info(()=>"Element engine starting up...");

			EnsureProcessExitEventSubscribed();
			CachedResourceManager.EnsureActive(typeof(CodeGeneration));
			CachedResourceManager.EnsureActive(typeof(CoreResources));

			// On failure AssertLicense ends the report and calls Environment.Exit, so nothing
			// after this line runs without a license.
			AssertLicense();

			engineActiveTimer = new System.Timers.Timer(CheckIntervalInMs);
			engineActiveTimer.Elapsed += EngineActiveTimerElapsedEventHandler;
			engineActiveTimer.AutoReset = false;
			engineActiveTimer.Enabled = true;

			flavors = new SortedList<string, Flavor>();
			capabilities = new SortedList<string, Capability>();
			capabilityLookup = new SortedList<string, Capability>();
			adapters = new SortedList<string, Type>();

			// The public properties wrap the same dictionaries rather than copies, so later
			// registrations show through while callers cannot add entries directly.
			Flavors = new ReadOnlyDictionaryWrapper<string, Flavor>(flavors);
			Capabilities = new ReadOnlyDictionaryWrapper<string, Capability>(capabilities);
			CapabilityLookup = new ReadOnlyDictionaryWrapper<string, Capability>(capabilityLookup);
			AdapterTypes = new ReadOnlyDictionaryWrapper<string, Type>(adapters);

			// Registers each core capability, then looks for an adapter type in the assembly of
			// Role by a fixed namespace prefix plus DisplayName. The lookup ignores case and
			// returns null instead of throwing, so a missing adapter is only logged.
			foreach (var c in Role.AllCoreCapabilities)
			{
				Register(c);
				var type = typeof(Role).Assembly.GetType("Ranorex." + c.DisplayName, false, true);
				if (type != null)
				{
					// Register(string, Type) lower-cases the name and validates the type with
					// Adapter.AssertAdapterType before storing it.
					Register(c.Name, type);
				}
				else
				{
					var localCapability = c;
					logger.Info(()=>"No adapter type is registered for core capability '" + localCapability + "'.");
				}
			}

			// Only reports a warning when the constructing thread is not STA; construction
			// continues.
			CheckStaThread();

			logger.Info(()=>"Element engine started.");
		}

		/// <summary>
		/// Root used by GetRootElement when the root glue rules produce no element. It belongs to a
		/// flavor named "None" that is never registered in the flavors dictionary.
		/// </summary>
		private class FallbackRoot : FlavorElement
		{
			private class NoneFlavor : Flavor
			{
				public NoneFlavor() : base("None", "A fallback flavor if no flavors/plugins are loaded.")
				{
				}
			}

			/// <summary>
			/// Built once by the static initializer and shared by every GetRootElement call that
			/// falls back to it.
			/// </summary>
			public static Element Instance { get; } = CreateInstance();

			private static Element CreateInstance()
			{
				// An element with no parent, the Host role as both role and preferred capability,
				// no capabilities and no initial values.
				return new Element(null, new FallbackRoot(), Role.Host, new Capability[0], Role.Host, null);
			}

			private FallbackRoot() : base(new NoneFlavor())
			{
			}

			/// <summary>
			/// Reports itself as valid, while Visible, Enabled and HasFocus are all false, so it
			/// stays usable as a root without being treated as interactable.
			/// </summary>
			public override bool Valid
			{
				get
				{
					return true;
				}
			}

			public override Rectangle ElementRectangle
			{
				get
				{
					return Rectangle.Empty;
				}
			}

			public override bool IsClientRectangle
			{
				get
				{
					return false;
				}
			}

			public override bool Visible
			{
				get
				{
					return false;
				}
			}

			public override bool HasFocus
			{
				get
				{
					return false;
				}
			}

			public override bool Enabled
			{
				get
				{
					return false;
				}
			}

			/// <summary>
			/// Has no children at any point: returns null and FindRefineMode.None.
			/// </summary>
			public override System.Collections.Generic.LinkedList<FlavorElement> GetChildLineageFromPoint(
				Point screenLocation, out FindRefineMode refineMode)
			{
				refineMode = FindRefineMode.None;
				return null;
			}

			public override void GetElementCapabilities(
				Element parent, out Role role, out string[] capabilities, out string preferredCap)
			{
				role = Role.Host;
				capabilities = new string[0];
				preferredCap = null;
			}

			public override void Focus()
			{
			}

			/// <summary>
			/// Attribute reads return null. Writes and actions, below, throw NotSupportedException.
			/// </summary>
			public override object GetAttributeValue(Element element, string name)
			{
				return null;
			}

			public override object InvokeAction(Element element, string name, object[] args)
			{
				throw new NotSupportedException("The operation is not supported.");
			}

			public override void SetAttributeValue(Element element, string name, object value)
			{
				throw new NotSupportedException("The operation is not supported.");
			}

			public override bool EnsureVisible()
			{
				return false;
			}

			/// <summary>
			/// The runtime token is the instance itself.
			/// </summary>
			protected override object[] GetRuntimeTokenValues()
			{
				return new object[] { this };
			}
		}

		/// <summary>
		/// Empty on purpose. Calling any static member forces the static constructor to run, which
		/// sets up TLS, DPI awareness, logging and the licensing system.
		/// </summary>
		internal static void Initialize()
		{
		}

		/// <summary>
		/// Returns the features recorded by the last license check, or the default set if none has
		/// run.
		/// </summary>
		public static ProductFeatures<ElementEngine> GetProductFeatures()
		{
			return _features;
		}

		/// <summary>
		/// Wires both releaser events. MachineStateChanged goes through the idle rules in
		/// ReleaseLicenseIfRequired, while ReleaseLicenseImmediatly drops any held floating or
		/// subscription license at once.
		/// </summary>
		private static LicenseReleaser CreateLicenseReleaser()
		{
			var licenseReleaser = new LicenseReleaser();
			licenseReleaser.MachineStateChanged += releaser_MachineStateChanged;
			licenseReleaser.ReleaseLicenseImmediatly += _ =>
			{
				if (IsHoldingFloatingLicense())
				{
					ReleaseFloatingLicense();
				}

				if (IsHoldingSubscriptionLicense())
				{
					ReleaseSubscriptionLicense();
				}
			};
			return licenseReleaser;
		}

		/// <summary>
		/// One-shot job. CheckFloatingLicense sets it to null after the first successful
		/// acquisition, so the server's inactivity timeout is fetched at most once per process.
		/// </summary>
		private static Func<int> asyncTimeoutCaller = LicenseHelper.GetInactivityTimeoutFromServer;
		/// <summary>
		/// Required product character. It starts at 'R' and only the SepChar setter raises it.
		/// Several checks compare against 'R', 'D' and 'X' as they stand.
		/// </summary>
		private static char sepChar = 'R';
		/// <summary>
		/// Non-null once AssertLicense succeeded for the current requirement. Instance re-runs
		/// AssertLicense while it is null. It is cleared by a raised sepChar and by
		/// ReleaseFloatingLicense and ReleaseSubscriptionLicense once the license is gone.
		/// </summary>
		private static SepCharNotChanged sepCharNotChanged = null;

		static ElementEngine()
		{
			// Use one static ELEMENT_ENGINE with one thread
			BaseServices.Threading.DebugRegisterMainThread();


			// The licensing system is initialized before the releaser is created, because the
			// releaser's handlers call into LicenseHelper.
			EnableTls11And12();
			Win32.SetProcessDPIAware();
			Logging.ConfigureDebugLogging();
			Infralution.Licensing.LicensingSystem.Init(new LicensingConfiguration(), null);

			releaser = CreateLicenseReleaser();
		}

		/// <summary>Redetermines if the Ranorex Element Engine is still in use and releases it's Floating License if not.</summary>
		/// <remarks>This does not (immediately) check the current state of the used LicenseReleaser. A periodic check on the engine's usage wiil lead to the removel of the Floating License.</remarks>
		private static void EngineActiveTimerElapsedEventHandler(object sender, ElapsedEventArgs e)
		{
			// Failures are logged at Info level only. The finally block restarts the one-shot
			// timer, so the idle check keeps repeating every 10 seconds.
			try
			{
				ReleaseLicenseIfRequired();
			}
			catch (Exception ex)
			{
				logger.Info(ex, "License released failed");
			}
			finally
			{
				engineActiveTimer.Start();
			}
		}

		private static void releaser_MachineStateChanged(object sender)
		{
			try
			{
				// Same idle rules as the timer. An exception is logged and never reaches the
				// releaser.
				ReleaseLicenseIfRequired();
			}
			catch (Exception ex)
			{
				logger.Info(ex, "License released failed");
			}
		}

		/// <summary>
		/// Releases only when all conditions hold: a floating license is held, the engine was idle
		/// for at least five minutes, the releaser does not ask to keep it, and sepChar is no
		/// longer 'R'. Example: last activity six minutes ago, no hold request and sepChar 'D'
		/// releases it. With sepChar still 'R' this path never releases.
		/// </summary>
		private static void ReleaseLicenseIfRequired()
		{
			if (!IsHoldingFloatingLicense()) { return; }

			if (ElementEngineRecentlyActive() || releaser.ShouldHoldLicense()) { return; }

			if (sepChar == 'R') { return; }

			ReleaseFloatingLicense();
		}

		/// <summary>
		/// Clears sepCharNotChanged only after confirming the license is really gone, so the next
		/// Instance access asserts a license again. If the release did not take effect, state is
		/// left unchanged.
		/// </summary>
		private static void ReleaseFloatingLicense()
		{
			LicenseHelper.ReleaseLicense();

			if (LicenseHelper.GetFloatingLicense() != null) { return; }//Still not released release

			sepCharNotChanged = null;
		}

		/// <summary>Returns the expiry date (date only) in UTC of the current subscription license.</summary>
		/// <returns>a UTC date</returns>
		public static DateTime GetSubscriptionLicenseExpiryDate()
		{
			// Null when no subscription license exists. In that case, or with an empty or
			// whitespace expiry, the method returns the current UTC time instead of throwing.
			var expiryDateRaw = LicenseHelper.GetSubscriptionLicense()?.Attributes.Expiry;

			if (!string.IsNullOrWhiteSpace(expiryDateRaw))
			{
				// Parsed with the current culture (null provider) and converted to UTC. The doc
				// comment speaks of a date, but any time part in the string is kept.
				return DateTime.Parse(expiryDateRaw, null, System.Globalization.DateTimeStyles.AdjustToUniversal);
			}
			return DateTime.UtcNow;
		}

		/// <summary>Returns the current server date of the current subscription license.</summary>
		/// <returns>a UTC date</returns>
		public static DateTime GetSubscriptionLicenseServerCurrentDate()
		{
			return LicenseHelper.GetSubscriptionLicenseServerDateTime();
		}

		/// <summary>Returns the name of the person able to set a https://keygen.sh/docs/api/#licenses-object.</summary>
		/// <returns>Name, email address or null</returns>
		public static string GetSubscriptionLicenseLicensedTo()
		{
			// Returns null when there is no subscription license, and an empty string when the
			// license has no name.
			if (LicenseHelper.GetSubscriptionLicense() != null)
			{
				return LicenseHelper.GetSubscriptionLicense().Attributes.Name ?? string.Empty;
			}

			return null;
		}

		/// <summary>Returns whether a subscription license manager is used that was defined via the Elementengine configuration options.</summary>
		/// <returns>True if a https://keygen.sh/ subscription license manager is used, false when using any other license manager (maintenance license, floating license or node locked license)</returns>
		public static bool IsCustomSubscriptionLicenseManagerUsed()
		{
			return LicenseHelper.IsCustomSubscriptionLicenseManagerUsed();
		}

		private static void ReleaseSubscriptionLicense()
		{
			LicenseHelper.ReleaseSubscriptionLicense();

			if (LicenseHelper.GetSubscriptionLicense() != null) { return; }//Still not released release

			sepCharNotChanged = null;
		}

		/// <summary>
		/// Example: activity 299 seconds ago gives 299000 &lt; 300000, so true; at exactly 300
		/// seconds it is false and a release becomes possible.
		/// </summary>
		private static bool ElementEngineRecentlyActive()
		{
			return (DateTime.UtcNow - lastTimeExecutingElementEngine).TotalMilliseconds < TimeBeforeBeingMarkedAsInActiveInMs;
		}

		private static bool IsHoldingFloatingLicense()
		{
			return LicenseHelper.GetFloatingLicense() != null;
		}

		private static bool IsHoldingSubscriptionLicense()
		{
			return LicenseHelper.GetSubscriptionLicense() != null;
		}

		private static void CheckStaThread()
		{
			if (Thread.CurrentThread.GetApartmentState() != ApartmentState.STA)
			{
				Ranorex.Report.Warn("Automation", "The apartment state of the current thread is not set to STA. " +
					"Please make sure that all threads accessing Ranorex methods have their apartment state set to STA.");
			}
		}

		/// <summary>
		/// Registers the same handler for both ProcessExit and DomainUnload. It removes all hooks
		/// whichever event fires first.
		/// </summary>
		private static void EnsureProcessExitEventSubscribed()
		{
			var domain = AppDomain.CurrentDomain;
			// Unsubscribe first in case we are already subscribed, the same handler cannot be subscribed twice
			domain.ProcessExit -= CurrentDomain_UnloadOrProcessExit;
			domain.DomainUnload -= CurrentDomain_UnloadOrProcessExit;
			// Now (re)subscribe the process exit event
			domain.ProcessExit += CurrentDomain_UnloadOrProcessExit;
			domain.DomainUnload += CurrentDomain_UnloadOrProcessExit;
		}

		private static void CurrentDomain_UnloadOrProcessExit(object sender, EventArgs e)
		{
			Hooks.UnhookAll();
		}

		/// <summary>
		/// The only place that sets sepCharNotChanged. Failure ends the report and terminates the
		/// process with a fixed exit code instead of throwing.
		/// </summary>
		private static void AssertLicense()
		{
			if (!CheckLicense())
			{
				Report.End();
				Environment.Exit(42);
			}

			sepCharNotChanged = new SepCharNotChanged();
			logger.Debug(()=>"Licensing passed.");
		}

		private sealed class SepCharNotChanged : RestrictedBool<ElementEngine>
		{
			// This class is a placeholder compile-time type. If we ever merge all the License Checks for combined products into a single class, we can remove this
		}

		private static bool CheckLicense()
		{
			return CheckLicense(true);
		}

		/// <summary>
		/// Checks run in a fixed order and the first usable license wins: the assembly check, a
		/// held valid floating license, a node-locked license with status Success, then a
		/// configured license manager, then a subscription license manager, and finally the machine
		/// license or trial path. The verbose flag decides whether failures open dialogs or only
		/// return false.
		/// </summary>
		private static bool CheckLicense(bool verbose)
		{
			// An assembly the licensing system does not recognize fails every check before any
			// license is examined.
			if (!LicensingSystem.IsRanorexCreatedAssembly(typeof(ElementEngine).Assembly))
			{
				return false;
			}

			lock (engineLock)
			{
				// floating license active?
				var floatingLic = GetValidatedCurrentlyUsedFloatingLicense();
				if (floatingLic != null)
				{
					return true;
				}

				{   // check whether license is valid
					var machineLic = LicenseHelper.GetLocalLicense();
					// Writes the static _features directly. A later floating acquisition in
					// CheckFloatingLicense overwrites it again.
					NodeLockedLicenseStatus status = GetNodeLockedLicenseStatus(machineLic, out _features);
					if (status == NodeLockedLicenseStatus.Success)
					{
						return true;
					}

					{   // try to acquire floating license
						// A configured license manager takes precedence. When one exists, the
						// subscription and machine paths are not tried even if floating
						// acquisition fails.
						var lsi = LicenseHelper.GetLicenseManagerInfo();
						if (lsi != null)
						{
							return CheckFloatingLicense(verbose, lsi);
						}
						else
						{
							var subscriptionLsi = LicenseHelper.GetSubscriptionLicenseManagerInfo();
							if (subscriptionLsi != null)
							{
								return CheckSubscriptionLicense(subscriptionLsi);
							}
							return CheckMachineLicense(verbose, machineLic, status);
						}
					}
				}
			}
		}

		/// <summary>
		/// A license that already validates succeeds. It is checked out again only when the manager
		/// has no current machine, and that second result is ignored. Otherwise the method acquires
		/// a license and validates it; an expired subscription gets its own dialog, and any other
		/// error gets a message box that can lead to the licensing dialog.
		/// </summary>
		private static bool CheckSubscriptionLicense(SubscriptionLicenseManagerInfo lsi)
		{
			var subLic = LicenseHelper.GetSubscriptionLicense();
			string validateLicenseError = string.Empty;

			if (ValidateSubscriptionLicense(subLic, out validateLicenseError))
			{
				// check out the license is the first time we open ranorex
				if (LicenseHelper.CurrentSubscriptionLicenseManager?.CurrentMachine == null)
				{
					LicenseHelper.TryAcquireSubscriptionLicense(lsi, ref validateLicenseError);
				}
				return true;
			}

			KeyGenLicense checkedOutSubscriptionLicense = LicenseHelper.TryAcquireSubscriptionLicense(lsi, ref validateLicenseError);
			// The acquisition must leave the error text empty and the returned license must pass
			// full validation, including fetching its entitlements.
			if (validateLicenseError == string.Empty && ValidateSubscriptionLicense(checkedOutSubscriptionLicense, out validateLicenseError))
			{
				return true;
			}
			// If the license is expired show a different dialog than the default license error messages
			if (LicenseHelper.HasSubscriptionLicenseExpired)
			{
				// The dialog is disposed on every exit. Only InstallLicense can still lead to
				// success, through ShowLicensingDialog.
				using (LicenseExpiredDialog ed = new LicenseExpiredDialog("Ranorex2", LicenseHelper.EvaluationPassword, null))
				{
					LicenseExpiredDialogResult dialogResult = ed.ShowDialog();
					if (dialogResult == LicenseExpiredDialogResult.InstallLicense)
					{
						// Instead of showing the NodeLockedLicense or Settings.LicenseManager or subscription license dialog,
						// the following and only this dialog is opened for a KeyGen license
						return ShowLicensingDialog();
					}
					if (dialogResult == LicenseExpiredDialogResult.Exit)
					{
						return false;
					}
					logger.Warn(()=> "LicenseExpiredDialog closed with unexpected result '" + dialogResult + "'.");
					return false;
				}
			}
			// In any other error case we show the licensing error popup, and if "OK" is clicked show the settings dialog
			validateLicenseError = validateLicenseError + "\r\n\r\n" + LicenseResources.ChangeLicensingConfigText;
			// Cancel returns false. OK opens the licensing dialog, which runs CheckLicense again,
			// so the user can repeat this cycle until a license passes or they cancel.
			return MessageBox.Show(validateLicenseError, LicenseResources.SubscriptionLicenseErrorTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Error) == DialogResult.OK && ShowLicensingDialog();
		}

		private static bool ValidateSubscriptionLicense(KeyGenLicense license, out string errorMessage)
		{
			return ValidateSubscriptionLicense(license, null, true, out errorMessage);
		}

		private static bool ValidateSubscriptionLicense(KeyGenLicense license, List<Entitlement> entitlements, out string errorMessage)
		{
			return ValidateSubscriptionLicense(license, entitlements, false, out errorMessage);
		}

		/// <summary>
		/// Validation order: a null license fails with an empty message; entitlements are fetched
		/// when requested, and a fetch error is returned as is. Then the method requires at least
		/// one entitlement, an entitlement code accepted for the current sepChar, and a license
		/// that is not checked out while used with an online manager. Only the last three set their
		/// own message text.
		/// </summary>
		private static bool ValidateSubscriptionLicense(KeyGenLicense license, List<Entitlement> entitlements, bool shouldGetEntitlements, out string errorMessage)
		{
			errorMessage = string.Empty;
			if (license == null)
			{
				return false;
			}
			// Get entitlement to check if it is the correct one
			if (shouldGetEntitlements)
			{
				entitlements = LicenseHelper.TryGetLicenseEntitlements(license, out errorMessage);
				if (!string.IsNullOrEmpty(errorMessage))
				{
					return false;
				}
			}

			// Reached with null entitlements when the caller passed none and shouldGetEntitlements
			// is false.
			if (entitlements == null || entitlements.Count == 0)
			{
				errorMessage = LicenseResources.SubscriptionLicenseHasNoEntitlementsErrorMsg + "\r\n\r\n" + string.Format(LicenseResources.ContactSalesOrSupportMsg, LicenseResources.SupportQueryUrl);
				return false;
			}

			var latestEntitlementCodes = entitlements.Select(x => x.Attributes.Code).ToArray();
			if (!LicenseHelper.HasRequiredLicenseEntitlement(sepChar, latestEntitlementCodes))
			{
				errorMessage = LicenseResources.SubscriptionLicenseIsNotCompatibleErrorMsg + "\r\n\r\n" + string.Format(LicenseResources.ContactSalesOrSupportMsg, LicenseResources.SupportQueryUrl);
				return false;
			}

			if (LicenseHelper.IsSubscriptionLicenseCheckedOutAndUsedWithOnlineLicenseManager())
			{
				errorMessage = LicenseResources.SubscriptionLicenseCheckedOutErrorMsg + "\r\n\r\n" + string.Format(LicenseResources.ContactSalesOrSupportMsg, LicenseResources.SupportQueryUrl);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Tries the license manager at most twice and stops at the first valid floating license.
		/// IsValidFloatingLicense stores the features into _features on every attempt.
		/// </summary>
		private static bool CheckFloatingLicense(bool verbose, LicenseManagerInfo lsi)
		{
			var floatingStatus = AcquireLicenseStatus.Success;
			String floatingReply = "";
			bool success = false;
			for (int fi = 0; fi < 2; fi++)
			{
				success = IsValidFloatingLicense(LicenseHelper.AcquireLicense(lsi, new ProductRequirements(sepChar, LicensingSystem.Config.ClientEpoch), out floatingStatus, out floatingReply), out _features);

				// The field is read once into a local and set to null before the task starts, so a
				// later successful check cannot start a second fetch.
				var task = asyncTimeoutCaller;//Avoid problems from Check for null and using the function
				if (success && task != null)
				{
					asyncTimeoutCaller = null;
					Task.Run(() =>
					{
						try
						{
							// Runs on a pool thread. Any exception from the server call is logged
							// as an error, so the check itself still succeeds.
							releaser.SetInactiveTimelimit(task());
						}
						catch (Exception ex)
						{
							logger.Error(()=>"Failed to get inactivity timeout from server. " + ex);
						}
					});
				}

				if (success)
				{
					break;
				}
			}
			// Failures are only surfaced when verbose. With sepChar 'R' outside a product
			// application they go to the report; otherwise a message box offers the licensing
			// dialog.
			if (verbose && !success)
			{
				var errMsg = GetFailedFloatingStatusMessage(lsi, floatingStatus, floatingReply);
				if (sepChar == 'R' && !RanorexEnvironment.IsRanorexApplication)
				{
					// in case we are affected by product sepchar limitations, bubble up their error instead of showing the license manager dialog,
					// because the dialog would be immediately closed froim inside by a sepchar hack that forces only another CheckLicense check
					ReportLicensingFailure(errMsg);
				}
				else
				{
					// display dialog
					errMsg = errMsg + "\r\n\r\n" + LicenseResources.ChangeLicensingConfigText;
					if (MessageBox.Show(errMsg, LicenseResources.LicenseManagerErrorLabel, MessageBoxButtons.OKCancel, MessageBoxIcon.Error) == DialogResult.OK)
					{
						return ShowLicensingDialog();
					}
				}
			}
			// False when not verbose, or when the user cancelled the message box.
			return success;
		}

		private static void ReportLicensingFailure(string errorMessage)
		{
			Report.Failure("Licensing", errorMessage);
		}

		private static string GetFailedFloatingStatusMessage(LicenseManagerInfo lsi, AcquireLicenseStatus floatingStatus, string floatingReply)
		{
			return LicenseHelper.GetFailedFloatingStatusMessage(lsi, floatingStatus, floatingReply, sepChar);
		}

		private static bool CheckMachineLicense(bool verbose, AuthenticatedLicense nodeLockedLicense, NodeLockedLicenseStatus nodeLockedStatus)
		{
			// SuccessEvaluationLimited counts as a trial, so a limited evaluation license goes
			// through the trial path just like having no license at all.
			bool isLimitedTrial = nodeLockedStatus == NodeLockedLicenseStatus.SuccessEvaluationLimited;

			if (nodeLockedStatus == NodeLockedLicenseStatus.FailedNoLicense || isLimitedTrial)
			{
				return CheckTrial(verbose, nodeLockedLicense, isLimitedTrial);
			}
			return CheckNodeLockedStatus(verbose, nodeLockedStatus);
		}

		private static bool ShouldShowActivationDialog()
		{
			// Without a user store the activation dialog is never offered.
			IUserKeyValueStore store = BaseServices.UserKeyValueStore;
			return store != null && !store.Get(TrialKey, false);
		}

		private static void SetTrialActivated()
		{
			IUserKeyValueStore store = BaseServices.UserKeyValueStore;
			if (store != null)
				store.Set(TrialKey, true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool CheckTrial(bool verbose,
			AuthenticatedLicense nodeLockedLicense, bool isLimitedTrial)
		{
			// The activation dialog appears only for verbose checks, without a limited trial, and
			// before a trial was recorded. Starting a trial opens the trial page in the default
			// application and records the flag; activating opens the licensing dialog. Closing
			// with neither choice fails the check.
			if (verbose && !isLimitedTrial && ShouldShowActivationDialog())
			{
				var p = new ProcessService();
				var activateTrialDialog = new TrialActivationDialog(p);
				activateTrialDialog.ShowDialog();
				if (activateTrialDialog.StartTrial)
				{
					p.LaunchInDefaultApplication("https://www.vendor.example/trial-activation.html");
					SetTrialActivated();
				}
				if (activateTrialDialog.ActivateLicense)
				{
					return ShowLicensingDialog();
				}

				if (!activateTrialDialog.StartTrial && !activateTrialDialog.ActivateLicense)
					return false;
			}

			// Silent checks never show dialogs. A limited trial passes; otherwise the result
			// depends on the days left, so 0 days left returns false.
			if (!verbose) return isLimitedTrial || LicenseHelper.GetTrialDaysLeft() > 0;

			using (EvaluationDialog ed
				= new EvaluationDialog("Ranorex2",
					LicenseHelper.EvaluationPassword,
					isLimitedTrial ? nodeLockedLicense : null))
			{
				ed.AboutDialog = new AboutBox();
				EvaluationDialogResult dialogResult = ed.ShowDialog();
				if (dialogResult == EvaluationDialogResult.InstallLicense)
				{
					return ShowLicensingDialog();
				}
				if (dialogResult == EvaluationDialogResult.Exit)
				{
					return false;
				}
				if (dialogResult == EvaluationDialogResult.Continue)
				{
					// Continuing the evaluation replaces the features with domain-based Pro API
					// access plus the Trial flag, whatever the license's own flags were.
					_features = ProductFeatures<ElementEngine>.Create(ProductFeaturesFlags.DomainBasedProApiAccess | ProductFeaturesFlags.Trial);
					return true;
				}
				logger.Warn(()=>"EvaluationDialog closed with unexpected result '" + dialogResult + "'.");
				return false;
			}
		}

		private static bool CheckNodeLockedStatus(bool verbose, NodeLockedLicenseStatus nodeLockedStatus)
		{
			// Success passes. A failure returns false when not verbose, and otherwise shows the
			// status message with the option to open the licensing dialog.
			bool success = (nodeLockedStatus == NodeLockedLicenseStatus.Success);
			if (success)
			{
				return true;
			}
			if (!verbose)
			{
				return success;
			}

			return HandleFailedNodeLockedStatus(nodeLockedStatus);
		}

		/// <summary>
		/// Maps each failure status to its message text. Any status not listed here, such as
		/// FailedNoLicense, is logged as Fatal and gets the default text.
		/// </summary>
		private static string GetFailedNodeLockedStatusMessage(NodeLockedLicenseStatus nodeLockedStatus)
		{
			string result;
			if (nodeLockedStatus == NodeLockedLicenseStatus.FailedFloatingLicense)
			{
				result = "The installed license is a Ranorex floating license, not a machine license. " +
					"Floating licenses can only be installed on a Ranorex License Manager.";
			}
			else if (nodeLockedStatus == NodeLockedLicenseStatus.FailedProfessionalNeeded
				|| nodeLockedStatus == NodeLockedLicenseStatus.FailedPremiumNeeded)
			{
				result = CoreResources.ElementEnginePremiumLicenseRequired;
			}
			else if (nodeLockedStatus == NodeLockedLicenseStatus.FailedEpoch)
			{
				result = CoreResources.ElementEngineLicenseKeyNotValid;
			}
			else if (nodeLockedStatus == NodeLockedLicenseStatus.FailedTrialExpired)
			{
				result = CoreResources.ElementEngineLicenseKeyExpired;
			}
			else if (nodeLockedStatus == NodeLockedLicenseStatus.FailedAlreadyInUse)
			{
				result = CoreResources.ElementEngineLicenseKeyInUse;
			}
			else if (nodeLockedStatus == NodeLockedLicenseStatus.FailedVirtualMachine)
			{
				result = string.Format(CoreResources.ElementEngineLicenseVm1A, CoreResources.SupportQueryLinkUrl);
			}
			else if (nodeLockedStatus == NodeLockedLicenseStatus.FailedUnknownProduct)
			{
				result = string.Format(CoreResources.ElementEngineLicenseUnknownProduct1A, CoreResources.SupportQueryLinkUrl);
			}
			else
			{
				logger.Fatal(()=>"The NodeLockedLicenseStatus value '" + nodeLockedStatus + "' is not handled.");
				result = CoreResources.ElementEngineLicenseDefaultText;
			}
			return result;
		}

		private static bool HandleFailedNodeLockedStatus(NodeLockedLicenseStatus nodeLockedStatus)
		{
			string failedStatusMessage = GetFailedNodeLockedStatusMessage(nodeLockedStatus);
			// One newline is added here and another in the message below, so a blank line
			// separates the status text from the change-configuration text.
			failedStatusMessage += System.Environment.NewLine;

			return MessageBox.Show(failedStatusMessage + System.Environment.NewLine + CoreResources.ElementEngineChangeLicensingConfig,
				CoreResources.ElementEngineLicenseError, MessageBoxButtons.OKCancel, MessageBoxIcon.Error) == DialogResult.OK
				&& ShowLicensingDialog();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool IsValidFloatingLicense(AuthenticatedLicense lic, out ProductFeatures<ElementEngine> features)
		{
			// Default features are set first, so a rejected license leaves callers with the
			// default set.
			features = ProductFeatures<ElementEngine>.Create(ProductFeaturesFlags.Default);
			if (lic == null)
			{
				return false;
			}

			int epoch;
			ProductFeaturesFlags flags;
			char c = LicenseHelper.ParseProductInfo(lic, out epoch, out flags);
			// All four conditions must hold: CompareProduct ranks the license's product at or
			// above sepChar, its epoch is at least the client epoch, it is a floating license, and
			// its status is Valid.
			bool result = LicenseHelper.CompareProduct(c, sepChar) >= 0 && epoch >= LicensingSystem.Config.ClientEpoch && LicenseHelper.IsFloatingLicense(c) && lic.Status == AuthenticatedLicenseStatus.Valid;
			if (result)
			{
				features = ProductFeatures<ElementEngine>.Create(flags);
			}
			return result;
		}

		private static NodeLockedLicenseStatus GetNodeLockedLicenseStatus(AuthenticatedLicense lic)
		{
			ProductFeatures<ElementEngine> features;
			return GetNodeLockedLicenseStatus(lic, out features);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static NodeLockedLicenseStatus GetNodeLockedLicenseStatus(AuthenticatedLicense lic, out ProductFeatures<ElementEngine> features)
		{
			// Checks run in this order and the first failure wins: floating license, the sepChar
			// combinations, use in another session, product character and epoch, trial expiry,
			// then virtual machine. Features are assigned only on the success paths.
			features = ProductFeatures<ElementEngine>.Create(ProductFeaturesFlags.Default);
			if (lic == null)
			{
				return NodeLockedLicenseStatus.FailedNoLicense;
			}

			int epoch;
			ProductFeaturesFlags flags;
			char c = LicenseHelper.ParseProductInfo(lic, out epoch, out flags);

			if (LicenseHelper.IsFloatingLicense(c))
			{
				return NodeLockedLicenseStatus.FailedFloatingLicense;
			}

			// special handling for sepchar restriction
			if (c == 'R' && sepChar == 'D')
			{
				return NodeLockedLicenseStatus.FailedProfessionalNeeded;
			}

			if ((c == 'R' || c == 'D') && sepChar == 'X')
			{
				return NodeLockedLicenseStatus.FailedPremiumNeeded;
			}
			// end special handling

			if (!NodeLockedLicenseOnlyUsedInOneSession(lic.SerialNo))
			{
				return NodeLockedLicenseStatus.FailedAlreadyInUse;
			}

			// Only the characters 'R', 'D', 'X' and 'E' are accepted; each must also meet the
			// client epoch.
			if (c == 'R' || c == 'D' || c == 'X' || c == 'E')
			{
				if (epoch < LicensingSystem.Config.ClientEpoch)
				{
					return NodeLockedLicenseStatus.FailedEpoch;
				}
			}
			else
			{
				return NodeLockedLicenseStatus.FailedUnknownProduct;
			}

			// trial license is stored in 'extra'
			if (c == 'E')
			{
				DateTime until = LicenseHelper.SubscriptionValidUntil(lic);
				// Compares the local time against the validity end returned by LicenseHelper.
				if (DateTime.Now > until)
				{
					return NodeLockedLicenseStatus.FailedTrialExpired;
				}

				features = ProductFeatures<ElementEngine>.Create(flags);

				// a trial has feature restrictions only if both the AutoCorrect and the HTTPS monitoring flag are set
				const ProductFeaturesFlags limitedTrialFlags = ProductFeaturesFlags.FeatureRestrictedAutoCorrectOn | ProductFeaturesFlags.HttpsMonitoringOn;
				// Example: flags with only FeatureRestrictedAutoCorrectOn give Success; with both
				// FeatureRestrictedAutoCorrectOn and HttpsMonitoringOn the result is
				// SuccessEvaluationLimited.
				if ((flags & limitedTrialFlags) != limitedTrialFlags)
				{
					return NodeLockedLicenseStatus.Success;
				}
				return NodeLockedLicenseStatus.SuccessEvaluationLimited;
			}

			// Only non-trial licenses reach this check, since the trial branch above always
			// returns.
			if (VirtualMachineDetection.IsRunningOnVirtualMachine())
			{
				return NodeLockedLicenseStatus.FailedVirtualMachine;
			}

			features = ProductFeatures<ElementEngine>.Create(flags);

			return NodeLockedLicenseStatus.Success;
		}

		/// <summary>
		/// Coordinates processes through a fixed loopback UDP port. If an exclusive bind succeeds,
		/// nobody is listening and no query is sent. Otherwise it sends the serial as four bytes
		/// and waits up to 500 ms for a reply carrying a session id, returning whether that id
		/// equals the current session. With no answer it falls through and starts its own listener.
		/// </summary>
		private static bool NodeLockedLicenseOnlyUsedInOneSession(int serialNo)
		{
			bool needConnect;
			try
			{
				// Only a probe. The client is disposed immediately, so the port is free again for
				// the listener bound further down.
				using (var udpServer = new UdpClient())
				{
					udpServer.ExclusiveAddressUse = true;
					udpServer.Client.Bind(new IPEndPoint(IPAddress.Loopback, 7266));
					needConnect = false;
				}
			}
			catch (Exception)
			{
				needConnect = true;
			}

			if (needConnect)
			{
				try
				{
					using (var udpClient = new UdpClient())
					{
						udpClient.DontFragment = true;
						udpClient.ExclusiveAddressUse = false;
						udpClient.Client.ReceiveTimeout = 500;
						udpClient.Client.SendTimeout = 500;

						udpClient.Connect(new IPEndPoint(IPAddress.Loopback, 7266));
						byte[] sendBytes = BitConverter.GetBytes(serialNo);
						udpClient.Send(sendBytes, sendBytes.Length);
						for (; ; )
						{
							IPEndPoint newServerIp = null;
							sendBytes = udpClient.Receive(ref newServerIp);
							if (newServerIp == null)
							{
								break;
							}

							if (sendBytes == null)
							{
								break;
							}

							// Replies shorter than four bytes cannot hold a session id, so the
							// loop keeps receiving until a long enough reply arrives or the
							// receive times out.
							if (sendBytes.Length <= 3)
							{
								continue;
							}

							// Returns without starting a listener, whatever the comparison gives.
							// A timeout throws instead and is caught below.
							return (BitConverter.ToInt32(sendBytes, 0) == Win32.GetCurrentSessionId());
						}
					}
				}
				catch (Exception ex)
				{
					logger.Warn(()=>"Checking for license use in other session failed. " + ex);
				}
			}

			// nobody else is using this license in a different session, may start one ourself
			try
			{
				var udpServer = new UdpClient
				{
					DontFragment = true,
					ExclusiveAddressUse = false,
					Client =
						{
							ReceiveTimeout = 500,
							SendTimeout = 500
						},
				};
				// ReuseAddress lets this listener bind even when another process already listens
				// on the port, which the query step above relies on.
				udpServer.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
				udpServer.Client.Bind(new IPEndPoint(IPAddress.Loopback, 7266));
				udpServer.BeginReceive(udpClientReceiveCallback, new KeyValuePair<UdpClient, int>(udpServer, serialNo));
				GCHandle.Alloc(udpServer);  // make sure we do not get garbage collected
			}
			catch (Exception)
			{
				// A failure to start the listener counts as the license being in use elsewhere.
				return false;
			}

			return true;
		}

		/// <summary>
		/// Answers only datagrams of at least four bytes whose leading integer equals this
		/// license's serial, replying with the current session id. It re-arms the receive in every
		/// case, including after an error.
		/// </summary>
		private static void udpClientReceiveCallback(IAsyncResult ar)
		{
			var st = (KeyValuePair<UdpClient, int>)ar.AsyncState;
			var udpServer = st.Key;
			var serialNo = st.Value;

			try
			{
				IPEndPoint remoteEndPoint = null;
				byte[] recv = udpServer.EndReceive(ar, ref remoteEndPoint);
				if (remoteEndPoint != null && recv != null && recv.Length > 3 && BitConverter.ToInt32(recv, 0) == serialNo)
				{
					recv = BitConverter.GetBytes(Win32.GetCurrentSessionId());
					udpServer.Send(recv, recv.Length, remoteEndPoint);
				}
			}
			catch (Exception ex)
			{
				logger.Warn(()=>"udpClientReceiveCallback failed. " + ex);
			}

			BeginReceive(udpServer, udpClientReceiveCallback, new KeyValuePair<UdpClient, int>(udpServer, serialNo));
		}

		/// <summary>
		/// Retries every 100 ms until BeginReceive succeeds. The loop has no limit, so it keeps
		/// retrying while the call keeps throwing.
		/// </summary>
		private static void BeginReceive(
			UdpClient udpListener, AsyncCallback receiveCallback, object state)
		{
			for (;;)
			{
				try
				{
					udpListener.BeginReceive(receiveCallback, state);
				}
				catch (Exception ex)
				{
					logger.Warn(()=>"BeginReceive failed. " + ex);

					ThreadOps.TracedSleep(100);

					continue;
				}

				break;
			}
		}

		private static bool ShowLicensingDialog()
		{
			// The form is modal and disposed before the check runs again verbosely, which can show
			// further dialogs.
			using (AuthenticatedLicenseInstallForm licForm = LicenseInfo.CreateLicensingForm())
				((System.Windows.Forms.Form)licForm).ShowDialog();

			return CheckLicense(true);
		}

		/// <summary>Returns true if the Ranorex API runs under a valid license.</summary>
		public static bool IsLicensed => GetCurrentlyUsedLicense() != null;

		/// <summary>The credential a licensed session hands to the assistant's proxy: the key of the validated
		/// subscription license, else the authentication key of the license in use unless it is an evaluation; null otherwise.</summary>
		public static string GetProxyLicenseCredential()
		{
			// A validated subscription license takes precedence and yields its key. Otherwise the
			// authentication key of the license in use is returned; an evaluation license or no
			// license yields null.
			var (subscription, _) = GetValidatedCurrentlyUsedSubscriptionLicense();
			if (subscription != null) return subscription.Attributes?.Key;

			var license = GetCurrentlyUsedLicense();
			if (license == null || LicenseHelper.IsEvaluationLicense(license)) return null;
			return LicenseHelper.GetAuthenticationKey(license.LicenseKey);
		}

		/// <summary>True when a floating license of a self-hosted license manager is held that carries no license key.</summary>
		public static bool IsSelfHostedLicenseMissingOriginalKey()
		{
			var floatingLicense = GetValidatedCurrentlyUsedFloatingLicense();
			// True only for a validated floating license whose LicenseKey is null or empty.
			return floatingLicense != null && string.IsNullOrEmpty(floatingLicense.LicenseKey);
		}

		/// <summary>The evaluation of the node-locked evaluation license on this machine (first use: when its license
		/// file was written; days left as the licensing keeps them); null when no evaluation license is installed.</summary>
		public static ProxyTrialState GetProxyTrialState()
		{
			// Returns null unless the local license is an evaluation license. First use is the
			// creation time of the license file, or the current time if the file is missing.
			var license = LicenseHelper.GetLocalLicense(out string licenseFile);
			if (license == null || !LicenseHelper.IsEvaluationLicense(license)) return null;

			var now = DateTime.UtcNow;
			var firstUse = System.IO.File.Exists(licenseFile) ? System.IO.File.GetCreationTimeUtc(licenseFile) : now;
			// SpecifyKind only relabels the value as UTC without converting it.
			var expires = DateTime.SpecifyKind(LicenseHelper.SubscriptionValidUntil(license), DateTimeKind.Utc);
			var daysLeft = LicenseHelper.GetTrialDaysLeft();
			// The fourth argument is true when the file's creation time lies after the current
			// time. The fifth is true when no days are left or the expiry has passed.
			return new ProxyTrialState(firstUse, expires, daysLeft, firstUse > now, daysLeft <= 0 || expires <= now);
		}

		/// <summary>The hash of this machine's license fingerprint (never the raw hardware id).</summary>
		public static string GetMachineFingerprintHash()
		{
			return LicenseHelper.GetMachineFingerPrint();
		}

		/// <summary>
		/// A validated floating license wins, then a node-locked license with a usable status.
		/// Subscription licenses are not considered here. The node-locked status check can start
		/// the session listener as a side effect.
		/// </summary>
		internal static AuthenticatedLicense GetCurrentlyUsedLicense()
		{
			var floatingLicense = GetValidatedCurrentlyUsedFloatingLicense();
			if (floatingLicense != null) return floatingLicense;

			var nodeLockedLicense = LicenseHelper.GetLocalLicense();
			var licenseStatus = GetNodeLockedLicenseStatus(nodeLockedLicense);
			if (licenseStatus == NodeLockedLicenseStatus.Success
				|| licenseStatus == NodeLockedLicenseStatus.SuccessEvaluationLimited)
			        return nodeLockedLicense;

			return null;
		}

		/// <summary>
		/// Returns a valid subscription license or null
		/// </summary>
		internal static KeyGenLicense GetCurrentlyUsedSubscriptionLicense()
		{
			return LicenseHelper.GetSubscriptionLicense();
		}

		/// <summary>
		/// Returns a pair of nulls when the license is missing, when its entitlements cannot be
		/// fetched, or when validation fails. Otherwise it returns the license with the
		/// entitlements used to validate it.
		/// </summary>
		internal static (KeyGenLicense, List<Entitlement>) GetValidatedCurrentlyUsedSubscriptionLicense()
		{
			var license = LicenseHelper.GetSubscriptionLicense();
			if (license == null)
			{
				return (null, null);
			}

			var entitlements = LicenseHelper.TryGetLicenseEntitlements(license, out _);

			if (entitlements == null)
			{
				return (null, null);
			}
			if (!ValidateSubscriptionLicense(license, entitlements, out _))
			{
				return (null, null);
			}

			return (license, entitlements);
		}

		private static AuthenticatedLicense GetValidatedCurrentlyUsedFloatingLicense()
		{
			var floatingLicense = LicenseHelper.GetFloatingLicense();
			if (!IsValidFloatingLicense(floatingLicense, out _)) return null;

			return floatingLicense;
		}

		/// <summary>
		/// OR-assignment adds TLS 1.1 and 1.2 to the protocols already enabled and removes none.
		/// </summary>
		internal static void EnableTls11And12() =>
			ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

		/// <summary>Blocks execution until a valid license was obtained.</summary>
		public static void WaitForValidLicense()
		{
			WaitForValidLicense(Duration.MaxValue, Duration.FromMilliseconds(5000));
		}

		/// <summary>Blocks execution until a valid license was obtained or the specified timeout duration passes.</summary>
		/// <param name="timeout">The maximum duration to wait for a valid license.</param>
		/// <param name="checkInterval">The interval between license checks.</param>
		/// <returns>True if a valid license was obtained, false if <paramref name="timeout"/> has passed without a valid license.</returns>
		/// <exception cref="ArgumentOutOfRangeException">Timespan are negative.</exception>
		public static bool WaitForValidLicense(Duration timeout, Duration checkInterval)
		{
			// Each round runs a silent license check. It stops when the remaining time is less
			// than one interval. Example: timeout 12 s and interval 5 s: the checks at 0 s and 5 s
			// fail and sleep; the check at 10 s fails with 2 s left, so the method returns false.
			if (timeout < Duration.Zero)
				throw new ArgumentOutOfRangeException(nameof(timeout), "must not be negative.");
			if (checkInterval < Duration.Zero)
				throw new ArgumentOutOfRangeException(nameof(checkInterval), "must not be negative.");

			var begin = DateTime.Now;
			while (!CheckLicense(false))
			{
				var time = Duration.FromTimeSpan(Duration.ToTimeSpan(timeout) - (DateTime.Now - begin));
				if (time < checkInterval)
					return false;

				ThreadOps.TracedSleep(checkInterval.Milliseconds);
			}
			return true;
		}

		internal static void EnsureLicensed()
		{
			// Reading Instance is the whole point: it creates the engine or re-asserts the
			// license, and may end the process if no license is obtained.
			var engine = Instance;
		}

		/// <summary>
		///  Gets the singleton instance of ElementEngine
		/// </summary>
		public static ElementEngine Instance
		{
			get
			{
				// Creation and the license re-assertion happen under engineLock. Plugin loading,
				// the one-time attribute weight setup and the activity stamp run outside the lock,
				// and plugin loading happens on every access.
				bool firstTime = false;
				lock (engineLock)
				{
					if (engine == null)
					{
						// Feature flags are initialized before construction, because the
						// constructor and later glue rules read them.
						FeatureFlags.TryDefaultInitializationIfNotAlreadyInitialized();
						engine = new ElementEngine();
						firstTime = true;
					}

					if (sepCharNotChanged != true) //because a cast to a possibly unsafe type would result in a VerificationException
					{
						// check in case another assert with a higher value was made
						// this assert is needed to cover potential license timeouts
						AssertLicense();
					}
				}

				PluginManager.Instance.LoadDefaultPluginsSuppressible(false);

				if (firstTime)
				{
					AttributeWeightConfig.Instance.Setup();
				}

				// Every access counts as activity and postpones release of a floating license for
				// another five minutes.
				lastTimeExecutingElementEngine = DateTime.UtcNow;

				return engine;
			}
		}

		/// <summary>Gets or sets the time period after that operations such as waiting for elements to appear time out (in addition to the timeout).</summary>
		public Duration TimeoutEpsilon
		{
			get
			{
				return Duration.FromMilliseconds(this.timeoutEpsilon);
			}

			set
			{
				// Converted to whole milliseconds, and negative results are rejected.
				int ms = Duration.ToMilliseconds(value);
				if (ms < 0)
				{
					throw new ArgumentOutOfRangeException(nameof(value), "must not be negative.");
				}
				this.timeoutEpsilon = ms;
			}
		}

		/// <summary>
		/// Root without the remote host. It shares the cache entry with RootElement, see
		/// GetRootElement.
		/// </summary>
		internal Element LocalRootElement => GetRootElement(false);

		/// <summary>Gets the element representing the root of the element tree.</summary>
		public Element RootElement => GetRootElement(true);

		/// <summary>Gets the read-only dictionary of registered flavors.</summary>
		public IDictionary<string, Flavor> Flavors { get; }

		/// <summary>Gets the read-only dictionary of registered capabilities.</summary>
		public IDictionary<string, Capability> Capabilities { get; }

		/// <summary>Gets the read-only dictionary that is used to lookup capabilities by various alternative identifiers.</summary>
		public IDictionary<string, Capability> CapabilityLookup { get; }

		/// <summary>Gets the read-only dictionary of registered capability adapter types.</summary>
		public IDictionary<string, Type> AdapterTypes { get; }

		/// <summary>Gets the read-only list of all registered glue rules.</summary>
		public IList<LineageGlueRule> GlueRules
		{
			get
			{
				// Builds a new list on each call: root flavor rules first, then each flavor's
				// rules in key order. It does not call SortGlueRules, so rules registered since
				// the last sort appear in their unsorted order.
				var result = new List<LineageGlueRule>();
				result.AddRange(rootFlavor.GlueRules);
				foreach (var flavor in flavors.Values)
				{
					result.AddRange(flavor.GlueRules);
				}
				return result;
			}
		}

		/// <summary>Registers a flavor.</summary>
		/// <param name="flavor">The new flavor.</param>
		/// <exception cref="RanorexCoreException">A flavor with the same name is already registered.</exception>
		public void Register(Flavor flavor)
		{
			try
			{
				// Base flavor names are bound before the duplicate check. Any
				// RanorexCoreException, including one from binding, is wrapped with the flavor
				// name.
				flavor.BindBaseFlavorName();

				if (flavors.ContainsKey(flavor.Name))
				{
					throw new RanorexCoreException("A flavor named '" + flavor.Name + "' is already registered.");
				}

				flavors.Add(flavor.Name, flavor);
				logger.Trace(()=>"Registered flavor '" + flavor.DisplayName + "'.");
			}
			catch (RanorexCoreException ex)
			{
				throw new RanorexCoreException(
					"Failed to register flavor '" + flavor.Name + "'.", ex);
			}
		}

		/// <summary>Registers a capability.</summary>
		/// <param name="capability">The new capability</param>
		/// <exception cref="RanorexCoreException">A capability with the same name is already registered.</exception>
		public void Register(Capability capability)
		{
			try
			{
				// The dynamic capability name is reserved and always rejected, as is a name
				// already registered.
				if (capability.Name == Capability.DynamicCapabilityName || capabilities.ContainsKey(capability.Name))
				{
					throw new RanorexCoreException("A capability named '" + capability.Name + "' is already registered.");
				}
				if (capability.LabelAttributeName != null && !capability.Attributes.ContainsKey(capability.LabelAttributeName))
				{
					throw new RanorexCoreException("Capability named '" + capability.Name + "' uses a non-existing label attribute '" + capability.LabelAttributeName + "'.");
				}
				if (capability.ContentAttributeName != null && !capability.Attributes.ContainsKey(capability.ContentAttributeName))
				{
					throw new RanorexCoreException("Capability named '" + capability.Name + "' uses a non-existing content attribute '" + capability.ContentAttributeName + "'.");
				}

				// The capability is stored before the short-name check, so it stays in
				// Capabilities even when that check throws.
				capabilities.Add(capability.Name, capability);

				// overshadow duplicate short name
				if (capabilityLookup.ContainsKey(capability.ShortName))
				{
					/*
						 * a legacy Ranorex core plugin with capabilities model would otherwise not start anymore, 
						 * because of the required Id Magic:
						 *    and short names are now ids of a capability and need to be unique.
						 * So right now we allow longest name duplicates
						 */
					if (!LegacyCapabilityDisplayNamesWithAllowedDuplicateShortName.Contains(capability.DisplayName))
					{
						throw new RanorexCoreException("A capability with short name '" + capability.ShortName + "' is already registered. " +
																					 "Short name discarded for capability lookup table.");
					}
				}
				else
				{
					// The short name and short display name are only claimed by the first
					// capability that uses them.
					capabilityLookup[capability.ShortName] = capability;
					capabilityLookup[capability.ShortDisplayName] = capability;
				}

				// Name and display name always overwrite any earlier lookup entry.
				capabilityLookup[capability.Name] = capability;
				capabilityLookup[capability.DisplayName] = capability;

				logger.Trace(()=>"Registered capability '" + capability.DisplayName + "'.");
			}
			catch (RanorexCoreException ex)
			{
				throw new RanorexCoreException(
					"Failed to register capability '" + capability.Name + "'.", ex);
			}
		}

		/// <summary>Registers a lineage glue rule.</summary>
		/// <param name="rule">The new rule.</param>
		/// <exception cref="RanorexCoreException">The source or output flavors are not registered.</exception>
		public void Register(LineageGlueRule rule)
		{
			try
			{
				// Flavor names are bound first. A rule without a source flavor hangs on the root
				// flavor, which applies when the element is null. Both flavors must be the
				// registered instances, and registering marks the rules unsorted so the next
				// ApplyGlueRules sorts them.
				rule.BindFlavorNames();

				if (rule.SourceFlavor == null)
				{
					rule.SourceFlavor = rootFlavor;
				}

				CheckFlavorRegistered(rule.SourceFlavor);
				CheckFlavorRegistered(rule.OutputFlavor);

				rule.SourceFlavor.Register(rule);
				rulesSorted = false;
				logger.Trace(()=>"Registered glue rule '" + rule.DisplayName + "'.");
			}
			catch (RanorexCoreException ex)
			{
				throw new RanorexCoreException(
					"Failed to register glue rule '" + rule.Name + "'.", ex);
			}
		}

		/// <summary>Registers an adapter type for a capability.</summary>
		/// <param name="capabilityName">The name of the capability.</param>
		/// <param name="adapterType">The type of the capability adapter class.</param>
		/// <exception cref="RanorexCoreException">The capability is not registered or the adapter type looks wrong.</exception>
		public void Register(string capabilityName, Type adapterType)
		{
			// The name is lower-cased before the check, so registration ignores the caller's
			// casing. The type is stored only after both checks pass, and a later registration for
			// the same name replaces it.
			capabilityName = capabilityName.ToLowerInvariant();

			try
			{
				if (!capabilities.ContainsKey(capabilityName))
				{
					throw new RanorexCoreException("Capability '" + capabilityName + "' is not registered.");
				}

				Adapter.AssertAdapterType(adapterType);
				logger.Trace(()=>"Registered adapter type '" + adapterType + "' for capability '" + capabilityName + "'.");
			}
			catch (RanorexCoreException ex)
			{
				throw new RanorexCoreException(
					"Failed to register adapter for '" + capabilityName + "'.", ex);
			}

			adapters[capabilityName] = adapterType;
		}

		internal Element CreateElement(
			Role role, IList<string> capabilityNames,
			string preferredCapName, FlavorElement flavorElement,
			Element parent, IDictionary<string, object> initialValues)
		{
			// Every name must be registered; the dictionary indexer throws for an unknown name.
			var caps = new Capability[capabilityNames.Count];
			for (int i = 0; i < capabilityNames.Count; i++)
			{
				caps[i] = capabilities[capabilityNames[i]];
			}

			// Without a preferred name, the role itself serves as the preferred capability.
			Capability preferredCap = (preferredCapName != null) ? capabilities[preferredCapName] : role;

			return new Element(parent, flavorElement, role, caps, preferredCap, initialValues);
		}

		internal IList<Element> ApplyGlueRules(Element element, bool includeRemotes = true)
		{
			// Sorts pending rules first, runs the Create rules into a fresh bucket, then numbers
			// the resulting children 0, 1, 2 in bucket order before returning them.
			SortGlueRules();

			var state = new GlueRuleExecutionStateImpl(element, LineageGlueRule.Action.Create);
			ApplyGlueRules(element, state, includeRemotes);

			int i = 0;
			foreach (var f in state.InternalBucket)
			{
				f.ChildIndex = i++;
			}

			return state.Bucket;
		}

		// this entry point is called from glue rules
		internal void ApplyGlueRules(Element element, GlueRuleExecutionStateImpl state, bool includeRemotes = true)
		{
			// Recursive entry point, also used for Replace passes. Every pass counts as engine
			// activity.
			lastTimeExecutingElementEngine = DateTime.UtcNow;
			state.SetSourceElement(element);

			// At the root, an active remote host becomes the only child and no rules run.
			if (includeRemotes && MakeRemoteHostTheCurrentRoot(element, state))
			{
				return;
			}

			foreach (var rule in GetApplicableRules(element, state))
			{
				try
				{
					// Cleared before each rule, so the Replace pass after a Create rule sees only
					// the elements that rule inserted.
					state.RecentlyInsertedElements.Clear();

					try
					{
						// Performance logging disablement is tested in PerformanceDataCollectorTest.ZeroProfilingImpactTest()
						var localRule = rule;
						using (Libs.PerformanceLogger.Performance.ThreadScope(20, "ElementEngine.ApplyGlueRules#Exec", _ => localRule.GetType().Name))
						{
							rule.Execute(state);
						}
					}
					catch (Exception ex) when (!IsThreadAbort(ex))
					{
						// Ignore exceptions in custom applications when enabling plugins
						Report.DebugException("Plugins", "LineageGlueRule '" + rule.Name + "' caused " + ex.GetType().Name + " on Execute.", ex);

						if (ex is ApplicationNotRespondingException) // Too late wait fails
							throw;
					}

					// The first Replace rule that fills the bucket ends the pass. After each
					// Create rule, its new elements go through the Replace rules.
					if (rule.ExecutionAction == LineageGlueRule.Action.Replace)
					{
						if (state.InternalBucket.Count > 0)
						{
							return; // abort later rules
						}
					}
					else if (rule.ExecutionAction == LineageGlueRule.Action.Create)
					{
						ApplyReplaceGlueRulesOnRecentlyInserted(element, state);
					}
					else
					{
						throw new InvalidOperationException("Unhandled " + nameof(LineageGlueRule.Action) + " type '" + rule.ExecutionAction + "'.");
					}
				}
				catch (InvalidOperationException ex)
				{
					// Only InvalidOperationExceptions thrown outside Execute reach here, because
					// the inner catch swallows them. They are tagged with the rule and element
					// before being rethrown.
					ex.Data["GlueRule"] = rule.ToString();
					ex.Data["Element"] = element.ToString();
					throw;
				}
			}
		}

		internal static bool IsThreadAbort(Exception ex)
		{
			// Walks the InnerException chain. An AggregateException ends the walk with the
			// recursive result over all of its inner exceptions, so an aggregate holding a
			// ThreadAbortException gives true.
			for (Exception e = ex; e != null; e = e.InnerException)
			{
				if (e is ThreadInterruptedException || e is ThreadAbortException)
					return true;
				if (e is AggregateException nestedEx)
				{
					foreach (var inner in nestedEx.InnerExceptions)
					{
						if (IsThreadAbort(inner))
							return true;
					}
					return false;
				}
			}
			return false;
		}

		private static void AddTechnologyLimitations(Element element)
		{
			// Evaluated on every root access, including a cached root, against the current display
			// scaling and OS version.
			if (DisplaySettings.AreScalingsDifferent())
			{
					element.Limitations.Add(TechnologyLimitation.Build(DpiLimitationName, LimitationTechnology, 
					                DpiLimitationMessage)
					       .Create());
			}

			if (HostMachineInformation.IsWindowVersionNT5x())
			{
				element.Limitations.Add(TechnologyLimitation.Build(WindowsXPLimitationName, LimitationTechnology, 
				           string.Format(CoreResourcesLimitationWarnings.UnsopportedOSLimitation, WindowsVersionXP))
								.Help(Utils.Help.HelpKeywords.LimitationSystemRequirements)
				       .Create());
			}
		}

		private Element GetRootElement(bool includeRemotes)
		{
			// Performance logging disablement is tested in PerformanceDataCollectorTest.ZeroProfilingImpactTest()
			using (Libs.PerformanceLogger.Performance.ThreadScope(20, "ElementEngine.RootElement"))
			{
				// Cached per cache session under a single key that does not include
				// includeRemotes, so whichever variant is built first is returned for both until
				// the session changes.
				Element result = CacheSessionContext.CurrentCacheSession[cacheId, "#rootElement"] as Element;
				if (result == null)
				{
					// The first element produced by the root rules becomes the root. With none,
					// the shared FallbackRoot is used.
					var roots = ApplyGlueRules(null, includeRemotes);
					if (roots.Count > 0)
					{
						result = roots[0];
					}
					else
					{
						result = FallbackRoot.Instance;
					}
					CacheSessionContext.CurrentCacheSession[cacheId, "#rootElement"] = result;
				}

				AddTechnologyLimitations(result);

				return result;
			}
		}

		private bool MakeRemoteHostTheCurrentRoot(Element element, GlueRuleExecutionState state)
		{
			// Applies only at the root level and only with the WebDriver feature flag enabled.
			if (FeatureFlags.WebDriver && element == null)
			{
				Opt<FlavorElement> hostRoot = RemotePluginService.Instance.GetActiveRemoteRootFlavorElement();
				if (hostRoot.HasValue)
				{
					state.AddElement(hostRoot.Value);
					return true;
				}
			}
			return false;
		}

		private IEnumerable<LineageGlueRule> GetApplicableRules(Element element, GlueRuleExecutionStateImpl state)
		{
			// Rules come from the source element's flavor, or from the root flavor for a null
			// element. A rule runs only if its action matches the pass, both of its flavors are
			// enabled and the state does not skip it.
			var ruleGroup = (element == null) ? rootFlavor.GlueRules : element.FlavorElement.Flavor.GlueRules;
			foreach (var rule in ruleGroup)
			{
				if (rule.ExecutionAction == state.Action &&
					rule.OutputFlavor.Enabled && rule.SourceFlavor.Enabled && !state.IsSkipped(rule))
				{
					yield return rule;
				}
			}
		}

		private void ApplyReplaceGlueRulesOnRecentlyInserted(Element element, GlueRuleExecutionStateImpl state)
		{
			var findAllNew = state.RecentlyInsertedElements;
			foreach (var newElement in findAllNew)
			{
				// Each new element gets its own Replace pass, starting with no replace state.
				ApplyReplaceGlueRulesOnSingleRecentlyInsertedElement(element, state, null, newElement);
			}
		}

		/// <summary>
		/// Repeats Replace passes on one inserted element. None keeps it. Remove deletes it from
		/// the parent bucket. Replace swaps it and loops again on the replacement, so replacements
		/// can chain. ReplaceByMany splices all results in at its position and recurses on each.
		/// Example: bucket [A,B,C] with B replaced by [X,Y] becomes [A,X,Y,C].
		/// </summary>
		private void ApplyReplaceGlueRulesOnSingleRecentlyInsertedElement(
			Element parentElement, GlueRuleExecutionStateImpl state,
			GlueRuleExecutionStateImpl replaceState, Element recentlyInsertedElement)
		{
			// The element's position is looked up once, on first need. A Replace keeps the same
			// slot, so the cached index stays valid.
			var getIndex = new Lazy<int>(
				() => state.InternalBucket.FindIndex(item => item == recentlyInsertedElement));

			Element element = recentlyInsertedElement;
			// Top-level calls get a fresh Replace state; recursive calls pass a copy with its own
			// bucket.
			replaceState = replaceState ?? new GlueRuleExecutionStateImpl(parentElement, LineageGlueRule.Action.Replace);
			while (true)
			{
				ApplyGlueRules(element, replaceState);
				switch (GetElementReplaceAction(replaceState))
				{
					case ReplaceAction.None:
						return;

					case ReplaceAction.Remove:
						state.InternalBucket.RemoveAt(getIndex.Value);
						return;

					case ReplaceAction.Replace:
						var replaceBy = replaceState.InternalBucket[0];
						element = replaceBy;
						state.InternalBucket[getIndex.Value] = replaceBy;
						// Cleared so the next loop round judges only the rules applied to the
						// replacement.
						replaceState.InternalBucket.Clear();
						break;

					case ReplaceAction.ReplaceByMany:
						state.InternalBucket.RemoveAt(getIndex.Value);

						var count = replaceState.InternalBucket.Count;
						for (int i = 0; i < count; i++)
						{
							var one = replaceState.InternalBucket[i];
							var newReplaceState = GlueRuleExecutionStateImpl.Copy(replaceState, GlueRuleCopyOptions.NewBucket);

							// Inserted at the original index plus i, so the replacements keep
							// their order in place of the removed element.
							state.InternalBucket.Insert(getIndex.Value + i, one);

							ApplyReplaceGlueRulesOnSingleRecentlyInsertedElement(parentElement, state, newReplaceState, one);
						}
						return;

					default:
						throw new InvalidOperationException("Unknown ReplaceAction '" + GetElementReplaceAction(replaceState) + "'.");
				}
			}
		}

		private enum ReplaceAction
		{
			None,
			Remove,
			Replace,
			ReplaceByMany,
		}

		/// <summary>
		/// An empty bucket means keep the element. A single null means remove it, a single element
		/// means replace it, and several entries mean split it, in which case none may be null.
		/// </summary>
		private static ReplaceAction GetElementReplaceAction(GlueRuleExecutionStateImpl replaceState)
		{
			int count = replaceState.InternalBucket.Count;
			if (count == 0) return ReplaceAction.None;

			if (count == 1)
			{
				return (replaceState.InternalBucket[0] != null) ? ReplaceAction.Replace : ReplaceAction.Remove;
			}

			foreach (var e in replaceState.InternalBucket)
			{
				if (e == null)
				{
					throw new InvalidOperationException(
						"Invalid " + nameof(GlueRuleExecutionState) + ": If item is to be removed without replacement, "
						+ "exactly one single 'null' element must be in the replacement list.");
				}
			}
			return ReplaceAction.ReplaceByMany;
		}

		internal void SortGlueRules()
		{
			// The lock stops two threads from sorting at once. The flag means sorting happens only
			// once per batch of registrations.
			lock (rulesSortedLockObject)
			{
				// Lock defeats double thread if traversal is a lazy initialization also done by ApplyGlueRules
				if (!rulesSorted)
				{
					rootFlavor.SortGlueRules();
					foreach (var flavor in flavors.Values)
					{
						flavor.SortGlueRules();
					}
					rulesSorted = true;
				}
			}
		}

		private void CheckFlavorRegistered(Flavor flavor)
		{
			// The root flavor is never in the dictionary and is always accepted.
			if (flavor == rootFlavor)
			{
				return;
			}

			Flavor storedFlavor;
			// The name must map to the very same instance; a different object with the same name
			// is rejected.
			if (flavors.TryGetValue(flavor.Name, out storedFlavor))
			{
				if (storedFlavor != flavor)
				{
					throw new RanorexCoreException("A different flavor is registered for name '" + flavor.Name + "'.");
				}
			}
			else
			{
				throw new RanorexCoreException("Flavor '" + flavor.Name + "' is not registered.");
			}
		}

		/// <summary>
		/// Holds the glue rules whose source flavor is null; it is kept apart from the flavors
		/// dictionary.
		/// </summary>
		private class RootFlavor : Flavor
		{
			public RootFlavor() : base("root", string.Empty)
			{
			}
		}

	}
}
