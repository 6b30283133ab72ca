/*
 * Gives typed access to the Azure DevOps integration's localized strings. A single ResourceManager
 * is created on the first read and then shared by every property. Each property looks up the
 * string whose key is spelled exactly like the property's own name, passing the shared Culture.
 * Nothing is cached except the manager, so each read performs a fresh lookup and sees the current
 * Culture. A key with no entry in the resources gives null rather than throwing.
 */
using System.Globalization;
using System.Resources;

namespace Ranorex.Integrations.ADO.Resources
{
    /// <summary>
    /// Has no instance members; callers use only the static properties.
    /// </summary>
    internal class ADOIntegrationResources
    {
        /// <summary>
        /// Stays null until ResourceManager is first read.
        /// </summary>
        private static ResourceManager resourceMan;

        /// <summary>
        /// The base name must match the embedded resource's namespace-qualified name in this
        /// assembly, or every lookup below fails to find its resources.
        /// </summary>
        internal static ResourceManager ResourceManager
        {
            get
            {
                // The manager is built lazily, so the assembly's resources are not touched until a
                // string is needed.
                if (resourceMan == null)
                    resourceMan = new ResourceManager("Ranorex.Integrations.ADO.Resources.ADOIntegrationResources", typeof(ADOIntegrationResources).Assembly);
                return resourceMan;
            }
        }

        /// <summary>
        /// Null unless set. GetString then falls back to the current thread's UI culture. Setting
        /// this value changes the language for every property below at once.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each accessor calls GetString on every read. A later change to Culture therefore applies
        /// to the next read without any reset.
        /// </summary>
        internal static string ADOConnected => ResourceManager.GetString("ADOConnected", Culture);
        internal static string ADOConnectedSuccess => ResourceManager.GetString("ADOConnectedSuccess", Culture);
        internal static string ADOConnectionSettings => ResourceManager.GetString("ADOConnectionSettings", Culture);
        internal static string ADOIntegration => ResourceManager.GetString("ADOIntegration", Culture);
        internal static string ADOIntegrationRemovalConfirmation => ResourceManager.GetString("ADOIntegrationRemovalConfirmation", Culture);
        internal static string ADOIntegrationRemoved => ResourceManager.GetString("ADOIntegrationRemoved", Culture);
        internal static string ADOMapperOpened => ResourceManager.GetString("ADOMapperOpened", Culture);
        internal static string ADOxRanorexNames => ResourceManager.GetString("ADOxRanorexNames", Culture);
        internal static string BulkUnmapComplete => ResourceManager.GetString("BulkUnmapComplete", Culture);
        internal static string ChangeConnectionConfirmation => ResourceManager.GetString("ChangeConnectionConfirmation", Culture);
        internal static string ConfigureLocalTestCaseDir => ResourceManager.GetString("ConfigureLocalTestCaseDir", Culture);
        internal static string ConfirmBulkUnmap => ResourceManager.GetString("ConfirmBulkUnmap", Culture);
        internal static string ConfirmUnmap => ResourceManager.GetString("ConfirmUnmap", Culture);
        internal static string ConnectionFailedTitle => ResourceManager.GetString("ConnectionFailedTitle", Culture);
        internal static string ConnectionTestRequired => ResourceManager.GetString("ConnectionTestRequired", Culture);
        internal static string ConnectionTestRequiredInfo => ResourceManager.GetString("ConnectionTestRequiredInfo", Culture);
        /// <summary>
        /// Error, Success and Warning are looked up exactly like the other keys. Their names only
        /// suggest generic captions.
        /// </summary>
        internal static string Error => ResourceManager.GetString("Error", Culture);
        internal static string ErrorLoadingFile => ResourceManager.GetString("ErrorLoadingFile", Culture);
        internal static string ErrorLoadingMappings => ResourceManager.GetString("ErrorLoadingMappings", Culture);
        internal static string ErrorLoadingTests => ResourceManager.GetString("ErrorLoadingTests", Culture);
        internal static string ErrorOpeningMapper => ResourceManager.GetString("ErrorOpeningMapper", Culture);
        internal static string ErrorSavingMappings => ResourceManager.GetString("ErrorSavingMappings", Culture);
        /// <summary>
        /// The stored text is returned as is. Nothing here fills in placeholders, so any formatting
        /// is left to the caller.
        /// </summary>
        internal static string ErrorWithMessage => ResourceManager.GetString("ErrorWithMessage", Culture);
        internal static string FolderNotFound => ResourceManager.GetString("FolderNotFound", Culture);
        internal static string LoadMappingQuestion => ResourceManager.GetString("LoadMappingQuestion", Culture);
        internal static string LoadWarning => ResourceManager.GetString("LoadWarning", Culture);
        internal static string MappingAdded => ResourceManager.GetString("MappingAdded", Culture);
        internal static string MappingRemoved => ResourceManager.GetString("MappingRemoved", Culture);
        internal static string MappingUpdated => ResourceManager.GetString("MappingUpdated", Culture);
        internal static string MappingsSaved => ResourceManager.GetString("MappingsSaved", Culture);
        internal static string MissingRequiredFieldInfo => ResourceManager.GetString("MissingRequiredFieldInfo", Culture);
        internal static string MissingRequiredFields => ResourceManager.GetString("MissingRequiredFields", Culture);
        internal static string OpenMapperConfirmation => ResourceManager.GetString("OpenMapperConfirmation", Culture);
        internal static string PreExistingConnection => ResourceManager.GetString("PreExistingConnection", Culture);
        internal static string SaveMappings => ResourceManager.GetString("SaveMappings", Culture);
        internal static string SelectMappingFile => ResourceManager.GetString("SelectMappingFile", Culture);
        /// <summary>
        /// An entry missing from the resources comes back as null. UI code that displays it
        /// directly would show an empty caption.
        /// </summary>
        internal static string Success => ResourceManager.GetString("Success", Culture);
        internal static string SuccessfullyMapped => ResourceManager.GetString("SuccessfullyMapped", Culture);
        internal static string SuccessfullyRemapped => ResourceManager.GetString("SuccessfullyRemapped", Culture);
        internal static string TestConnectionFailed => ResourceManager.GetString("TestConnectionFailed", Culture);
        internal static string UnauthorizedAPI => ResourceManager.GetString("UnauthorizedAPI", Culture);
        internal static string UnmapAllConfirmation => ResourceManager.GetString("UnmapAllConfirmation", Culture);
        internal static string UnmapAllSuccess => ResourceManager.GetString("UnmapAllSuccess", Culture);
        internal static string UnmapComplete => ResourceManager.GetString("UnmapComplete", Culture);
        internal static string UnmapConfirmation => ResourceManager.GetString("UnmapConfirmation", Culture);
        internal static string UnmapSelectedConfirmation => ResourceManager.GetString("UnmapSelectedConfirmation", Culture);
        internal static string Warning => ResourceManager.GetString("Warning", Culture);
        internal static string WishToSaveMappings => ResourceManager.GetString("WishToSaveMappings", Culture);
        /// <summary>
        /// The lookup key keeps the XAML_ prefix and matches the property name. If one is renamed
        /// without the other, the lookup returns null.
        /// </summary>
        internal static string XAML_ChangeConnection => ResourceManager.GetString("XAML_ChangeConnection", Culture);
    }
}
