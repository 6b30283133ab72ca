/*
 * Holds which Embarcadero language, if known, built the application.
 */
using System;

namespace Ranorex.DelphiInjector {
    [Serializable]
    public struct DelphiPEHeaderInfo {
        public EmbarcaderoLanguage LanguageVersion;
    }
}
