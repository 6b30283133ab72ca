/*
 * Processor architecture of the Delphi application, 32-bit x86 or 64-bit x64.
 */
namespace Ranorex.DelphiInjector {
    public enum DelphiPlatform {
        X86,
        X64
    }
}
