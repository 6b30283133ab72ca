/*
 * Represents a test suite folder in the report tree; it carries a folder name and comment, adds
 * the name to the backslash-separated PathName, and writes a single foldername attribute on a
 * Folder element.
 */
using System.Diagnostics;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Reporting
{
    [DebuggerDisplay("TestFolderActivity: {" + nameof(FolderName) + "}")]
    public sealed class TestFolderActivity : Activity, ITestFolderActivity
    {
        public TestFolderActivity(string folderName, string comment)
            :base(Duration.Zero)
        {
            FolderName     = folderName;
            DetailMessage  = comment;
        }

        public string FolderName { get; }
        public override string DetailMessage { get; }

        internal override string PathName => Parent?.PathName + "\\" + FolderName;

        protected override string TypeName => "Folder";

        protected override void DecorateXml(XmlPrinter printer)
        {
            printer.Attribute(
                n: "foldername",
                value: FolderName);
        }
    }
}
