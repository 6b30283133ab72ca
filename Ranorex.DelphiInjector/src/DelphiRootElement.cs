using System;

namespace Ranorex.DelphiInjector {
    /// <summary>
    /// The root object of a Delphi application with the detected compiler version and technology.
    /// </summary>
    [Serializable]
    public class DelphiRootElement {
        public DelphiElement RootElement;
        public DelphiVersion Version;
        public DelphiTechnology Technology;
        public DelphiPlatform Platform;
        public DelphiPEHeaderInfo PEHeaderInfo;
    }
}
