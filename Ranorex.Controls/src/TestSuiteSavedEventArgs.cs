namespace Ranorex.Controls
{
    /// <summary>
    /// The testsuites save event argument.
    /// </summary>
    /// <since>9.0</since>
    public class TestSuiteSavedEventArgs : System.EventArgs
    {
       /// <summary>
        /// Initializes a new instance of <see cref="TestSuiteSavedEventArgs"/>.
        /// </summary>
        /// <param name="fileName">test suite file name.</param>
        public TestSuiteSavedEventArgs(string fileName)
        {
            FileName = fileName;
        }

        public string FileName {get; private set;}
    }
}
