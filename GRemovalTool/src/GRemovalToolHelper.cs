/*
 * Runs one removal pass per StartRemoving call, and Main repeats the call while it returns 0. Each
 * pass builds a new RemovalInfo from the command line and falls back to console prompts when no -p
 * product was given. It then runs the uninstaller, waits for the product's services to disappear,
 * and deletes the chosen folders, registry keys and databases. Fields carry state across passes:
 * _ExitCode decides whether the loop continues, _ProductArgumentTaken limits -p to one pass, and
 * _Result buffers messages for the optional log file.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Threading;
using FensaVio;
using System.IO;

namespace GRemovalTool
{ 
    internal class GRemovalToolHelper
    {
        private SQLServerHelper _SqlServerHelper = new SQLServerHelper();
        private Services _Services = new Services();
        private Application _Application = new Application();
        private FileSystem _FileSystem = new FileSystem();
        private RegistryHelper _RegistryHelper = new RegistryHelper();
        
        /// <summary>
        /// Messages gathered by MessageOutput while logging is on; emptied at the start of each
        /// pass and written out by WriteListToFile.
        /// </summary>
        List<string> _Result;
        bool _LogResult;
        /// <summary>
        /// Set by -o and never reset, so it applies to every later pass and makes a confirmed
        /// removal end the program.
        /// </summary>
        bool _RunOnce;
        /// <summary>
        /// Set by -w, but the console answer overwrites it in any pass where the product was not
        /// chosen with -p.
        /// </summary>
        bool _RestartDevice;
        /// <summary>
        /// Reset at each argument scan and set only when a -p with a number was taken; while true,
        /// every console question except the uninstall confirmation is skipped.
        /// </summary>
        bool _CommandlineParameterSet;
        /// <summary>
        /// Set after the first argument scan and never cleared.
        /// </summary>
        bool _ProductArgumentTaken;
        /// <summary>
        /// 0 lets Main start another pass, -1 ends the program with exit code 0, and 99 ends it as
        /// a failure; the value survives between passes.
        /// </summary>
        int _ExitCode;

        /// <summary>
        /// Static so that the product info classes can copy it into the FileSystem helpers they
        /// create themselves; -x sets it.
        /// </summary>
        public static bool ActivateRanorexOutput = false;
        

        /// <summary>
        /// Order for removing a product: 
        /// 1. run uninstaller
        /// 2. check for running services
        /// 3. delete all folders
        /// 4. delete all registry keys
        /// 5. delete all databases
        /// 6. write log file
        /// 7. ask for device restart
        /// </summary>
        public int StartRemoving()
        {
            // A new request each pass, so only state held in fields carries over from the previous
            // pass.
            RemovalInfo productInfo = new RemovalInfo();
            _SqlServerHelper.ActivateRanorexOutput = ActivateRanorexOutput;
            _FileSystem.ActivateRanorexOutput = ActivateRanorexOutput;
            _Application.ActivateRanorexOutput = ActivateRanorexOutput;
            _Services.ActivateRanorexOutput = ActivateRanorexOutput;
            _RegistryHelper.ActivateRanorexOutput = ActivateRanorexOutput;


            // Reused from earlier passes; clearing it means each log file holds only the current
            // pass.
            if (_Result == null)
            {
                _Result = new List<string>();
            }
            else
            {
                _Result.Clear();
            }

            // Clearing can throw when console output is redirected, so a failure is only reported.
            try
            {
                Console.Clear();
            }
            catch
            {
                MessageOutput("Console Clear not possible");
            }
            
            // Arguments are re-parsed on every pass, but -p counts on the first pass only: later
            // passes ask for the product, so the same product is not removed again and again.
            productInfo = CallStartParams(productInfo);

            // Without a -p product, console prompts choose the product and what to delete.
            if (!_CommandlineParameterSet)
            {
                productInfo = GetProductInformation(productInfo);
            }

            // Skipped when the user typed X (_ExitCode -1) or no product name was resolved; the
            // second case falls through to the retry message below.
            if (_ExitCode != -1 && !String.IsNullOrEmpty(productInfo.ProductName))
            {
                MessageOutput(String.Format("This will uninstall {0} from your system", productInfo.ProductName));
                MessageOutput("Type (y) to proceed or (n) to abort");

                // -i skips the confirmation. Otherwise only y or Y continues; any other answer
                // ends the pass, and with exit code 0 Main starts another.
                if (productInfo.IgnoreUninstallQuestion || CheckYesNo(Console.ReadLine()))
                {
                    MessageOutput("--------------------------------------------------------------------------------------------------------");
                    MessageOutput(String.Format("Uninstalling {0}", productInfo.ProductName));

                    // A failed uninstaller call does not stop the cleanup that follows.
                    if (UninstallProduct(productInfo))
                    {
                        MessageOutput(String.Format("Removed {0} by uninstaller", productInfo.ProductName));
                    }
                    else
                    {
                        MessageOutput(String.Format("Could not uninstall {0} from your system. Maybe it is already removed.", productInfo.ProductName));
                    }

                    MessageOutput("Checking if all services are removed. This may take up to 60 seconds");
                    // Folders, keys and databases are touched only once no matching service
                    // remains. Otherwise the pass records 99, which ends Main's loop after the log
                    // and restart steps.
                    if (WaitForServicesToBeRemoved(productInfo.ProductName,60))
                    {
                        MessageOutput("All services removed.");
                        if (productInfo.RemoveAllFolders)
                        {
                            MessageOutput("--------------------------------------------------------------------------------------------------------");
                            MessageOutput("Removing folders");
                            if (RemoveAllFolders(productInfo))
                            {
                                MessageOutput("Removed all folders");
                            }
                            else
                            {
                                MessageOutput("Could not remove one or more folders");
                            }
                        }

                        if (productInfo.RemoveAllRegistryKeys)
                        {
                            MessageOutput("--------------------------------------------------------------------------------------------------------");
                            MessageOutput("Removing registry keys");
                            if (RemoveAllRegistryKeys(productInfo))
                            {
                                MessageOutput("Removed all registry key");
                            }
                            else
                            {
                                MessageOutput("Could not remove one or more registry keys");
                            }
                        }

                        if (productInfo.RemoveSQLDatabase)
                        {
                            MessageOutput("--------------------------------------------------------------------------------------------------------");
                            MessageOutput("Deleting SQLdatabases");
                            if (RemoveSqlDatabase(productInfo))
                            {
                                MessageOutput("Removed all databases");
                            }
                            else
                            {
                                MessageOutput("Could not remove one or more databases");
                            }
                        }
                    }
                    else
                    {
                        MessageOutput("Some of the services are still running. Uninstall them manually or restart to try again.");
                        _ExitCode = 99;
                    }

                    // Written before the restart question, so the restart messages and any later
                    // output do not reach the file.
                    if (_LogResult)
                    {
                        WriteListToFile(_Result, productInfo.LogOutputPath);
                    }

                    MessageOutput("To finish uninstall you have to restart the operating system. Type (y) to restart Windows or (n) to continue.");
                    
                    // With a -p product, the -w flag alone decides the restart.
                    if (!_CommandlineParameterSet) 
                    {
                        _RestartDevice = CheckYesNo(Console.ReadLine());
                    }

                    if (_RestartDevice)
                    {
                        try
                        {
                            // Schedules a forced reboot after 30 seconds; the ReadLine only holds
                            // the window open until Enter.
                            _Application.StartAppWithArguments("shutdown", "-r -f -t 30");
                            MessageOutput("Device will restart in 30 seconds");
                            Console.ReadLine();

                            // Turns a successful pass into -1 so that Main stops looping instead
                            // of starting another pass while the reboot is pending.
                            if (_ExitCode == 0) 
                            {
                                _ExitCode = -1;
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageOutput(ex.Message);
                            Console.ReadLine();
                            _ExitCode = 99;
                        }
                    }

                    // With -o the pass ends here after a 10-second pause; 0 becomes -1 so that
                    // Main exits with 0 instead of looping.
                    if (_RunOnce)
                    {
                        MessageOutput("Application will close in 10 seconds!");
                        Thread.Sleep(10000);
                        if (_ExitCode == 0)
                        {
                            _ExitCode = -1;
                        }
                        return _ExitCode;
                    }
                }
            }
            else if (_ExitCode != -1)
            {
                // Reached when no product name was resolved and the user did not choose exit; the
                // pass returns 0, so Main shows the prompt again.
                MessageOutput("Could not find product key. Press enter to try again.");
                Console.ReadLine();
            }

            // Any nonzero code stops Main's loop, and 0 starts another pass.
            if (_ExitCode != 0)
            {
                return _ExitCode;
            }


            return 0;
        }

        /// <summary>
        /// Every user-facing line goes through here so it can also be captured for the log; nothing
        /// is captured until -l has been parsed.
        /// </summary>
        private void MessageOutput(string output)
        {
            Console.WriteLine(output);
            if (_LogResult)
            {
                if (_Result == null)
                {
                    _Result = new List<string>();
                }
                _Result.Add(output);
            }
        }

        /// <summary>
        /// Printed when -? appears; any other flags on the same command line are still applied.
        /// </summary>
        private void HelpOutput()
        {
            MessageOutput("You can start this app with following parameters");
            MessageOutput("-? you saw right now what it means :-) ");
            MessageOutput("-p to select a product to uninstall. 1 G-Core, 2 G-Sim");
            MessageOutput("-o to leave application after one run");
            MessageOutput("-l to write result to file - standard C:\\Log\\ or attach own path");
            MessageOutput("-i to ignore 'Sure to uninstall' question");
            MessageOutput("-f to delete all folders");
            MessageOutput("-r to remove all registry settings");
            MessageOutput("-d to remove SQL databases");
            MessageOutput("-w to to restart Windows after uninstall");
            MessageOutput("Sample: GRemovalTool -p 2 -f -r -d -i -o" + System.Environment.NewLine);
        }

        /// <summary>
        /// Writes the collected messages only when a path is given; an empty or null path writes
        /// nothing.
        /// </summary>
        private void WriteListToFile(List<string> resultList, string outputPath)
        {
            // The timestamp gives each run its own file name, in the order year, day, month, then
            // time.
            string fileName = String.Format("FileCheckResult_{0}.txt", DateTime.Now.ToString("yyyy-dd-M--HH-mm-ss"));

            if (!String.IsNullOrEmpty(outputPath))
            {
                // The file name is appended directly to the path, so a trailing separator is
                // ensured first.
                if (!outputPath.EndsWith("\\"))
                {
                    outputPath += "\\";
                }
                try
                {
                    // If a file with the same name already exists, nothing is written.
                    if (!File.Exists(outputPath + fileName))
                    {
                        try
                        {
                            if (!Directory.Exists(outputPath))
                            {
                                Directory.CreateDirectory(outputPath);
                            }

                            // Entries are appended one line at a time; the success message below
                            // is added to the list after this loop, so it is printed but not
                            // included in the file.
                            foreach (string entry in resultList)
                            {
                                File.AppendAllText(outputPath + fileName, entry + Environment.NewLine);
                            }
                            MessageOutput(String.Format("Log written to {0}", outputPath + fileName));
                        }
                        catch (Exception ex)
                        {
                            MessageOutput(ex.Message);
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageOutput(ex.Message);
                }
            }
        }

        /// <summary>
        /// Scans every argument in order, so flags may appear anywhere and a repeated flag is
        /// applied again. Each recognised flag is echoed through MessageOutput. If a product was
        /// taken, the request is marked as coming from the command line.
        /// </summary>
        private RemovalInfo CallStartParams(RemovalInfo info)
        {
            bool foundExistingProduct = false;
            int parsedProductID;

            if (info == null)
            {
                info = new RemovalInfo();
            }

            //Checks Commandline arguments
            _CommandlineParameterSet = false;
            // Element 0 is the program path, which matches no flag.
            string[] arguments = System.Environment.GetCommandLineArgs(); ;
            for (int i = 0; i < arguments.Length; i++)
            {
                if (!_ProductArgumentTaken && arguments[i] == "-p" && i + 1 < arguments.Length && int.TryParse(arguments[i + 1], out parsedProductID))
                {
                    // -p is only taken when it is followed by a number.
                    switch (arguments[i + 1])
                    {
                        // ProductID is set only for the exact text 1 or 2. Any other number leaves
                        // it at 0 and the name lookup returns empty. Because the product still
                        // counts as found, the prompts are skipped and the pass ends with the
                        // retry message.
                        case "1":
                            info.ProductID = Convert.ToInt32(arguments[i + 1]);
                            break;
                        case "2":
                            info.ProductID = Convert.ToInt32(arguments[i + 1]);
                            break;
                    }
                    info.ProductName = GetProductNameByID(Convert.ToInt32(arguments[i + 1]));
                    // Reads the install folder from the product's environment variable so the
                    // uninstaller can be found without asking.
                    GetBasePath(info);
                    MessageOutput(String.Format( "Set following parameter {0} to remove {1}", arguments[i], info.ProductName));
                    foundExistingProduct = true;
                }
                if (arguments[i] == "-f")
                {
                    info.RemoveAllFolders = true;
                    MessageOutput(String.Format("Set following parameter {0} to remove all folders", arguments[i]));
                }

                if (arguments[i] == "-r")
                {
                    info.RemoveAllRegistryKeys = true;
                    MessageOutput(String.Format("Set following parameter {0} to remove all registry keys", arguments[i]));
                }

                if (arguments[i] == "-d")
                {
                    info.RemoveSQLDatabase = true;
                    MessageOutput(String.Format("Set following parameter {0} to remove all databases", arguments[i]));
                }

                if (arguments[i] == "-i")
                {
                    info.IgnoreUninstallQuestion = true;
                    MessageOutput(String.Format("Set following parameter {0} to ignore uninstall question", arguments[i]));
                }

                if (arguments[i] == "-o")
                {
                    _RunOnce = true;
                    MessageOutput(String.Format("Set following parameter {0} to close after uninstalling", arguments[i]));
                }

                if (arguments[i] == "-w")
                {
                    _RestartDevice = true;
                    MessageOutput(String.Format("Set following parameter {0} to restart device after uninstalling", arguments[i]));
                }

                if (arguments[i] == "-x")
                {
                    ActivateRanorexOutput = true;
                    MessageOutput(String.Format("Set following parameter {0} to log Ranorex output", arguments[i]));
                }

                if (arguments[i] == "-l")
                {
                    _LogResult = true;
                    // The next argument is used only if it exists and is a rooted path. For
                    // example, -l D:\Logs uses it, while -l -f falls back to the default and -f is
                    // still applied on the next iteration.
                    if (arguments.Count() - 1 >= (i + 1) && Path.IsPathRooted(arguments[i + 1]))
                    {
                        info.LogOutputPath = arguments[i + 1];
                    }
                    else
                    {
                        info.LogOutputPath = @"C:\Log\";
                        MessageOutput(String.Format("Set log output path to {0} due to given path was invalid or empty", info.LogOutputPath));
                    }
                    MessageOutput(String.Format("Activated log outputs to {0} due to {1} is set. ", info.LogOutputPath, arguments[i]));
                }

                if (arguments[i] == "-?")
                {
                    HelpOutput();
                }
            }

            _ProductArgumentTaken = true;
            if (foundExistingProduct)
            {
                _CommandlineParameterSet = true;
                MessageOutput("--------------------------------------------------------------------------------------------------------");
                MessageOutput(String.Format("Starting test for following product: {0}", info.ProductName));
                MessageOutput("--------------------------------------------------------------------------------------------------------");
            }
            return info;
        }

        /// <summary>
        /// Maps the product menu answer to an ID. All digits gives that number; x or X sets
        /// _ExitCode to -1 and returns -1; empty or other text returns -1 with _ExitCode 0 so Main
        /// asks again. For example, 2 gives 2, 7 gives 7 (rejected later by the name lookup), and
        /// 2a gives -1.
        /// </summary>
        private int CheckInput(string input)
        {
            int output = 0;
            if (!String.IsNullOrEmpty(input) && input.All(char.IsDigit))
            {
                output = Convert.ToInt32(input);
            }
            else if (!String.IsNullOrEmpty(input) && input.ToLower() == "x")
            {
                return _ExitCode = -1;
            }
            else if (String.IsNullOrEmpty(input))
            {
                MessageOutput("Enter a valid value");
                _ExitCode = 0;
                output = -1;
            }
            else
            {
                MessageOutput("Enter a valid value");
                _ExitCode = 0;
                output = -1;
            }
            return output;
        }

        /// <summary>
        /// Case-insensitive; only y yields true. Empty input, null from a closed console, n and any
        /// other text all yield false, the last with a message.
        /// </summary>
        private bool CheckYesNo(string input)
        {
            if (!String.IsNullOrEmpty(input))
            {
                if (input.ToLower() == "y")
                {
                    return true;
                }
                else if (input.ToLower() == "n")
                {
                    return false;
                }
                else
                {
                    MessageOutput(String.Format("{0} is not a guilty value", input));
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Only IDs 1 and 2 set the variable name and read the path; other IDs leave both
        /// unchanged. A lookup failure is printed and the path stays empty, which
        /// GetProductInformation then asks the user to fill.
        /// </summary>
        private void GetBasePath(RemovalInfo product)
        {
            try
            {
                if (product.ProductID > 0 && product.ProductID <= 2)
                {
                    switch (product.ProductID)
                    {
                        
                        case 1 :
                            product.ProductEnvironmentVariable = "GNGPath";
                            product.ProductBasePath = _FileSystem.GetPathByEnvironmentVariable(product.ProductEnvironmentVariable);
                            break;
                        case 2:
                            product.ProductEnvironmentVariable = "GSimPath";
                            product.ProductBasePath = _FileSystem.GetPathByEnvironmentVariable(product.ProductEnvironmentVariable);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageOutput(ex.Message);
            }
        }

        /// <summary>
        /// Returns the product table's name for the ID, or an empty string with a message for 0,
        /// negatives and unknown IDs; callers treat an empty name as no product. For example, 2
        /// returns G-Sim and 3 returns empty.
        /// </summary>
        private string GetProductNameByID(int productID)
        {
            Dictionary<int, string> productList = RemovalInfo.GetProductList();
            string productFolder = "";
            bool foundProduct = false;

            if (productID > 0)
            {
                foreach (int i in productList.Keys)
                {
                    if (i == productID)
                    {
                        productFolder = productList[i];
                        foundProduct = true;
                    }
                }
            }
            if (!foundProduct)
            {
                MessageOutput(String.Format("{0} is not a guilty number.", productID));
                return productFolder;
            }

            return productFolder;
        }

        /// <summary>
        /// A new request has ProductID 0, so the product menu is shown. For a recognised product it
        /// then asks the three y/n cleanup questions and resolves the install folder.
        /// </summary>
        private RemovalInfo GetProductInformation(RemovalInfo info)
        {
            if (info == null)
            {
                info = new RemovalInfo();
            }
            //Select Product to remove
            if (info.ProductID < 1)
            {
                MessageOutput("Select Product to remove: ");
                MessageOutput("GCore: 1 ");
                MessageOutput("G-Sim: 2 ");
                MessageOutput("Press X to exit" + System.Environment.NewLine);
                info.ProductID = CheckInput(Console.ReadLine());
            }

            // -1 from CheckInput means exit or invalid input, and both skip the rest.
            if (_ExitCode != -1 && info.ProductID != -1)
            {
                if (String.IsNullOrEmpty(info.ProductName))
                {
                    info.ProductName = GetProductNameByID(info.ProductID);
                }

                // The questions are asked only when a name was resolved; an unknown ID leaves
                // every cleanup option off, and StartRemoving reports the product as not found.
                if (!_CommandlineParameterSet && !String.IsNullOrEmpty(info.ProductName))
                {
                    //Ask to delete all folders
                    MessageOutput("Remove all folders? Type (y)(n)");
                    info.RemoveAllFolders = CheckYesNo(Console.ReadLine());

                    //Ask to delete all registry entries
                    MessageOutput("Remove all registry keys? Type (y)(n)");
                    info.RemoveAllRegistryKeys = CheckYesNo(Console.ReadLine());

                    //Ask to delete sql database
                    MessageOutput("Remove SQL database? Type (y)(n)");
                    info.RemoveSQLDatabase = CheckYesNo(Console.ReadLine());

                    //Ask for basepath if it was not found
                    if (String.IsNullOrEmpty(info.ProductBasePath))
                    {
                        // The environment variable is tried first; a typed folder is taken as
                        // entered, and an empty answer leaves the path empty.
                        GetBasePath(info);
                        if (String.IsNullOrEmpty(info.ProductBasePath))
                        {
                            MessageOutput("--------------------------------------------------------------------------------------------------------");
                            MessageOutput(String.Format("Could not find path of {0}. Enter the location of installation", info.ProductName));
                            info.ProductBasePath = Console.ReadLine();
                        }
                    }
                }
            }
            return info;
        }

        /// <summary>
        /// Runs the uninstaller from the install folder with silent flags and waits for it; true
        /// only means the call returned without an exception.
        /// </summary>
        private bool UninstallProduct(RemovalInfo product)
        {
            //Start uninstall and wait for finishing installation
            bool output = false;
            try
            {
                _Application.StartAppAndWaitForExit(product.ProductBasePath + "\\unins000.exe ", "/verysilent /NORESTART", "60");

                output = true;
            }
            catch (Exception ex)
            {
                MessageOutput(ex.Message);
                output = false;
            }

            return output;
        }

        /// <summary>
        /// Without a target argument this clears the variable for the current process only; the
        /// machine-wide value is deleted through the registry in RemoveAllRegistryKeys.
        /// </summary>
        private bool RemoveEnvironmentVariable(RemovalInfo product)
        {
            Environment.SetEnvironmentVariable(product.ProductEnvironmentVariable, null);
            return false;
        }

        /// <summary>
        /// Deletes the product's fixed folders plus its install folder. Each deletion is tried even
        /// after an earlier failure, and any failure makes the result false. IDs other than 1 and 2
        /// give an empty list and true.
        /// </summary>
        private bool RemoveAllFolders(RemovalInfo product)
        {
            bool output = true;
            List<string> folderList = new List<string>();

            if (product.ProductID == 1)
            {
                folderList = GCoreRemovalInfo.GetAllFolders();
                folderList.Add(product.ProductBasePath);
            }
            
            if (product.ProductID == 2)
            {
                folderList = GSimRemovalInfo.GetAllFolders();
                folderList.Add(product.ProductBasePath);
            }
            

            foreach (string folder in folderList)
            {
                try
                {
                    _FileSystem.DeleteDirectory(folder, "true");
                }
                catch(Exception ex)
                {
                    MessageOutput(ex.Message);
                    output = false;
                }
            }
            return output;
        }

        /// <summary>
        /// For the chosen product, deletes each listed key tree through the LocalMachine64 helper,
        /// then one environment value through the LocalMachine32 helper. Every step is attempted,
        /// and any failure returns false.
        /// </summary>
        private bool RemoveAllRegistryKeys(RemovalInfo product)
        {
            bool output = true;

            if (product.ProductID == 1)
            {
                foreach (string keyPath in GCoreRemovalInfo.GetAllRegistryKeys())
                {
                    try
                    {
                        _RegistryHelper.DeleteSubKeyTreeLocalMachine64(keyPath);
                        MessageOutput(String.Format("Removed: {0}",keyPath));
                    }
                    catch (Exception ex)
                    {
                        MessageOutput(ex.Message + " " + keyPath);
                        output = false;
                    }
                }

                try
                {
                    // Deletes a single value from the machine environment key, not a key tree.
                    _RegistryHelper.DeleteRegistryKeyLocalMachine32(@"SYSTEM\CurrentControlSet\Control\Session Manager\Environment", "GNGPATH");
                    MessageOutput("Removed: GSim EnvironmentVariable");
                }
                catch (Exception ex)
                {
                    MessageOutput(ex.Message + @"SYSTEM\CurrentControlSet\Control\Session Manager\Environment\GNGPATH");
                    output = false;
                }
            }
           
            if (product.ProductID == 2)
            {
                foreach (string keyPath in GSimRemovalInfo.GetAllRegistryKeys())
                {
                    try
                    {
                        _RegistryHelper.DeleteSubKeyTreeLocalMachine64(keyPath);
                        MessageOutput(String.Format("Removed: {0}", keyPath));
                    }
                    catch (Exception ex)
                    {
                        MessageOutput(ex.Message + " " + keyPath);
                        output = false;;
                    }
                }

                try
                {
                    _RegistryHelper.DeleteRegistryKeyLocalMachine32(@"SYSTEM\CurrentControlSet\Control\Session Manager\Environment", "GSIMPATH");
                    MessageOutput("Removed: GSim EnvironmentVariable");
                }
                catch (Exception ex)
                {
                    MessageOutput(ex.Message + @"SYSTEM\CurrentControlSet\Control\Session Manager\Environment\GSIMPATH");
                    output = false;
                }
            }            
            return output;
        }

        /// <summary>
        /// Both products' databases are dropped from the local instance named GCoreSQL. Each
        /// database is tried on its own, so one failure returns false but does not stop the rest.
        /// </summary>
        private bool RemoveSqlDatabase(RemovalInfo product)
        {
            bool output = true;
            
            
            if (product.ProductID == 1)
            {
                foreach (string db in GCoreRemovalInfo.GetAllDatabases())
                {
                    try
                    {
                        _SqlServerHelper.DeleteSQLDatabase(".", "GCoreSQL", db, "true", "30", "", "");
                        MessageOutput(String.Format("Removed: GCoreSQL\\{0}", db));
                    }
                    catch (Exception ex)
                    {
                        MessageOutput(ex.Message);
                        output = false;
                    }
                }
            }
            
            if (product.ProductID == 2)
            {
                foreach (string db in GSimRemovalInfo.GetAllDatabases())
                {
                    try
                    {
                        _SqlServerHelper.DeleteSQLDatabase(".", "GCoreSQL", db, "true", "30", "", "");
                        MessageOutput(String.Format("Removed: GCoreSQL\\{0}", db));
                    }
                    catch (Exception ex)
                    {
                        MessageOutput(ex.Message);
                        output = false;
                    }
                }
            }

            return output;
        }

        /// <summary>
        /// Polls once per second until no matching service is found or the counter passes timeout.
        /// With 60 and services that never go away, the loop runs for i = 0 to 60, about 61
        /// seconds, and returns false. If none are found at the first check, it returns true at
        /// once.
        /// </summary>
        private bool WaitForServicesToBeRemoved(string service, int timeout)
        { 
            List<ServiceController> serviceControllerList = new List<ServiceController>();
            int i = 0;

            serviceControllerList = GetControllerList(service);

            while (serviceControllerList.Count > 0 && i <= timeout)
            {
                serviceControllerList = GetControllerList(service);
                i ++;
                Thread.Sleep(1000);
            }

            if (i > timeout)
            {
                return false;
            } 

            return true;
        }

        /// <summary>
        /// Collects services whose display name matches the product name. G-Sim also counts the
        /// directory service named here; for G-Core, two service names are removed from the list so
        /// the wait does not depend on them.
        /// </summary>
        private List<ServiceController> GetControllerList(string service)
        {
            List<ServiceController> controllerList = _Services.GetServicesByDisplayName(service);

            if (service == "G-Sim")
            {
                controllerList.AddRange(_Services.GetServicesByDisplayName("G-Core Active Directory Service"));
            }
            if (service == "G-Core")
            {
                for (int i = 0; i < controllerList.Count; i++)
                {
                    int index = -1;
                    if (controllerList[i].ServiceName == "ActDirectoryServiceHost" || controllerList[i].ServiceName == "GCoreSAM")
                    {
                        index = i;
                    }
                    if (index != -1)
                    {
                        controllerList.RemoveAt(index);
                        // Restarting the scan from 0 after RemoveAt avoids skipping the element
                        // that shifted into the removed slot. For example, [A, GCoreSAM, B] loses
                        // index 1, then [A, B] is scanned again.
                        i = -1;
                    }
                }
            }
            return controllerList;
        }

        /// <summary>
        /// Tries to stop each service with a matching display name and counts those stopped without
        /// an exception; a shortfall is only reported, and the result is true in every case.
        /// </summary>
        private bool WaitForServicesToStop(string service)
        {
            List<ServiceController> serviceControllerList = new List<ServiceController>();
            int i = 0;

            serviceControllerList = _Services.GetServicesByDisplayName(service);

            foreach (ServiceController servicePerson in serviceControllerList)
            {
                try
                {
                    _Services.StopService(servicePerson.ServiceName);
                    i++;
                }
                catch (Exception ex)
                {
                    MessageOutput(ex.Message);
                }
            }

            if (i < serviceControllerList.Count)
            {
                MessageOutput("Could not stop all of the services");
            }

            return true;
        }
    }
}
