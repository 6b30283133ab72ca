/*
 * Runs a version check on an installed product, either from the command line or by console
 * prompts. StartCheck builds a GProductInfo from the process arguments and asks the user for
 * anything still missing. For each expected version key it walks the product folder and the
 * subdirectories that _FileSystem reports, asks _FileSystem to verify each matching file, and
 * counts the failures. Except for product ID 99, it then compares Windows service descriptions,
 * read through WMI, with the expected version. All output goes through MessageOutput, which prints
 * it and, once logging is on, buffers it for a log file with a timestamp in its name.
 */
using FensaVio;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.ServiceProcess;
using System.Threading;

namespace GFilesCheck
{
    class GFilesCheckHelper
    {
        /// <summary>
        /// Supplies directory listings, product file filtering, paths read from environment
        /// variables and the per-file version check; exceptions from that check are what this class
        /// counts as mismatches.
        /// </summary>
        FileSystem _FileSystem = new FileSystem();
        /// <summary>
        /// Finds the Windows services whose display name matches the product name, for the
        /// description check.
        /// </summary>
        Services _Services = new Services();
        /// <summary>
        /// Buffer of the lines printed while _LogResult is true; created on first use, then written
        /// to a file and cleared at the end of a pass that had version keys.
        /// </summary>
        List<string> _Result = null;
        /// <summary>
        /// Set by -o. These fields keep their values across StartCheck calls because Main reuses
        /// one helper.
        /// </summary>
        bool _RunOnce = false;
        /// <summary>
        /// Set by -f. Nothing is buffered until it is true, so lines printed before -f is parsed in
        /// the first pass never reach the log file.
        /// </summary>
        bool _LogResult = false;

        /// <summary>
        /// Performs one full check and returns a code for Main. It returns -1 after the user exits,
        /// or after a run-once pass with no errors (Main turns -1 into exit code 0). It returns 99
        /// after a run-once pass with errors, and 0 after an interactive pass, which makes Main
        /// start another pass. The command line is parsed again on every call.
        /// </summary>
        public int StartCheck()
        {
            int errorCount = 0;
            GProductInfo info = null;
            _FileSystem.ActivateRanorexOutput = false;
            // Each pass starts from a fresh GProductInfo built from the arguments;
            // GetProductInformation then prompts only for what is still empty, so these two calls
            // must run in this order.
            info = CallStartParams(info);
            info = GetProductInformation(info);

            // run basic check
            if (info.ProductID != -1)
            {
                //run versions check
                if (info?.Versions != null && info.Versions.Count > 0)
                {
                    // Each key is also the filter passed to GetFilesFromFolderByProductName, and
                    // its value is the expected version.
                    foreach (string versionKey in info.Versions.Keys)
                    {
                        MessageOutput("--------------------------------------------------------------------------------------------------------");
                        MessageOutput(string.Format("Start checking {0} folders for {1} files: ", info.ProductName, versionKey));
                        // The value "0", which is also what an empty prompt answer becomes, skips
                        // this key entirely.
                        if (info?.Versions[versionKey]?.ToString() != "0")
                        {

                            // The directory list is rebuilt for every key, so for IDs 2 and 3 the
                            // extra Commands folders are scanned once per key.
                            foreach (string directory in GetAllDirectorys(info.ProductBasePath, info.ProductID))
                            {
                                List<string> fileList = GetFilesFromFolderByProductName(directory, versionKey);
                                int directoryErrorCount = 0;
                                // A directory with no file list returns -1 here, which counts
                                // as one error.
                                directoryErrorCount = CheckFilesForVersion(fileList, info.Versions[versionKey]);

                                if (directoryErrorCount == 0)
                                {
                                    MessageOutput(string.Format("No error found in {0}", directory));
                                }
                                // With directory results 2, -1 and 0, the total grows by 3.
                                errorCount += Math.Abs(directoryErrorCount);
                            }
                        }
                        else
                        {
                            MessageOutput(string.Format("Ignored {0} due to Version number was 0", versionKey));
                        }
                    }
                    if (errorCount == 0)
                    {
                        MessageOutput(Environment.NewLine + "No missmatch found in all files");
                    }
                    else
                    {
                        MessageOutput(Environment.NewLine + errorCount + " files did not match the expected version");
                    }
                    // start description services check
                    if (info.ProductID != 99)
                    {
                        // Product ID 99 skips the service check; service mismatches are added to
                        // the same total that decides the run-once exit code.
                        MessageOutput("--------------------------------------------------------------------------------------------------------");
                        MessageOutput("Start checking service description: ");
                        int serviceError = CheckServiceDescription(info);
                        if (serviceError == 0)
                        {
                            MessageOutput(Environment.NewLine + "No missmatch found in all descriptions");
                        }
                        else
                        {
                            MessageOutput(Environment.NewLine + serviceError + " descriptions did not contain the expected version");
                        }
                        errorCount += serviceError;
                    }

                    // write log file
                    if (_LogResult && _Result != null)
                    {
                        // This sits inside the versions branch, so a pass with no version keys
                        // writes no log and keeps its buffered lines for the next pass.
                        WriteListToFile(_Result, info.LogOutputPath);
                        _Result.Clear();
                    }
                }
            }
            else
            {
                // Any ID below 1 brings up the menu first, so -1 here only comes from typing x
                // there; Main turns it into exit code 0.
                return ExitProcess(-1);
            }
            // Also reached after invalid menu input (ID -2), which checks nothing and so counts
            // zero errors.
            if (_RunOnce)
            {
                MessageOutput("Application will close in 10 seconds!");
                Thread.Sleep(10000);
                if (errorCount == 0)
                {
                    // The code is -1 rather than 0 because 0 would make Main loop again.
                    return ExitProcess(-1);
                }
                else
                {
                    return ExitProcess(99);
                }
                
            }
            else
            {
                MessageOutput("Press Enter to continue...");
                Console.ReadLine();
                Console.Clear();
                // A return of 0 makes Main call StartCheck again, which re-reads the same command
                // line.
                return ExitProcess(0);
            }
        }
        /// <summary>
        /// Every exit code of StartCheck passes through here unchanged.
        /// </summary>
        private int ExitProcess(int errorValue)
        {
            return errorValue;
        }
        /// <summary>
        /// Every message is printed; when logging is on it is also added to _Result, which is
        /// created on first use.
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
        /// Writes the buffered lines to FileCheckResult_&lt;timestamp&gt;.txt under outputPath,
        /// with one AppendAllText call per line. The timestamp has one-second resolution, and if a
        /// file of that name already exists nothing is written and no message appears. The success
        /// message is buffered only after the file is complete, so it is not in the file, and
        /// StartCheck clears it right after.
        /// </summary>
        private void WriteListToFile(List<string> resultList, string outputPath)
        {
            string fileName = string.Format("FileCheckResult_{0}.txt", DateTime.Now.ToString("yyyy-dd-M--HH-mm-ss"));
            // Adds a trailing backslash so the file name can be appended by plain string
            // concatenation.
            if (!outputPath.EndsWith("\\"))
            {
                outputPath += "\\";
            }
            try
            {
                if (!File.Exists(outputPath + fileName))
                {
                    try
                    {
                        if (!Directory.Exists(outputPath))
                        {
                            Directory.CreateDirectory(outputPath);
                        }
                        foreach (var item in resultList)
                        {
                            File.AppendAllText(outputPath + fileName, item + Environment.NewLine);
                        }
                        MessageOutput(string.Format("Log written to {0}", outputPath + fileName));
                    }
                    catch (Exception e)
                    {
                        MessageOutput(e.Message);
                    }
                }
            }
            catch (Exception e)
            {
                MessageOutput(e.Message);
            }
        }
        /// <summary>
        /// Lists the flags that CallStartParams understands.
        /// </summary>
        private void HelpOutput()
        {
            MessageOutput("You can start this app with following parameters");
            MessageOutput("-?  you saw right now what it means :-) ");
            MessageOutput("-n  ProductName as shown in Explorer (GeViScope, G-Core, G-Sim, GeViSoft...)");
            MessageOutput("-o  to leave application after one run");
            MessageOutput("-s  to set a special folder to check");
            MessageOutput("-f  to write result to file - standard C:\\Log\\ or attach own path");
            MessageOutput("-gsc  to enter GSC version number x.x.x.x");
            MessageOutput("-gcore  to enter GCore version number x.x.x.x");
            MessageOutput("-gsim  to enter GSim version number x.x.x.x");
            MessageOutput("-gevi  to enter GeViSoft version number x.x.x.x" + Environment.NewLine);
            MessageOutput("Sample: GFilesCheck -gsim 6.9.1.832 -gcore 2.2.2.150 -gsc 7.8.975.31 -o -n G-Sim");
            MessageOutput("Sample: GFilesCheck -n FreeProduct -s Greenshot \"C:\\Program Files\\Greenshot\" 2.2.2.2 -f C:\\Test" + Environment.NewLine);
        }
        /// <summary>
        /// Scans the process arguments (args[0] is the program path) for flags; each flag reads the
        /// arguments after it by position. Those values are not skipped, so each one is also tested
        /// as a flag. Unknown arguments are ignored. isSet records that a recognised flag was
        /// handled, which prints the start banner.
        /// </summary>
        private GProductInfo CallStartParams(GProductInfo info)
        {
            bool isSet = false;
            if (info == null)
            {
                info = new GProductInfo();
            }
            var args = Environment.GetCommandLineArgs();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i].ToLower() == "-n")
                {
                    // Needs one following argument: with N arguments, index i+1 must be at most
                    // N-1.
                    if (args.Count() - 1 >= i + 1)
                    {
                        info.ProductName = args[i + 1];
                        // A name with no match yields ID 0, e.g. "-n Foo", and ID 0 later triggers
                        // the product menu.
                        info.ProductID = GetProductIDByName(info.ProductName);

                        // For ID 99 the folder prompt is left to GetProductInformation, which asks
                        // only if no path has been set by then.
                        if (info.ProductID != 99)
                        {
                            info.ProductBasePath = GetBasePath(info.ProductID);
                        }
                        MessageOutput(string.Format("Set following parameter for: {0} {1}", args[i], args[i + 1]));
                    }
                    else
                    {
                        MessageOutput(string.Format("Missing parameters for {0}", args[i]));
                    }
                    isSet = true;
                }
                if (args[i].ToLower() == "-s")
                {
                    try
                    {
                        if (args.Count() - 1 >= i + 3)
                        {
                            info.ProductBasePath = args[i + 2];
                            // Dictionary.Add throws on a key already present; the catch below
                            // reports that as missing parameters and does not set isSet.
                            info.Versions.Add(args[i + 1], args[i + 3]);
                            MessageOutput(string.Format("Set following parameter for: {0} {1} {2} {3}", args[i], args[i + 1], args[i + 2], args[i + 3]));
                        }
                        else
                        {
                            MessageOutput(string.Format("Missing parameters for {0}", args[i]));
                        }
                        isSet = true;
                    }
                    catch
                    {
                        MessageOutput(string.Format("Missing parameters for {0}", args[i]));
                    }
                }
                if (args[i].ToLower() == "-gsc")
                {
                    if (args.Count() - 1 >= i + 1)
                    {
                        // Underscores become dots, so 7_8_975_31 is stored as 7.8.975.31.
                        // Dictionary.Add throws if this key is already present.
                        info.Versions.Add("GeviScope", args[i + 1].Replace("_", "."));
                        MessageOutput(string.Format("Set following parameter for: {0} {1}", args[i], args[i + 1]));
                    }
                    else
                    {
                        MessageOutput(string.Format("Missing parameters for {0}", args[i]));
                    }
                    isSet = true;
                }
                if (args[i].ToLower() == "-gcore")
                {
                    if (args.Count() - 1 >= i + 1)
                    {
                        info.Versions.Add("G-Core", args[i + 1].Replace("_", "."));
                        MessageOutput(string.Format("Set following parameter for: {0} {1}", args[i], args[i + 1]));
                    }
                    else
                    {
                        MessageOutput(string.Format("Missing parameters for {0}", args[i]));
                    }
                    isSet = true;
                }

                if (args[i].ToLower() == "-gsim")
                {
                    if (args.Count() - 1 >= i + 1)
                    {
                        info.Versions.Add("G-Sim", args[i + 1].Replace("_", "."));
                        MessageOutput(string.Format("Set following parameter for: {0} {1}", args[i], args[i + 1]));
                    }
                    else
                    {
                        MessageOutput(string.Format("Missing parameters for {0}", args[i]));
                    }
                    isSet = true;
                }
                if (args[i].ToLower() == "-gevi")
                {
                    if (args.Count() - 1 >= i + 1)
                    {
                        info.Versions.Add("GeViSoft", args[i + 1].Replace("_", ",").Replace(".", ","));
                        MessageOutput(string.Format("Set following parameter for: {0} {1}", args[i], args[i + 1]));
                    }
                    else
                    {
                        MessageOutput(string.Format("Missing parameters for {0}", args[i]));
                    }
                    isSet = true;
                }
                if (args[i].ToLower() == "-o")
                {
                    _RunOnce = true;
                    MessageOutput(string.Format("Set following parameter for: {0} to run once", args[i]));
                    isSet = true;
                }
                if (args[i].ToLower() == "-f")
                {
                    _LogResult = true;
                    // Only a rooted path after -f becomes the log folder; a relative path, another
                    // flag or no argument falls back to the default folder.
                    if (args.Count() - 1 >= i + 1 && Path.IsPathRooted(args[i + 1]))
                    {
                        info.LogOutputPath = args[i + 1];
                    }
                    else
                    {
                        info.LogOutputPath = "C:\\Log\\";
                        MessageOutput(string.Format("Set log output path to {0} due to given path was invalid or empty", info.LogOutputPath));
                    }
                    MessageOutput(string.Format("Activated log outputs to {0} due to {1} is set. ", info.LogOutputPath, args[i]));
                    isSet = true;
                }
                // Matched case-sensitively and without setting isSet, so -? alone prints the help
                // but no start banner, and the check still continues afterwards.
                if (args[i] == "-?")
                {
                    HelpOutput();
                }
            }
            if (isSet)
            {
                MessageOutput("--------------------------------------------------------------------------------------------------------");
                MessageOutput(string.Format("Starting test for following product: {0}", info.ProductName));
                MessageOutput("--------------------------------------------------------------------------------------------------------");
            }

            return info;
        }

        /// <summary>
        /// Completes the info from the console: the product menu when the ID is below 1, then the
        /// name, versions and base path, each only if still empty. IDs -1 (exit) and -2 (invalid
        /// input) skip everything after the menu.
        /// </summary>
        private GProductInfo GetProductInformation(GProductInfo info)
        {
            if (info == null)
            {
                info = new GProductInfo();
            }
            if (info.ProductID < 1)
            {
                MessageOutput("Select Product: ");
                MessageOutput("GeViScope: 1 ");
                MessageOutput("GCore: 2 ");
                MessageOutput("GSim: 3 ");
                MessageOutput("GeViSoft: 4 ");
                MessageOutput("Free Product: 99");
                MessageOutput("Press X to exit" + Environment.NewLine);
                // A digit-only answer is taken as it stands, even a number that is not in the
                // product list.
                info.ProductID = CheckInput(Console.ReadLine());
            }

            if (info.ProductID != -1 && info.ProductID != -2)
            {
                if (string.IsNullOrEmpty(info.ProductName))
                {
                    info.ProductName = GetProductNameByID(info.ProductID);
                }
                // Versions given on the command line suppress all version prompts.
                if (info.Versions.Count < 1)
                {
                    // For an ID outside the product list, SetVersionsToCheck returns null, the
                    // setter stores null, and the getter then hands back a new empty map, so
                    // StartCheck checks nothing. With menu answer 5, for example: the name is
                    // empty, the versions are empty and the path prompt below appears.
                    info.Versions = SetVersionsToCheck(info.ProductID, info.ProductName);
                }
                if (string.IsNullOrEmpty(info.ProductBasePath))
                {
                    info.ProductBasePath = GetBasePath(info.ProductID);
                    // Reached when the environment-variable lookup returns nothing, when the ID is
                    // unknown, or when the ID 99 folder prompt got an empty answer; this answer is
                    // used as given, even if empty.
                    if (string.IsNullOrEmpty(info.ProductBasePath))
                    {
                        MessageOutput("--------------------------------------------------------------------------------------------------------");
                        MessageOutput(string.Format("Could not find path of {0}. Enter the path you want to check:", info.ProductName));
                        info.ProductBasePath = Console.ReadLine();
                    }
                }
            }

            return info;

        }
        /// <summary>
        /// Asks _FileSystem to verify each file against productVersion and counts each exception as
        /// one mismatch, printing its message. A null list returns -1 to set it apart from zero
        /// mismatches; an empty list returns 0.
        /// </summary>
        public int CheckFilesForVersion(List<string> fileList, string productVersion)
        {
            int errorCount = 0;
            if (fileList != null)
            {
                foreach (var item in fileList)
                {
                    try
                    {
                        _FileSystem.CheckFileVersion(item, productVersion);
                    }
                    catch (Exception e)
                    {
                        errorCount++;
                        MessageOutput(e.Message);
                    }
                }

            }
            else
            {
                MessageOutput("FileList is empty");
                errorCount = -1;
            }
            return errorCount;
        }

        /// <summary>
        /// Maps the menu answer: a string of digits becomes its number, x or X becomes -1, and
        /// anything else, including empty input, prints a hint and becomes -2. A digit string
        /// beyond the int range makes Convert.ToInt32 throw OverflowException, which this method
        /// does not catch.
        /// </summary>
        private int CheckInput(string input)
        {
            int errorCode = 0;
            if (!string.IsNullOrEmpty(input) && input.All(char.IsDigit))
            {
                errorCode = Convert.ToInt32(input);
            }
            else
            {
                if (!string.IsNullOrEmpty(input) && input.ToLower() == "x")
                {
                    return -1;
                }
                else if (string.IsNullOrEmpty(input))
                {
                    MessageOutput("Enter a valid value");
                    errorCode = -2;
                }
                else
                {
                    MessageOutput("Enter a valid value");
                    errorCode = -2;
                }
            }
            return errorCode;

        }
        /// <summary>
        /// Returns productPath first, even when it is empty, followed by the subdirectories
        /// _FileSystem reports for it; if that listing fails, the message is printed and only
        /// productPath remains. For IDs 2 and 3 a fixed Commands folder and its subdirectories are
        /// appended.
        /// </summary>
        private List<string> GetAllDirectorys(string productPath, int productID)
        {
            List<string> subDirectoryList = new List<string>();
            try
            {
                subDirectoryList.Add(productPath);
                foreach (var item in _FileSystem.GetSubdirectories(productPath))
                {
                    subDirectoryList.Add(item);
                }
            }
            catch (Exception e)
            {
                MessageOutput(e.Message);
            }
            // to add commands folder for GCore and GSim
            try
            {
                if (productID == 2 || productID == 3)
                {
                    if (Directory.Exists(@"C:\Program Files\Alvezo\Commands"))
                    {
                        subDirectoryList.Add(@"C:\Program Files\Alvezo\Commands");
                    }
                    // Runs even when the folder does not exist; any exception is caught below and
                    // printed, and the entries gathered so far are kept.
                    foreach (var item in _FileSystem.GetSubdirectories(@"C:\Program Files\Alvezo\Commands"))
                    {
                        subDirectoryList.Add(item);
                    }
                }
            }
            catch (Exception e)
            {
                MessageOutput(e.Message);
            }

            return subDirectoryList;
        }
        /// <summary>
        /// The second argument is a version key from StartCheck, passed on as the product-name
        /// filter. Returns null only for an empty directory string, which CheckFilesForVersion
        /// counts as -1. A listing failure is printed and does not count as an error.
        /// </summary>
        private List<string> GetFilesFromFolderByProductName(string directory, string productName)
        {
            List<string> fileList = null;
            if (!string.IsNullOrEmpty(directory))
            {
                if (fileList == null)
                    fileList = new List<string>();
                try
                {
                    fileList.AddRange(_FileSystem.GetFilesFromDirectoryByProductName(directory, productName));
                }
                catch (Exception e)
                {
                    MessageOutput(e.Message);
                }
            }
            else
            {
                return null;
            }
            return fileList;
        }
        /// <summary>
        /// Looks the ID up in the product list; for ID 99 the list's name is replaced by a console
        /// prompt. Unknown or non-positive IDs print a message and return an empty string.
        /// </summary>
        private string GetProductNameByID(int productID)
        {
            var sourceList = GProductInfo.GetProductList();
            string productName = "";
            bool isGuilty = false;
            if (productID > 0)
            {
                foreach (var item in sourceList.Keys)
                {
                    if (item == productID)
                    {
                        productName = sourceList[item];
                        isGuilty = true;
                    }
                }
                if (productID == 99)
                {
                    MessageOutput("Enter a poduct name");
                    productName = Console.ReadLine();
                }
            }
            if (!isGuilty)
            {
                MessageOutput(string.Format("{0} is not a guilty number.", productID));
                return productName;
            }
            return productName;
        }
        /// <summary>
        /// Exact, case-sensitive match against the product list's names. No match gives 0, the Key
        /// of the default pair that FirstOrDefault returns, and 0 later triggers the product menu;
        /// an empty name gives -1.
        /// </summary>
        private int GetProductIDByName(string productName)
        {
            var sourceList = GProductInfo.GetProductList();
            int productID = -1;
            if (!string.IsNullOrEmpty(productName))
            {
                productID = sourceList.FirstOrDefault(x => x.Value == productName).Key;
            }
            else
            {
                MessageOutput(string.Format("{0} is not a guilty name.", productID));
            }
            return productID;
        }
        /// <summary>
        /// Maps IDs 1 to 3 to a path that _FileSystem reads from an environment variable, ID 4 to a
        /// fixed folder and ID 99 to a console prompt. Any other ID, or a lookup failure, returns
        /// an empty string, which GetProductInformation answers with a path prompt.
        /// </summary>
        private string GetBasePath(int productID)
        {
            string productPath = "";
            try
            {
                if (productID > 0 && productID <= 4 || productID == 99)
                {
                    switch (productID)
                    {
                        case 1:
                            productPath = _FileSystem.GetPathByEnvironmentVariable("GSCPath");
                            break;
                        case 2:
                            productPath = _FileSystem.GetPathByEnvironmentVariable("GNGPath");
                            break;
                        case 3:
                            productPath = _FileSystem.GetPathByEnvironmentVariable("GSimPath");
                            break;
                        case 4:
                            productPath = @"C:\GeViSoft";
                            break;
                        case 99:
                            MessageOutput("Enter folder to check: ");
                            productPath = Console.ReadLine();
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                MessageOutput(e.Message);
            }
            return productPath;
        }
        /// <summary>
        /// Prompts for each version key the product needs; an empty answer becomes "0", which
        /// StartCheck skips. ID 3 asks for four keys, ID 4 for three, IDs 1 and 2 for their own
        /// key, and ID 99 uses the product name as its key. An ID outside the list returns null.
        /// </summary>
        private Dictionary<string, string> SetVersionsToCheck(int productID, string productName)
        {
            Dictionary<string, string> versions = new Dictionary<string, string>();
            if (GProductInfo.GetProductList().Keys.Contains(productID))
            {
                MessageOutput("Enter expected version(s). 0 means ignore ");
                string temp;
                switch (productID)
                {
                    case 1:
                        {
                            MessageOutput("Enter expected GeViScope version: ");
                            temp = Console.ReadLine();
                            if (string.IsNullOrEmpty(temp))
                                temp = "0";
                            versions.Add("GeviScope", temp);
                            break;
                        }
                    case 2:
                        {
                            MessageOutput("Enter expected GCore version: ");
                            temp = Console.ReadLine();
                            if (string.IsNullOrEmpty(temp))
                                temp = "0";
                            versions.Add("G-Core", temp);
                            break;
                        }
                    case 3:
                        {
                            MessageOutput("Enter expected GeViScope version: ");
                            temp = Console.ReadLine();
                            if (string.IsNullOrEmpty(temp))
                                temp = "0";
                            versions.Add("GeviScope", temp);
                            MessageOutput("Enter expected GCore version: ");
                            temp = Console.ReadLine();
                            if (string.IsNullOrEmpty(temp))
                                temp = "0";
                            versions.Add("G-Core", temp);
                            MessageOutput("Enter expected GSim version: ");
                            temp = Console.ReadLine();
                            if (string.IsNullOrEmpty(temp))
                                temp = "0";
                            versions.Add("G-Sim", temp);
                            MessageOutput("Enter expected GeViSoft version: ");
                            temp = Console.ReadLine();
                            if (string.IsNullOrEmpty(temp))
                                temp = "0";
                            // Stores this key in the same comma form that the -gevi flag produces.
                            versions.Add("GeViSoft", temp.Replace(".", ","));
                            break;
                        }
                    case 4:
                        {
                            MessageOutput("Enter expected GeViScope version: ");
                            temp = Console.ReadLine();
                            if (string.IsNullOrEmpty(temp))
                                temp = "0";
                            versions.Add("GeviScope", temp);
                            MessageOutput("Enter expected GCore version: ");
                            temp = Console.ReadLine();
                            if (string.IsNullOrEmpty(temp))
                                temp = "0";
                            versions.Add("G-Core", temp);
                            MessageOutput("Enter expected GeViSoft version: ");
                            temp = Console.ReadLine();
                            if (string.IsNullOrEmpty(temp))
                                temp = "0";
                            versions.Add("GeViSoft", temp.Replace(".", ","));
                            break;
                        }
                    case 99:
                        {
                            MessageOutput("Enter expected product version: ");
                            temp = Console.ReadLine();
                            if (string.IsNullOrEmpty(temp))
                                temp = "0";
                            // The key is the name typed in GetProductNameByID, so StartCheck
                            // filters files by that name.
                            versions.Add(productName, temp);
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
            else
            {
                MessageOutput("Product name not found");
                versions = null;
            }
            return versions;
        }
        /// <summary>
        /// Counts the services whose description does not contain the expected version. Services
        /// come from _Services by product name, and for ID 3 one fixed service is added by service
        /// name. For ID 2 that same service's description is not read, so it stays empty and
        /// unchecked. A service whose description cannot be read is skipped silently and not
        /// counted.
        /// </summary>
        private int CheckServiceDescription(GProductInfo info)
        {
            List<ServiceController> serviceControllerlist = new List<ServiceController>();
            int errorCount = 0;
            try
            {
                serviceControllerlist = _Services.GetServicesByDisplayName(info.ProductName);
            }
            catch (Exception e)
            {
                MessageOutput(e.Message);
            }

            // to get one service which could not be found by private product name
            if (info.ProductID == 3)
            {
                try
                {
                    ServiceController sc = new ServiceController("ActDirectoryServiceHost");
                    serviceControllerlist.Add(sc);
                }
                catch (Exception e)
                {
                    MessageOutput(e.Message);
                }
            }
            if (serviceControllerlist != null)
            {
                foreach (ServiceController item in serviceControllerlist)
                {
                    string description = "";
                    if (!(info.ProductID == 2 && item.ServiceName == "ActDirectoryServiceHost"))
                    {
                        try
                        {
                            description = GetServiceDescription(item.ServiceName);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    // An empty description, from a failed lookup or from the ID 2 case, skips the
                    // service without counting it.
                    if (!string.IsNullOrEmpty(description))
                    {
                        if (item.ServiceName == "ActDirectoryServiceHost")
                        {
                            // The fixed service is checked against the key used for product ID 2;
                            // if that key is missing or "0", it is not checked.
                            if (info.Versions.ContainsKey("G-Core") && info.Versions["G-Core"] != "0")
                            {
                                // A plain substring test: the expected version only has to appear
                                // somewhere in the description text.
                                if (description.Contains(info.Versions["G-Core"]))
                                {
                                    MessageOutput(string.Format("Description of service {0} ok", item.ServiceName));
                                }
                                else
                                {
                                    errorCount++;
                                    MessageOutput(string.Format("ERROR Description of service {0} has wrong version number: {1}", item.ServiceName, description));                                    
                                }
                            }

                        }
                        else
                        {
                            try
                            {
                                // Other services use the key equal to the product name. If that
                                // key is absent, the KeyNotFoundException message is printed and
                                // no error is counted, e.g. -n naming product 1 with only -gcore
                                // given.
                                if (description.Contains(info.Versions[info.ProductName]))
                                {
                                    MessageOutput(string.Format("Description of service {0} ok", item.ServiceName));
                                }
                                else
                                {
                                    errorCount++;
                                    MessageOutput(string.Format("ERROR Description of service {0} has wrong version number: {1}", item.ServiceName, description));
                                }
                            }
                            catch (Exception e)
                            {
                                MessageOutput(e.Message);
                            }
                        }
                    }
                }
            }
            else
            {
                MessageOutput(string.Format("No services with product name: {0} found", info.ProductName));
            }

            return errorCount;
        }
        /// <summary>
        /// Reads the Description property of the Win32_Service instance with this service name
        /// through WMI. A missing service or a null Description makes this throw, and
        /// CheckServiceDescription swallows that.
        /// </summary>
        public static string GetServiceDescription(string serviceName)
        {
            using (ManagementObject mo = new ManagementObject(new ManagementPath(string.Format("Win32_Service.Name='{0}'", serviceName))))
            {
                return mo["Description"].ToString();
            }
        }
    }
}
