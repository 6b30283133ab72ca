/*
 * Supplies the fixed cleanup targets for product 2: one roaming folder under the current user's
 * profile, one machine-wide folder, four registry key paths and four database names. Each call
 * returns a new list that the helper's removal steps walk item by item.
 */
using FensaVio;
using System;
using System.Collections.Generic;

namespace GRemovalTool
{
    class GSimRemovalInfo
    {
        public static List<string> GetAllFolders()
        {
            FileSystem _FileSystem = new FileSystem();
            _FileSystem.ActivateRanorexOutput = GRemovalToolHelper.ActivateRanorexOutput;
            List<string> folderList = new List<string>();

            string userPath = String.Empty;
            try
            {
                // A failure to read the profile path is only printed, and the list then holds just
                // the machine-wide folder.
                userPath = _FileSystem.GetCurrentUserPath();
                folderList.Add(System.IO.Path.Combine(userPath + @"\AppData\Roaming\G-SIM"));
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
            }



            folderList.Add(@"C:\ProgramData\G-SIM");
            

            return folderList;
        }

        /// <summary>
        /// The last two entries are subkeys of a key that product 1 deletes as a whole tree.
        /// </summary>
        public static List<string> GetAllRegistryKeys()
        {

            return new List<string>() { 
                @"SOFTWARE\Alvezo\GSIM",
                @"SOFTWARE\FS",
                @"SOFTWARE\Alvezo\Gng\GngMediaProcessor",
                @"SOFTWARE\Alvezo\Gng\GNGView"
            };
        }

        public static List<string> GetAllDatabases()
        {
            return new List<string>() { 
                "dbGSIM",
                "dbGSIM_Audit",
                "dbGSIM_State",
                "GSimSQLDB"
            };
        }
    }
}
