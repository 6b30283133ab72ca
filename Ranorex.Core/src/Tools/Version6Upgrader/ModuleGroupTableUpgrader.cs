/*
 * Converts a module group table file into the version 6 layout. The old "modulegroups" root is
 * replaced by a "modulegroupdoc" document stamped with the Ranorex version, holding a test suite
 * entry hierarchy. That hierarchy gets a flat, id-sorted list of every entry plus a nested tree
 * under a newly created table node. Module and variable references in the flat list are then
 * rewritten as GUID strings, and the file is overwritten in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Types;
using Ranorex.Core;
using Ranorex.Libs.TestSuite;
using Ranorex.Libs.Xml;
using Ranorex.Tools.CommonVersionUpgrader;
using Ranorex.Common.Extensions;
using Ranorex.Core.Testing;

namespace Ranorex.Tools.Version6Upgrader {
  internal sealed class ModuleGroupTableUpgrader : Upgrader {
    public ModuleGroupTableUpgrader(AbsoluteFilePath file) : base(file) { }

    protected override IUpgraderMetaInfo MetaInfoImpl { get { return GetMetaInfo(); } }

    /// <summary>
    /// The version attribute is looked for on either an old "modulegroups" root or an already
    /// upgraded "modulegroupdoc" root. Unparseable or missing text gives null.
    /// </summary>
    protected override Version GetVersionImpl()
    {
      Version result;
      var versionString = XmlTools.PreviewXmlAttribute(File.ToString(),
          new PreviewXmlData("modulegroups", StringTools.RxVersionAttributeName),
              new PreviewXmlData("modulegroupdoc", StringTools.RxVersionAttributeName));
      if(!Version.TryParse(versionString, out result))
        return null;
      return result;
    }

    protected override UpgraderResult DoUpgrade()
    {
      //Retrieve Data
      var originalXml = XmlHelper.GetXmlFromFilePath(File);
      // Only an old-format root is accepted. An already upgraded file throws here before anything
      // is written.
      if(originalXml.Name != "modulegroups")
        throw new InvalidOperationException(string.Format("The file {0} you are trying to upgrade is not a ModuleGroupTable file!", File));

      //Build up new XML hierarchy
      var result = new XmlDoc("modulegroupdoc");
      XmlHelper.AddRanorexVersionAttribute(result);
      var summary = GetTestSuiteEntryHierarchy(originalXml);

      // Runs before the hierarchy is attached and touches only nodes in the flat list.
      UpgradeNonGuidReferencesToGuid(summary);
      ((XmlNode)result).AddChild(summary.Root);

      //Save XML
      XmlHelper.WriteXmlToFile(result, File);
      return new UpgraderResult(
          null,
          null,
          null,
          File.ToEnumerable(),
          null,
          null,
          null,
          false);
    }

    static IUpgraderMetaInfo GetMetaInfo()
    {
      var metaInfo = new UpgraderMetaInfo {
        FileExtension = new FileExtension("." + StringTools.ModuleGroupTableExtension),
        UpgradeRange = new VersionRange(UpgraderVersions.RanorexVersion3, UpgraderVersions.RanorexVersion6),
        ResultVersion = UpgraderVersions.Latest,
      };
      return metaInfo;
    }

    /// <summary>
    /// In the flat list, "testmodule" entries get their "ref" attribute rewritten. For
    /// "modulegroupdef" entries, every "modulevariable" node yielded by the flattener gets its
    /// "variableref" attribute rewritten. Nodes lacking the attribute are skipped, so no empty
    /// attribute gets created.
    /// </summary>
    static void UpgradeNonGuidReferencesToGuid(CommonXmlUpgrading.TestSuiteEntryHierarchy hierarchy)
    {
      foreach(var child in hierarchy.FlatListOfChildren.Children) {
        if(child.Name == "testmodule" && child.HasAttribute("ref")) {
          CommonXmlUpgrading.UpgradeStringToGuid(child, "ref");
        }
        if(child.Name == "modulegroupdef") {
          foreach(var grandchild in XmlFlattener.FlatListOfNodes(child)) {
            if(grandchild.Name != "modulevariable")
              continue;
            if(!grandchild.HasAttribute("variableref"))
              continue;
            CommonXmlUpgrading.UpgradeStringToGuid(grandchild, "variableref");
          }
        }
      }
    }

    /// <summary>
    /// The flat list starts with the new table node, followed by the flattened deep clones of each
    /// original child, and is then sorted by id. Because the table node's id is a fresh random
    /// GUID, its position after sorting differs from run to run. The tree side holds a shallow
    /// clone of the table node with clones of the original children beneath it.
    /// </summary>
    static CommonXmlUpgrading.TestSuiteEntryHierarchy GetTestSuiteEntryHierarchy(XmlNode xmlToUpgrade)
    {
      var result = CommonXmlUpgrading.CreateTestSuiteEntryHierarchy();

      var allChildren = new List<XmlNode>();
      var moduleGroupTable = CreateUpgradedModuleGroupTable(xmlToUpgrade);
      allChildren.Add(moduleGroupTable);
      if(xmlToUpgrade.Children != null) {
        foreach(var child in xmlToUpgrade.Children) {
          var flatList = TestSuiteEntryXmlFlattener.FlatListOfDeeplyClonedNodes(child);
          allChildren.AddRange(flatList);
        }
      }
      CommonXmlUpgrading.SortById(allChildren);
      result.FlatListOfChildren.Children = allChildren;
      var moduleGroupTableChild = TestSuiteEntryXmlHelper.ShallowClone(moduleGroupTable);
      result.ChildrenHierarchy.AddChild(moduleGroupTableChild);
      if(xmlToUpgrade.Children != null) {
        moduleGroupTableChild.AddChildren(
            xmlToUpgrade.Children.Select(
                CommonXmlUpgrading.DeepShallowCloneOfTestSuiteEntryHierarchy));
      }
      return result;
    }


    /// <summary>
    /// A missing name becomes an empty string, and each call assigns a new random GUID as the id.
    /// </summary>
    static XmlNode CreateUpgradedModuleGroupTable(XmlNode original)
    {
      var result = new XmlNode("modulegroups");
      result["name"] = original.HasAttribute("name") ? original["name"] : "";
      result["id"] = Guid.NewGuid().ToString();
      return result;
    }
  }
}
