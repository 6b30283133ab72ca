/*
 * Supplies the fixed cleanup targets for product 1: two folders under the current user's profile,
 * one machine-wide folder, two registry key paths and one database name. Each call returns a new
 * list, which the helper's removal steps walk item by item.
 */
using FensaVio;
using System;
using System.Collections.Generic;

namespace GRemovalTool
{
    class GCoreRemovalInfo
    {
        public static List<string> GetAllFolders()
        {
            FileSystem _FileSystem = new FileSystem();
            _FileSystem.ActivateRanorexOutput = GRemovalToolHelper.ActivateRanorexOutput;
            List<string> folderList = new List<string>();

            string userPath = String.Empty;
            try
            {
                // If the profile path cannot be read, both per-user folders are skipped and only
                // the machine-wide folder is returned.
                userPath = _FileSystem.GetCurrentUserPath();
                folderList.Add(System.IO.Path.Combine(userPath + @"\AppData\Local\Selvilix_GmbH"));
                folderList.Add(System.IO.Path.Combine(userPath + @"\AppData\Local\G-CORE"));
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            
            folderList.Add(@"C:\ProgramData\Gng");

            return folderList;
        }

        public static List<string> GetAllRegistryKeys()
        {

            return new List<string>() { 
                @"SOFTWARE\Alvezo\Gng",
                @"SOFTWARE\Alvezo\VCA"
            };
        }

        public static List<string> GetAllDatabases()
        {
            return new List<string>() { 
                "GSqlDB"
            };
        }
}
}
