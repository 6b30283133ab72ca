/*
 * Collects the option keys for iOS instrumentation: each option has a long lowercase name and a
 * short alias, and most also have a help text describing the expected value. Because these are
 * const strings, their values are copied into each calling assembly at compile time, so changing a
 * key only takes effect in callers once they are rebuilt.
 */
namespace Ranorex.Core.Remoting
{
  internal static class IosInstrumentationArgs
  {
    /// <summary>
    /// Each short alias here differs from every other, as does each long name; a new option needs
    /// keys that keep this, or two options would share a key.
    /// </summary>
    public const string ExitOnSuspend = "exitonsuspend";
    public const string ExitOnSuspendShort = "eos";
    public const string ExitOnSuspendHelp = "When set to true, the PList will be modified, so that the application terminates on suspend.";

    public const string KeyPath = "keypath";
    public const string KeyPathHelp = "The path to the p12 key file (*.p12).";
    public const string KeyPathShort = "k";

    public const string Password = "password";
    public const string PasswordHelp = "The password for the p12 key file.";
    public const string PasswordShort = "pw";

    public const string ProvisionPath = "provisionpath";
    public const string ProvisionPathHelp = "The path to the embedded mobile provision file (*.mobileprovision).";
    public const string ProvisionPathShort = "pp";

    /// <summary>
    /// Unlike most options here, this one and Resign have no help text constant.
    /// </summary>
    public const string SkipInstrumentation = "skipinstrumentation";
    public const string SkipInstrumentationShort = "si";

    public const string EntitlementsPath = "entitlementspath";
    public const string EntitlementsPathShort = "ep";
    public const string EntitlementsPathHelp = "The path to optional entitlement customized file. Look for codesign entitlements file usage for more details.";

    public const string CodeDirectoryVersion = "codedirectoryversion";
    public const string CodeDirectoryVersionShort = "cd";
    public const string CodeDirectoryVersionHelp = "Code Directory Version for IPA";

    public const string PickerCapacity = "pickercapacity";
    public const string PickerCapacityShort = "pc";
    public const string PickerCapacityHelp = "set the maximum number of picker list items";

    public const string CustomInstrumentedIpaFileLocation = "custominstrumentedipafilelocation";
    public const string CustomInstrumentedIpaFileLocationShort = "cip";
    public const string CustomInstrumentedIpaFileLocationHelp = "set custom path for instrumented IPA files";

    public const string CollectionCapacity = "collectioncapacity";
    public const string CollectionCapacityShort = "cc";
    public const string CollectionCapacityHelp = "set the maximum number of Collection list items";

    /// <summary>
    /// Declared internal rather than public, unlike the other keys.
    /// </summary>
    internal const string Resign = "resign";
    internal const string ResignShort = "rs";
  }
}
