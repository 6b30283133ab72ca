/*
 * Shared helpers for the version 6 XML upgraders. They read a node's Ranorex version and create
 * the empty hierarchy container that upgraded documents are built into. They also sort entries by
 * id, clone test suite entry trees, and rewrite id-like attributes as GUID strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Core;
using Ranorex.Libs;
using Ranorex.Libs.TestSuite;
using Ranorex.Libs.Xml;
using Ranorex.Tools.CommonVersionUpgrader;
using Ranorex.Core.Testing;

namespace Ranorex.Tools.Version6Upgrader {
  static class CommonXmlUpgrading {
    /// <summary>
    /// The null check happens here because GetRxVersion reads attributes without checking its
    /// argument.
    /// </summary>
    public static bool IsPreVersion6(XmlNode node)
    {
      if(node == null) throw new ArgumentNullException("node");
      return GetRxVersion(node) < UpgraderVersions.RanorexVersion6;
    }

    private static Version GetRxVersion(XmlNode node)
    {
      Version version;
      // The "rxversion" attribute is preferred and "version" is the fallback. Missing or
      // unparseable text yields a null Version.
      var text = node.Get<string>("rxversion", null) ?? node.Get<string>("version", null);
      return Version.TryParse(text, out version) ? version : null;
    }

    internal struct TestSuiteEntryHierarchy {
      public XmlNode Root;
      public XmlNode FlatListOfChildren;
      public XmlNode ChildrenHierarchy;
    }

    /// <summary>
    /// Builds a root node with two children, in this order: a flat list of every entry and a nested
    /// child hierarchy. Callers fill both through the returned handles.
    /// </summary>
    public static TestSuiteEntryHierarchy CreateTestSuiteEntryHierarchy() {
      var root = new XmlNode("testsuiteentryhierarchy");
      var flatListOfChildren = new XmlNode("flatlistofchildren");
      var childHierarchy = new XmlNode("childhierarchy");
      root.AddChild(flatListOfChildren);
      root.AddChild(childHierarchy);
      return new TestSuiteEntryHierarchy {
        Root = root,
        FlatListOfChildren = flatListOfChildren,
        ChildrenHierarchy = childHierarchy
      };
    }

    /// <summary>
    /// Sorts the list in place by the "id" attribute, compared as a case-insensitive string, so ids
    /// differing only in letter case compare equal.
    /// </summary>
    public static void SortById(List<XmlNode> nodes)
    {
      if(nodes == null) throw new ArgumentNullException("nodes");
      nodes.Sort(
          (xml1, xml2) => {
            var id1 = xml1.Get<CaseInsensitiveString>("id");
            var id2 = xml2.Get<CaseInsensitiveString>("id");
            return id1.CompareTo(id2);
          });
    }


    /// <summary>
    /// Shallow-clones the node, then recurses only into children that represent test suite entries.
    /// Any other child nodes are left out of the copy at every depth.
    /// </summary>
    public static XmlNode DeepShallowCloneOfTestSuiteEntryHierarchy(XmlNode original) {
      var result = TestSuiteEntryXmlHelper.ShallowClone(original);
      if(original.Children == null) return result;
      result.AddChildren(
          original.Children.
              Where(TestSuiteEntryXmlHelper.NodeRepresentsTestSuiteEntry).
              Select(DeepShallowCloneOfTestSuiteEntryHierarchy));
      return result;
    }

    /// <summary>
    /// Overwrites the attribute with the string form of the GUID that GetOrCreateUUID returns for
    /// its current value.
    /// </summary>
    internal static void UpgradeStringToGuid(XmlNode node, string attributeName) {
      var id = StringTools2.GetOrCreateUUID(node[attributeName]);
      node[attributeName] = id.ToString();
    }
  }
}
