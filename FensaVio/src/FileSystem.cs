/*
 * Wraps directory and file operations, environment-variable path expansion and version checks for
 * test steps, logging each step to the Ranorex report when ActivateRanorexOutput is true. Most
 * failures are reported as Failure and rethrown as ArgumentException holding the original message.
 * CheckForEnvironmentVariable depends on GetPathByEnvironmentVariable to resolve a leading
 * "%NAME%" token. GetSubdirectories and its recursive helper share the _Subfolders list, so the
 * helper must only run after the public method has reset it.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.ServiceProcess;

namespace FensaVio
{
    public class FileSystem
    {
        #region Fields

        private bool _ActivateRanorexOutput = true;

        #endregion

        #region Properties

        public bool ActivateRanorexOutput
        {
            get { return _ActivateRanorexOutput; }
            set { _ActivateRanorexOutput = value; }
        }

        #endregion

        #region Methods

        public void CreateDirectory(string path)
        {
            //Check if the directory doesn't yet exist
            if (!Directory.Exists(path))
            {
                //if it doesn't exist yet create directory
                Directory.CreateDirectory(path);
                if (_ActivateRanorexOutput) Ranorex.Report.Info("Directory: " + path + " was created");
            }
            else
            {
                if (_ActivateRanorexOutput) Ranorex.Report.Info("Directory: " + path + " is already created");
            }
            
        }

        /// <summary>
        /// Recursion is enabled only by the exact lowercase string "true"; "True", "1" or null all
        /// give a non-recursive delete. A non-recursive delete fails on a non-empty directory, and
        /// that error is rethrown as ArgumentException.
        /// </summary>
        public void DeleteDirectory(string path, string recursive)
        {
            bool recurse=false;
            if (recursive == "true")
            {
                recurse=true;
            }
            else
            {
                recurse=false;
            }

            //https://msdn.microsoft.com/en-us/library/54a0at6s(v=vs.110).aspx
            try
            {
                Directory.Delete(path, recurse);
                if (_ActivateRanorexOutput) Ranorex.Report.Info(String.Format("Deleted {0}", path));
            }
            catch (Exception ex)
            {
                if (_ActivateRanorexOutput) Ranorex.Report.Info(ex.Message);
                throw new ArgumentException(ex.Message);
                
            }
        }

        /// <summary>
        /// Copies only the files directly inside sourcePath, not subdirectories, overwriting files
        /// of the same name. Directory.GetFiles is outside the try, so a missing source directory
        /// throws its own exception type.
        /// </summary>
        public void CopyAllFilesOfDirectory(string sourcePath, string targetPath)
        {
            
            //Check if the target directory exists, if not, create it.
            if (Directory.Exists(targetPath) == false)
            {
                Directory.CreateDirectory(targetPath);
                if (_ActivateRanorexOutput) Ranorex.Report.Info(String.Format("Created directory: {0}", targetPath));
            }

            //Copy all the files & Replaces any files with the same name
            foreach (string fileName in Directory.GetFiles(sourcePath))
            {
                try
                {
                    // The target name is built by replacing sourcePath inside the full file path.
                    // With source "C:\a" and target "D:\b", "C:\a\x.txt" becomes "D:\b\x.txt". The
                    // first failing copy ends the loop with an ArgumentException.
                    File.Copy(fileName, fileName.Replace(sourcePath, targetPath), true);
                    if (_ActivateRanorexOutput) Ranorex.Report.Info(String.Format("Copied: {0} to {1}", fileName, targetPath));
                }
                catch (Exception ex)
                {
                    if (_ActivateRanorexOutput) Ranorex.Report.Failure(ex.Message);
                    throw new ArgumentException(ex.Message);
                }
            }

        }

        public void CopyFile(string file, string sourcePath, string targetPath)
        {

            //Check if the target directory exists, if not, create it.
            if (Directory.Exists(targetPath) == false)
            {
                Directory.CreateDirectory(targetPath);
                if (_ActivateRanorexOutput) Ranorex.Report.Info(String.Format("Created directory: {0}", targetPath));
            }

            try
            {
                // Both sides join the same file name to their folder, so the copy keeps its name
                // and replaces an existing file.
                File.Copy(Path.Combine(sourcePath, file), Path.Combine(targetPath, file), true);
                if (_ActivateRanorexOutput) Ranorex.Report.Info(String.Format("Copied: {0} to {1}", file, targetPath));
            }
            catch (Exception ex)
            {
                if (_ActivateRanorexOutput) Ranorex.Report.Failure(ex.Message);
                throw new ArgumentException(ex.Message);
            }

           
        }

        /// <summary>
        /// Shared result list for GetSubdirectories. A later call clears and refills the same list
        /// instance an earlier caller received.
        /// </summary>
        List<string> _Subfolders;
        public List<string> GetSubdirectories(string directory)
        {
            if (_Subfolders != null)
            {
                _Subfolders.Clear();
            }
            else
            {
                _Subfolders = new List<string>();
            }


            if (Directory.Exists(directory))
            {
                // The helper appends to _Subfolders, so the list must already be reset above. The
                // result holds every nested level, not just direct children.
                GetSubDirectorysHelper(directory);
            }
            else
            {
                if (_ActivateRanorexOutput) Ranorex.Report.Failure("Directory: " + directory + " does not exist.");
                throw new ArgumentException("Directory: " + directory + " does not exist.");
            }

            return _Subfolders;
        }

        private void GetSubDirectorysHelper(string directory)
        {
            // Depth-first: each subdirectory is added before its own children. A root holding A
            // (which holds A1) and B yields A, A\A1, B, with the order within a level taken from
            // Directory.GetDirectories.
            foreach (string subdirectory in Directory.GetDirectories(directory))
            {
                _Subfolders.Add(subdirectory);
                GetSubDirectorysHelper(subdirectory);
            }
        }

        /// <summary>
        /// Returns the full paths of files directly in the directory, or an empty list for an empty
        /// directory. A missing directory throws instead of returning null.
        /// </summary>
        public List<string> GetFilesFromDirectory(string directory)
        {
            List<string> files=null;

            if (Directory.Exists(directory))
            {
                files=new List<string>();
                foreach (string file in Directory.GetFiles(directory))
                {
                    files.Add(file);
                    if (_ActivateRanorexOutput) Ranorex.Report.Info("Found: " + file);
                }
            }
            else
            {
                if (_ActivateRanorexOutput) Ranorex.Report.Failure("Directory: " + directory + " does not exist.");
                throw new ArgumentException("ERRORy: " + directory + " does not exist.");
            }

            return files;
        }

        public List<string> GetFilesFromDirectoryByProductName(string directory, string productName)
        {
            List<string> files = null;

            if (Directory.Exists(directory))
            {
                files = new List<string>();
                foreach (string file in Directory.GetFiles(directory))
                {
                    // Case-insensitive match via ToLower on both sides. When productName is null,
                    // only files whose ProductName is also null match, such as files without
                    // version information.
                    if (FileVersionInfo.GetVersionInfo(file).ProductName?.ToLower() == productName?.ToLower())
                    {
                        files.Add(file);
                        if (_ActivateRanorexOutput) Ranorex.Report.Info("Found: " + file);
                    }
                }
            }
            else
            {
                if (_ActivateRanorexOutput) Ranorex.Report.Failure("Directory: " + directory + " does not exist.");
                throw new ArgumentException("ERROR: " + directory + " does not exist.");
            }

            return files;
        }

        /// <summary>
        /// Only paths starting with "%" are expanded. The token is everything up to the first
        /// backslash, so "%ProgramFiles%\App\a.exe" looks up "%ProgramFiles%" and replaces it with
        /// that variable's value; a path without a backslash is used whole as the token. A null
        /// path throws NullReferenceException at StartsWith.
        /// </summary>
        public string CheckForEnvironmentVariable(string path)
            {
            string temppath = path;
            string temp = "";
            string envName = "";

            if (path.StartsWith("%"))
            {
                int separatorIndex = path.IndexOf("\\");
                envName = separatorIndex >= 0 ? path.Substring(0, separatorIndex) : path;
                temp = GetPathByEnvironmentVariable(envName);
                // Replace substitutes every occurrence of the token in the path, not only the
                // leading one.
                temppath = temppath.Replace(envName, temp);
                if (_ActivateRanorexOutput) Ranorex.Report.Info("Changed Environmentvariable to path: " + temppath);
            }

            return temppath;
        }

        /// <summary>
        /// Accepts "%NAME%" or a bare "NAME". A token with a leading "%" but no trailing one goes
        /// to the else branch and is looked up with the "%" included.
        /// </summary>
        public string GetPathByEnvironmentVariable(string environmentVariable)
        {
            string basePath = "";

            // Null or empty input skips the lookup, so basePath stays an empty string and is
            // returned without an exception.
            if (!string.IsNullOrEmpty(environmentVariable))
            {
                if (environmentVariable.StartsWith("%") && environmentVariable.EndsWith("%"))
                {
                    //trim % on Start and End
                    basePath = environmentVariable.Trim(new Char[] { '%' });

                    //Env Variale
                    basePath = Environment.GetEnvironmentVariable(basePath);
                    if (_ActivateRanorexOutput) Ranorex.Report.Info(string.Format("BasePath: {0}", basePath));
                }
                else
                {
                    basePath = Environment.GetEnvironmentVariable(environmentVariable);
                    if (_ActivateRanorexOutput) Ranorex.Report.Info(string.Format("BasePath: {0}", basePath));
                }
            }

            // Environment.GetEnvironmentVariable returns null for an unknown variable, which is
            // turned into an error report and an ArgumentException.
            if (basePath == null)
            {
                if (_ActivateRanorexOutput) Ranorex.Report.Error(string.Format("BasePath: {0}", basePath));
                throw new ArgumentException(string.Format("Could not find Environment Variable {0}", environmentVariable));
            }

            return basePath;
        }

        public string GetCurrentUserPath()
        {
            string userpath=string.Empty;
            //Get the user path
            try
            {
                userpath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                if (_ActivateRanorexOutput) Ranorex.Report.Info(string.Format("Userpath: {0}", userpath));
            }
            catch (Exception ex)
            {
                if (_ActivateRanorexOutput) Ranorex.Report.Failure(ex.Message);
                // The original exception text goes only to the report; the thrown message is
                // fixed.
                throw new ArgumentException("Could not find path of current User");
            }


            return userpath;
        }

        /// <summary>
        /// checks, that the given fileversion is equal with the file
        /// </summary>
        /// <param name="file">File to check</param>
        /// <param name="expectedFileVersion">File version to verify</param>

        public void CheckFileVersion(string file, string expectedFileVersion)
        {
            if (File.Exists(file))
            {
                var fVInfo = FileVersionInfo.GetVersionInfo(file);
                // The check uses ProductVersion, not FileVersion, compared as exact strings, so
                // "1.2.0" does not match "1.2".
                var productVersion = fVInfo.ProductVersion;

                if (productVersion == expectedFileVersion)
                {
                    if (_ActivateRanorexOutput) Ranorex.Report.Info("Directory: " + file + " Expected: " + expectedFileVersion + " Current: " + productVersion);
                }
                else
                {
                    if (_ActivateRanorexOutput) Ranorex.Report.Failure("File: " + file + " does not have correct version. Expected: " + expectedFileVersion + " current: " + productVersion);
                    throw new ArgumentException("ERROR: " + file + " does not have correct version. Expected: " + expectedFileVersion + " current: " + productVersion);
                }
            }
            else
            {
                if (_ActivateRanorexOutput) Ranorex.Report.Failure("File: " + file + " not exists");
                throw new ArgumentException("ERROR: " + file + " not exists");
            }
        }

        #endregion
    }
}
