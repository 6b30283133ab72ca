/*
 * Runs a trivial async delegate and waits on it. If that throws FileLoadException, it shows an
 * error message box and exits the process with code 0.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Ranorex.Controls.Properties;

namespace Ranorex.Controls.Utils
{
    internal static class PrerequisiteChecker
    {
        public static void CheckAsyncFeatureIsWorking()
        {
            try
            {
                // Exceptions of any other type are not caught here and propagate to the caller.
                new Func<Task>(async () => await Task.FromResult(0)).Invoke().Wait();
            }
            catch (FileLoadException)
            {
                MessageBox.Show(Resources.CheckAsyncFeatureIsWorkingErrorMessage, Resources.CheckAsyncFeatureIsWorkingErrorTitle);
                Environment.Exit(0);
            }
        }
    }
}
