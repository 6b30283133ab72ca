/*
 * Saves a TestSpecification into a new relative folder and loads it back. XmlLoadFromFile accepts
 * either a bare file name or a path that already starts with the folder, as Directory.GetFiles
 * returns it.
 */
using System;
using System.IO;
using FensaVio;
using Xunit;

namespace GFilesCheck.Tests
{
    public class XmlFileTests
    {
        [Fact]
        public void ASavedFileLoadsByNameAndByItsListedPath()
        {
            // a relative folder, as the performance combiner gets it; it lists the folder and passes each path
            var folder = Guid.NewGuid().ToString("N") + Path.DirectorySeparatorChar;
            try
            {
                AutomationHelperFunctions.XmlSaveToFile(folder, "spec.xml", new TestSpecification { Tester = "Anna" });

                Assert.Equal("Anna", AutomationHelperFunctions.XmlLoadFromFile<TestSpecification>(folder, "spec.xml")?.Tester);
                Assert.Equal("Anna", AutomationHelperFunctions.XmlLoadFromFile<TestSpecification>(folder, Directory.GetFiles(folder)[0])?.Tester);
            }
            finally
            {
                // Removed with its contents even when an assertion fails.
                Directory.Delete(folder, true);
            }
        }
    }
}
