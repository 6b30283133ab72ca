/*
 * Defines, through a fluent builder, the supported version range for the device service and for
 * the instrumentation library, then grades a reported version against one of them. DefineAs hands
 * out a fresh definition typed as IServiceCompat, so the caller must call ServiceIsCompatible
 * first; it returns ILibCompat, whose LibraryIsCompatible returns the full definition. Each step
 * stores a CompatibilityEntry holding an inclusive min/max range, a download link and message
 * templates. CheckCompatibility picks the entry for the requested component and returns at most
 * one finding: a beta warning, a too-high or too-low error, a not-latest info, or nothing.
 */
using System;
using System.Collections.Generic;
using Ranorex.Core.Remoting;
using Ranorex.Core.Utils.Help;

namespace Ranorex.Plugin.Mobile.Device.Compatibility
{
    internal interface ILibCompat
    {
        CompatibilityDefinition LibraryIsCompatible(Version min, Version max, string latestDownload, MessageTemplates messageTemplates);
    }

    internal interface IServiceCompat
    {
        ILibCompat ServiceIsCompatible(Version min, Version max, string latestDownload, MessageTemplates messageTemplates);
    }

    internal class CompatibilityDefinition
        : ILibCompat, IServiceCompat
    {
        public enum Component
        {
            Service = 0,
            InstrumentationLib = 1
        }

        public static readonly List<CompatibilityCheckError> NoCompatiblityErrors = new List<CompatibilityCheckError>();

        private static readonly Version IosServiceMaxVersion = new Version(0, 0, 0);

        private CompatibilityEntry libCompatibility;
        private CompatibilityEntry serviceCompatibility;

        /// <summary>
        /// Private so that instances come only from DefineAs, which forces the builder order.
        /// </summary>
        private CompatibilityDefinition()
        {
        }

        public static IServiceCompat DefineAs
        {
            get { return new CompatibilityDefinition(); }
        }

        /// <summary>
        /// Keeps only Error entries when at least one exists; otherwise it returns the source list
        /// itself, not a new list. Example: [Warning, Error, Info] gives [Error], and [Warning,
        /// Info] gives back the same list object.
        /// </summary>
        public static List<CompatibilityCheckError> RemoveWarningsIfThereAreErrors(List<CompatibilityCheckError> source)
        {
            var errors = new List<CompatibilityCheckError>();

            foreach (var error in source)
            {
                if (error.ErrorType == CompatibilityCheckError.ErrorTypes.Error)
                    errors.Add(error);
            }

            return errors.Count > 0 ? errors : source;
        }

        public IList<CompatibilityCheckError> CheckCompatibility(Version toCheck, string deviceName, string appName, Component checkedComponent,
            RemotePlatform platform)
        {
            // Any value other than Service selects the library entry. Both builder steps must have
            // run first, because the chosen entry is used without a null check.
            CompatibilityEntry compatibility = checkedComponent == Component.Service ? serviceCompatibility : libCompatibility;
       
            return CheckInternal(compatibility, toCheck, deviceName, appName);
        }

        /// <summary>
        /// Explicit implementation: each call replaces the stored service entry and returns this
        /// same object for the next builder step.
        /// </summary>
        ILibCompat IServiceCompat.ServiceIsCompatible(Version min, Version max, string latestDownload, MessageTemplates messageTemplates)
        {
            serviceCompatibility = new CompatibilityEntry(min, max, latestDownload, messageTemplates);
            return this;
        }

        /// <summary>
        /// Replaces the library entry and ends the chain by returning the concrete definition.
        /// </summary>
        CompatibilityDefinition ILibCompat.LibraryIsCompatible(Version min, Version max, string latestDownload, MessageTemplates messageTemplates)
        {
            libCompatibility = new CompatibilityEntry(min, max, latestDownload, messageTemplates);
            return this;
        }

        /// <summary>
        /// The tests run in a fixed order and each branch returns a single entry. Beta is tested
        /// before the range because a beta build lies above the maximum and would otherwise be
        /// reported as too high. With a range of 2.0.0 to 2.3.5: 2.3.7 gives a beta warning, 2.4.0
        /// a too-high error, 1.9.0 a too-low error, 2.1.0 a not-latest info, and 2.3.5 an empty
        /// list.
        /// </summary>
        private static IList<CompatibilityCheckError> CheckInternal(CompatibilityEntry ce, Version toCheck, string deviceName, string appName)
        {
            var errors = new List<CompatibilityCheckError>();

            var inCompatibilityRange = ce.ContainsVersion(toCheck);
            var isLatestVersion = ce.IsLatest(toCheck);

            // The beta warning carries no download link (null), unlike the two versioning results
            // below.
            if (ce.IsBetaVersion(toCheck))
            {
                errors.Add(new CompatibilityCheckError(CompatibilityCheckError.ErrorTypes.Warning,
                                                       ce.GetLimitationMsg(LimitationMessageType.IsBetaVersion, toCheck, deviceName, appName),
                                                         HelpKeywords.MobileBetaTesting.AbsoluteUrl, null));
                return errors;
            }

            if (!inCompatibilityRange)
            {
                // A null version is outside the range and not higher, so it is reported as too
                // low.
                var type = ce.IsHigher(toCheck) ? LimitationMessageType.DeviceVersionToHigh : LimitationMessageType.DeviceVersionToLow;
                errors.Add(new CompatibilityCheckError(CompatibilityCheckError.ErrorTypes.Error, ce.GetLimitationMsg(type, toCheck, deviceName, appName),
                                                       HelpKeywords.MobileTestingVersioning.AbsoluteUrl, ce.LatestDownload));
                return errors;
            }

            // Reached only for versions inside the range; any of them other than the exact maximum
            // gets an info with the latest download.
            if (!isLatestVersion)
            {
                errors.Add(new CompatibilityCheckError(CompatibilityCheckError.ErrorTypes.Info,
                                                       ce.GetLimitationMsg(LimitationMessageType.NotLatestDeviceVersion, toCheck, deviceName, appName),
                                                       HelpKeywords.MobileTestingVersioning.AbsoluteUrl, ce.LatestDownload));
            }

            return errors;
        }
    }

    /// <summary>
    /// One component's inclusive version range, plus the data needed to phrase messages about it.
    /// Every test returns false for a null version.
    /// </summary>
    internal class CompatibilityEntry
    {
        private readonly MessageTemplates messageTemplates;

        public CompatibilityEntry(Version min, Version max, string latestDownload, MessageTemplates messageTemplates)
        {
            MinCompatibleVersion = min;
            MaxCompatibleVersion = max;
            LatestDownload = latestDownload;
            this.messageTemplates = messageTemplates;
        }

        public string LatestDownload { get; private set; }

        private Version MinCompatibleVersion { get; set; }
        private Version MaxCompatibleVersion { get; set; }

        public bool ContainsVersion(Version version)
        {
            return version != null && version >= MinCompatibleVersion && version <= MaxCompatibleVersion;
        }

        public bool IsLatest(Version version)
        {
            return version != null && version == MaxCompatibleVersion;
        }

        public bool IsHigher(Version version)
        {
            return version != null && version > MaxCompatibleVersion;
        }

        /// <summary>
        /// A version counts as beta when it has the maximum's major and minor numbers but a higher
        /// build number; the revision is ignored. With a maximum of 1.2.3, 1.2.4 is beta and 1.3.0
        /// is not. Because System.Version reports an unset build as -1, a maximum of 1.2 makes
        /// 1.2.0 beta.
        /// </summary>
        public bool IsBetaVersion(Version version)
        {
            return version != null && version.Major == MaxCompatibleVersion.Major && version.Minor == MaxCompatibleVersion.Minor &&
                   version.Build > MaxCompatibleVersion.Build;
        }

        /// <summary>
        /// Passes the range bounds, the checked version, the names and the download link to the
        /// template as positional format arguments.
        /// </summary>
        public string GetLimitationMsg(LimitationMessageType msgType, Version version, string deviceName, string appName)
        {
            return messageTemplates.GetMessage(msgType, MinCompatibleVersion, MaxCompatibleVersion, version, deviceName, appName, LatestDownload);
        }
    }
}
