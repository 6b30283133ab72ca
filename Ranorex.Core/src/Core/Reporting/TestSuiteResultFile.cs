using System.IO;

namespace Ranorex.Core.Reporting
{
	/// <summary>
	/// This class represents the test suite result file. The file contains
	/// information about the report file that is generated on test suite end.
	/// </summary>
	internal class TestSuiteResultFile
	{
		readonly string path;

		protected TestSuiteResultFile (string path)
		{
			this.path = path;
		}

		public string ReportFileName { get; set; }

        	
		/// <summary>
		/// Opens the specified path.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <returns></returns>
		public static TestSuiteResultFile Open (string path)
		{
			if (!System.IO.File.Exists (path)) return null;

			TestSuiteResultFile obj = new TestSuiteResultFile (path);
			obj.Read ();

			return obj;
		}

		/// <summary>
		/// Creates the specified path.
		/// </summary>
		/// <param name="path">The path.</param>
		/// <returns></returns>
		public static TestSuiteResultFile Create (string path)
		{
			return new TestSuiteResultFile (path);
		}

		/// <summary>
		/// Writes this instance.
		/// </summary>
		public void Write ()
		{
			File.WriteAllText (path, ReportFileName);
		}

		/// <summary>
		/// Reads this instance.
		/// </summary>
		public void Read ()
		{
			try {
				string[] contents = File.ReadAllLines (path);
				ReportFileName = contents[0];
			} catch {
				ReportFileName = null;
			}
		}
		
		/// <summary>
		/// Tries to delete the current path.
		/// </summary>
		/// <returns>True if the path was deleted, otherwise false</returns>
		public bool TryDelete()
		{
			try
			{
				File.Delete(path);
			}
			catch
			{
				return false;
			}
			return true;
		}
	}
}
