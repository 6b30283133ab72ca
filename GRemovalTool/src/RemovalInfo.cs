/*
 * Carries one removal request, filled from flags or console answers and read by every removal
 * step; the static table maps numeric IDs to product names.
 */
using System.Collections.Generic;

namespace GRemovalTool
{
    class RemovalInfo
    {
        ///GCore = 1 , GSim = 2
        public int ProductID { get; set; }

        public string ProductName { get; set; }

        public string ProductEnvironmentVariable { get; set; }

        /// <summary>
        /// Folder holding the uninstaller; it is also added to the folders deleted.
        /// </summary>
        public string ProductBasePath { get; set; }

        public bool IgnoreUninstallQuestion { get; set; }

        public bool RemoveAllFolders { get; set; }

        public bool RemoveAllRegistryKeys { get; set; }

        public bool RemoveSQLDatabase { get; set; }

        public string LogOutputPath { get; set; }


        /// <summary>
        /// Returns a new dictionary on each call; its IDs match the ones the helper switches on.
        /// </summary>
        public static Dictionary<int, string> GetProductList()
        {
            return new Dictionary<int, string>() { 
                {1, "G-Core"},
                {2, "G-Sim"}
            };
    }

}
}
