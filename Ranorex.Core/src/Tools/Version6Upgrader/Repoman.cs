/*
 * Defines repository XML node and attribute names for Version6Upgrader as string constants.
 */
namespace Ranorex.Tools.Version6Upgrader
{
    // Node and attribute names
    internal struct RepoNodeNames
    {
        /// <summary>
        /// Node names are lowercase, and RootFolder and BasePath join their words without
        /// separators.
        /// </summary>
        public const string Item       = "item";
        public const string Folder     = "folder";
        public const string AppFolder  = "appfolder";
        public const string Image      = "image";
        public const string RootFolder = "rootfolder";
        public const string BasePath   = "basepath";
    }

    internal struct RepoAttributeNames
    {
        /// <summary>
        /// Two different nodes use these two attributes, and only ImageName reuses the common
        /// "name" spelling.
        /// </summary>
        public const string ImageName      = "name";       // image folder node
        public const string CapabilityName = "capname";    // captured folder node
        public const string SearchTimeout  = "searchtimeout";
        public const string IsRooted       = "isrooted";
        public const string UseCache       = "usecache";
    }
}
