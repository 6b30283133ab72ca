/*
 * Classifies a parsed XML document by its root element name, ignoring case, as a test suite, a
 * repository or an MSBuild project. MergerLogicXml.GetFileType applies these checks in that order.
 */
using System;
using Ranorex.Common.Validation;
using Ranorex.Libs.Xml;

namespace Ranorex.Tools.Logic.Extensions
{
    internal static class XmlExtensionMethods
    {
        public static bool IsTestSuite(this XmlDoc doc)
        {
            doc.CheckNotNull(nameof(doc));

            return doc.Root.Name.Equals("testsuitedoc", StringComparison.InvariantCultureIgnoreCase);
        }

        public static bool IsRepository(this XmlDoc doc)
        {
            doc.CheckNotNull(nameof(doc));

            return doc.Root.Name.Equals("repository", StringComparison.InvariantCultureIgnoreCase);
        }

        public static bool IsMsbuildProject(this XmlDoc doc)
        {
            doc.CheckNotNull(nameof(doc));

            // Because case is ignored, a root named "project" also counts as an MSBuild project.
            return doc.Root.Name.Equals("Project", StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
