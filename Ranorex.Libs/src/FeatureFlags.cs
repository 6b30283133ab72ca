using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Ranorex.Core.Utils;
using Ranorex.Libs.Extensions.Internal;

namespace Ranorex.Libs
{
    [AttributeUsage(AttributeTargets.Property)]
    public class InRanorexDomain : Attribute
    {
        public bool Value { get; set; }
    }

    internal static class FeatureFlags
    {
        public static readonly string OptionalFile = "FeatureFlags.config";

        public static IEnumerable<string> Names
        {
            get
            {
                return AllFeatureFlags.Select(ToString);
            }
        }

        static bool isInitialized = false;
        static readonly BindingFlags StaticProperties = BindingFlags.IgnoreCase | BindingFlags.Static | BindingFlags.Public;

        static IEnumerable<PropertyInfo> AllFeatureFlags
        {
            get
            {
                return typeof(FeatureFlags)
                    .GetProperties(StaticProperties)
                    .Where(p => p.PropertyType == typeof(bool));
            }
        }

        /// <summary>
        /// This will initialize the FeatureFlags class and load all the feature flags that
        /// were set from the feature flag config file and the commandline arguments.
        /// </summary>
        public static bool TryDefaultInitializationIfNotAlreadyInitialized()
        {
            if (isInitialized)
            {
                // If this function was already called, subsequent calls to this function have no
                // effect. Feature Flags should usually not be undone during runtime.
                return true;
            }
            return TryDefaultInitialization();
        }

        /// <summary>
        /// This will initialize the FeatureFlags class and load all the feature flags that
        /// were set from the feature flag config file and the commandline arguments.
        /// This will always reinitialize all feature flags!
        /// </summary>
        public static bool TryDefaultInitialization()
        {
            isInitialized = true;

            var configFilesFeatureFlags =

                // The feature flag config file is read from the directory of the executing assembly
                // and from the current directory.

                // Feature flag config file in the directory of the executing assembly.
                TryLoadFile(
                           Try(() => Path.Combine(
                               Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                               OptionalFile),
                               null))

               // Feature flag config file in the current directory
               .Concat(
                TryLoadFile(OptionalFile));

            var commandLineFeatureFlags =
                Try(() => Environment.GetCommandLineArgs(), Enumerable.Empty<string>());

            return FromParameters(
                        configFilesFeatureFlags.Concat(
                            commandLineFeatureFlags)
                        );
        }

        // this is internally used to bootstrap the feature flags that we in turn depend on.
        static readonly Func<string, string> RemoveLeadingSlash =
            f => f.StartsWith("/") ? f.Remove(0, 1) : f;

        // This check feels a little like shooting sparrows
        // with cannons, but I want to be sure that we don't
        // have nasty surprises lurking somewhere in the code
        // whenever handling the FF's bool.
        internal static bool IsVCRedistLoadingInAutRequired
        {
            get
            {
                return RanorexEnvironment.IsRanorexRuntime || ForceInjectionVcRedistLoading;
            }
        }

        public static bool FromParameters(IEnumerable<string> p)
        {
            try
            {
                var tag = "FeatureFlags:";
                p.Select(RemoveLeadingSlash)
                 .Where(f => f.StartsWith(tag, StringComparison.OrdinalIgnoreCase))
                 .SelectMany(f => f.Substring(tag.Length).Split(';'))
                 .ForAll(SetFlag);

                StartOverrideIfInRanorexDomain();

                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool HasValue(string name, bool expected)
        {
            var p = typeof(FeatureFlags).GetProperty(name, StaticProperties);
            if ((p != null ? p.PropertyType : null) == typeof(bool))
            {
                return ((bool)p.GetValue(null, null)) == expected;
            }
            throw new ArgumentException("FeatureFlag " + name + " does not exist.");
        }

        static string ToString(PropertyInfo p)
        {
            return string.Format("{0} = {1}", p.Name, p.GetValue(null, null));
        }


        static void SetAllTo(bool value)
        {
            AllFeatureFlags.ForAll(f => f.SetValue(null, value, null));

        }

        static void SetFlag(string f)
        {
            var val = !f.StartsWith("!");
            var name = f.TrimStart('!');

            if (string.Compare(name, "all", StringComparison.OrdinalIgnoreCase) == 0)
            {
                SetAllTo(val);
            }
            else
            {
                var p = typeof(FeatureFlags).GetProperty(name, StaticProperties);
                if ((p != null ? p.PropertyType : null) == typeof(bool))
                {
                    p.SetValue(null, val, null);
                }
            }
        }

        static void StartOverrideIfInRanorexDomain()
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    // if we are in the Ranorex domain, we would like to
                    // use all available syncnativecalls mechanisms.
                    if (NetworkDomainUtil.IsInDomain("ranorex"))
                    {
                        AllFeatureFlags.ForAll(
                            prop => SetFromAttribute(prop));
                    }
                }
                catch (Exception)
                {
                }
            });
        }

        static void SetFromAttribute(PropertyInfo prop)
        {
            prop.GetCustomAttributes(false)
                .OfType<InRanorexDomain>()
                .ForAll(attr => prop.SetValue(null, attr.Value, null));
        }

        static T Try<T>(Func<T> fn, T errorVal)
        {
            try
            {
                return fn();
            }
            catch
            {
                return errorVal;
            }
        }

        static IEnumerable<string> TryLoadFile(string filename)
        {
            return Try(
                () =>
                {
                    if (!File.Exists(filename)) { return Enumerable.Empty<string>(); }
                    return File.ReadAllLines(filename);
                }, Enumerable.Empty<string>());
        }

        public static bool SolutionSettings { get; set; } = true;
        public static bool Telemetry { get; set; } = true;
        public static bool WpfAssemblyResolverBasePath { get; set; } = false;
        public static bool CefPlugin { get; set; } = true;
        public static bool CefPluginTcpCloser { get; set; } = false;
        public static bool WebDriver { get; set; } = true;
        public static bool WebDriverPerformanceLogging { get; set; } = false;
        public static bool TestManagementIntegration { get; set; } = true;
        public static bool DisallowConfigurationConflicts { get; set; } = false;
        public static bool FunctionExecutionWithTimeout { get; set; } = true;
        public static bool ForceInjectionVcRedistLoading { get; set; } = false;
        public static bool PreferClr20RuntimeInjection { get; set; } = false;
        public static bool MultipleTestSuites { get; set; } = true;
        public static bool TurnOffTheLights { get; set; } = true;
        public static bool ThemedScroll { get; set; } = true;
        public static bool ShowFullJUnitReportInfo { get; set; } = false;
        public static bool OmniSharpBackend { get; set; } = false;
        public static bool OmniSharpEditing { get; set; } = false;
    }
}
