/*
 * Collects the trimmed text of each reference element in a test suite XML file, then checks
 * whether another assembly list names the same non-system references. The constructor fills the
 * list once, and the other members only read it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ranorex.Libs.Domain;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Testing
{
    internal class TestSuiteReferencedAssembliesXmlReader
    {
        private readonly List<string> referencedAssemblies = new List<string>();
        public TestSuiteReferencedAssembliesXmlReader(string testSuiteFilePath, bool readreferencedAssemblies )
        {
            using (var reader = RxXmlTextReader.FromFile(testSuiteFilePath))
            {
                while (reader.Read()) // read all nodes
                {
                    if (reader.NodeType != System.Xml.XmlNodeType.Element)
                        continue;

                    if (String.Equals(reader.Name, "testsuite", StringComparison.Ordinal))
                    {
                        // When the flag is false, reading stops at the first testsuite element, so
                        // only references that appear before it are collected.
                        if (readreferencedAssemblies) continue;
                        break;
                    }

                    if( String.Equals(reader.Name, XmlNodeNames.TestSuite.Reference, StringComparison.Ordinal) )
                    {
                        referencedAssemblies.Add(reader.ReadElementContentAsString().Trim());
                    }
                }
            }
        }

        /// <summary>
        /// Returns an array copy, so callers cannot change the stored list.
        /// </summary>
        public IList<string> ReferencedAssemblies => referencedAssemblies.ToArray();

        public bool CompareReferences(IList<string> otherReferencedAssemblies)
        {
            // Case-insensitive keys fold duplicates such as Foo.dll and foo.dll into one entry,
            // and system or Ranorex assemblies are skipped before counting.
            var uniqueAssemblies = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var assembly in otherReferencedAssemblies)
            {
                if(TestModuleActivator.IsSystemOrRanorexAssembly(assembly))
                    continue;
                uniqueAssemblies[assembly] = assembly;
            }
            // Equal counts plus every stored name being a key means both sides name the same set.
            // For example, other {A, a} gives one key and matches a stored list of just A.
            if( uniqueAssemblies.Count == referencedAssemblies.Count )
            {
                foreach (var assembly in referencedAssemblies)
                {
                    if (!uniqueAssemblies.ContainsKey(assembly)) return false;
                }
                return true;
            }
            return false;
        }
    }
}
