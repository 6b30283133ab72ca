/*
 * Language that built the application; Unknown when it cannot be told.
 */
namespace Ranorex.DelphiInjector {
    public enum EmbarcaderoLanguage {
        Unknown,
        Delphi,
        CPlusPlusBuilder
    }
}
