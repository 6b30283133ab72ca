/*
 * Command-line entry point that merges a base, a "their" and a "my" blob file into a target file
 * through BlobMerge.MergeBlobs and reports the outcome as exit code 0 or 1. When the "my" file is
 * also the target, a temporary copy stands in as the "my" input. A dialog box can report success
 * or failure.
 */
using Ranorex.Core.Blob;
using System;
using System.IO;
using System.Windows.Forms;

namespace Ranorex.Tools
{
    internal class Program
    {
        /// <summary>
        /// Windows Forms message boxes expect a single-threaded apartment thread.
        /// </summary>
        [STAThread]
        private static int Main (string[] args)
        {
            // The dialog flag is the only optional argument, so any other count prints usage and
            // exits with 1.
            if (args.Length != 4 && args.Length != 5)
            {
                Console.WriteLine ("Syntax: Ranorex.Mergetool <basefile> <theirfile> <myfile> <targetfile> <(optional)showResultDialog>");
                return 1;
            }

            string basePath = args[0];
            string theirPath = args[1];
            string myPath = args[2];
            string resultPath = args[3];

            bool showResultDialog = false;
            if (args.Length > 4)
            {
                // Text that isn't "true" or "false" (any case) leaves the flag false.
                bool.TryParse (args[4], out showResultDialog);
            }

            try
            {
                // create tmp file if myfile is equal to resultfile to prevent only trimmed file
                string myTempPath = null;
                // This is an exact string match, so two different spellings of one file count as
                // distinct paths.
                if (myPath == resultPath)
                {
                    string ext = Path.GetExtension (myPath);

                    myTempPath = myPath + ".tmp";

                    // Delete first because File.Copy without overwrite throws if the temp file
                    // already exists. If either call fails, the error goes to the outer handler
                    // and no merge runs.
                    File.Delete (myTempPath);
                    File.Copy (myPath, myTempPath);

                    myPath = myTempPath;
                }

                BlobMerge.MergeBlobs (basePath, theirPath, myPath, resultPath, true);
                if (myPath != resultPath)
                {
                    // myPath now names the temp copy if one was made, otherwise the original "my"
                    // file, and that file gets overwritten with the result.
                    File.Copy (resultPath, myPath, true);
                }

                if (myTempPath != null)
                {
                    try
                    {
                        // A failed delete is ignored so a leftover temp file can't turn a finished
                        // merge into exit code 1.
                        File.Delete (myTempPath);
                    }
                    catch
                    {
                    }
                }

                if (showResultDialog)
                {
                    MessageBox.Show ("Successfully merged blob data into file '" + resultPath + "'.\n\n", 
                                     "Ranorex Merge Tool",
                                      MessageBoxButtons.OK, 
                                      MessageBoxIcon.Information);
                }

                return 0;
            }
            catch (Exception e)
            {
                // Without the dialog flag, a failure shows nothing and only the exit code reports
                // it.
                if (showResultDialog)
                {
                    MessageBox.Show ("Error while merging blob data into file '" + resultPath + "'.\n\n" + e,
                                     "Ranorex Merge Tool",
                                      MessageBoxButtons.OK,
                                      MessageBoxIcon.Error);
                }

                return 1;
            }
        }
    }
}
