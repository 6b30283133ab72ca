/*
 * Settings sent with GetRoot: enabled features, log file path, log level.
 */
using System;

namespace Ranorex.DelphiInjector {
    [Serializable]
    public struct DelphiInjectInfo {
        public DelphiFeatureFlags FeatureFlags;
        public string LoggingPath;
        public int LogLevel;
    }
}
