/*
 * Upgrades a test suite file from version 3 through 6 to the latest format by building a new
 * testsuitedoc document and writing it over the same file. DoUpgrade loads the old XML, gives
 * entries ids, and wraps the old content in a new test suite node that holds one generated test
 * case. Beside that nested hierarchy it keeps a flat, id-sorted list of entry copies. Description
 * fixes run over that flat list, and then data sources, run configurations and references are
 * copied across. UpgradeSpecificNodes carries the suite's comment, report level and parameters
 * over to the new test case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Core;
using Ranorex.Libs;
using Ranorex.Libs.Linq;
using Ranorex.Libs.TestSuite;
using Ranorex.Libs.Xml;
using Ranorex.Tools.CommonVersionUpgrader;
using Ranorex.Core.Testing;
using Ranorex.Libs.Domain;
using Ranorex.Common.Data;
using HttpUtil = Ranorex.Libs.Xml.HttpUtil;

namespace Ranorex.Tools.Version6Upgrader
{
	internal sealed class TestSuiteUpgrader : Upgrader
	{
		private const string ContentXmlNodeName = "content";

		/// <summary>
		/// Both documents are set in DoUpgrade and read by the Handle methods, which therefore only
		/// work after DoUpgrade has loaded them.
		/// </summary>
		private XmlDoc newDoc;
		private XmlDoc xmlToUpgrade;

		public TestSuiteUpgrader (AbsoluteFilePath file)
			: base(file)
		{
		}

		/// <summary>
		/// Returns null rather than a default version when neither testsuite nor testsuitedoc has a
		/// parsable version attribute.
		/// </summary>
		protected override Version GetVersionImpl ()
		{
			Version result;
			if (!Version.TryParse (
				XmlTools.PreviewXmlAttribute (File.ToString (),
				new PreviewXmlData ("testsuite", StringTools.RxVersionAttributeName),
				new PreviewXmlData ("testsuitedoc", StringTools.RxVersionAttributeName)), out result))
			{
				return null;
			}
			return result;
		}

		protected override UpgraderResult DoUpgrade ()
		{
			xmlToUpgrade = XmlHelper.GetXmlFromFilePath (File);
			// Ids are assigned before anything is copied, because the new test case takes the old
			// root's id and the flat entry list is later sorted by id.
			EnsureAllTestSuiteEntriesHaveIds (xmlToUpgrade);
			if (xmlToUpgrade.Name != "testsuite") {
				throw new Exception (
					string.Format ("The file {0} you are trying to upgrade is not a TestSuite file!", File));
			}
			newDoc = new XmlDoc ("testsuitedoc");
			XmlHelper.AddRanorexVersionAttribute (newDoc);
			var newHierarchy = CreateNewTestSuiteEntryHierarchy ();
			newDoc.AddChild (newHierarchy.Root);
			// Order matters. Existing descriptions are HTML-encoded first, and then htmlcomment
			// children are renamed to description without encoding. Last, the target text is
			// stripped from descriptions of both kinds.
			TestSuiteFormatFixes.UpgradeTestCaseNodeDescriptionsToHtml (newHierarchy.FlatListOfChildren.Children);
			TestSuiteFormatFixes.RenameTestCaseNodeHtmlCommentToDescription (newHierarchy.FlatListOfChildren.Children);
			TestSuiteFormatFixes.RemoveTargetLinkFromHtmlComments (newHierarchy.FlatListOfChildren.Children);
			HandleDataSources ();
			HandleTestConfigurations ();
			HandleReferences ();
			HandleParameters ();
			XmlHelper.WriteXmlToFile (newDoc, File);
			return new UpgraderResult (null, null, null, GenericExtensions.ToEnumerable<AbsoluteFilePath> (File),
				null, null, null, false);
		}

		protected override IUpgraderMetaInfo MetaInfoImpl {
			get { return GetMetaInfo (); }
		}

		private static IUpgraderMetaInfo GetMetaInfo ()
		{
			return new UpgraderMetaInfo {
				FileExtension = new FileExtension ((CaseInsensitiveString) ("." + StringTools.TestSuiteExtension)),
				UpgradeRange =
					new VersionRange (UpgraderVersions.RanorexVersion3, UpgraderVersions.RanorexVersion6),
				ResultVersion = UpgraderVersions.Latest
			};
		}

		/// <summary>
		/// The flat list holds copies of every entry under content plus the new suite and test case
		/// nodes, sorted by id. The child hierarchy nests a shallow copy of the new suite, then the
		/// new test case, then copies of the old content's top-level entries. The old entries thus
		/// end up one level deeper, inside the generated test case.
		/// </summary>
		private CommonXmlUpgrading.TestSuiteEntryHierarchy CreateNewTestSuiteEntryHierarchy ()
		{
			if (!xmlToUpgrade.HasChild (ContentXmlNodeName)) {
				throw new InvalidOperationException ("Content section not found as part of the TestSuite");
			}
			var hierarchy = CommonXmlUpgrading.CreateTestSuiteEntryHierarchy ();
			var upgradeSpecificNodes = new UpgradeSpecificNodes ();
			// CreateUpgradedTestSuite must run before CreateTestCaseNode, since it captures the
			// attributes and parameters that the test case takes over.
			XmlNode newTestSuiteNode = upgradeSpecificNodes.CreateUpgradedTestSuite (xmlToUpgrade);
			XmlNode newTestCaseNode = upgradeSpecificNodes.CreateTestCaseNode (xmlToUpgrade);
			var allContainedNodes = TestSuiteEntryXmlFlattener.FlatListOfDeeplyClonedNodes (
				xmlToUpgrade.Child (ContentXmlNodeName));
			allContainedNodes.Add (newTestSuiteNode);
			allContainedNodes.Add (newTestCaseNode);
			CommonXmlUpgrading.SortById (allContainedNodes);
			hierarchy.FlatListOfChildren.Children = allContainedNodes;
			var newTestSuite = TestSuiteEntryXmlHelper.ShallowClone (newTestSuiteNode);
			var newTestCase = TestSuiteEntryXmlHelper.ShallowClone (newTestCaseNode);
			hierarchy.ChildrenHierarchy.AddChild (newTestSuite);
			newTestSuite.AddChild (newTestCase);
			XmlNode oldContent = xmlToUpgrade.Child (ContentXmlNodeName);
			if (oldContent.Children != null) {
				newTestCase.AddChildren (oldContent.Children.Select (CommonXmlUpgrading.DeepShallowCloneOfTestSuiteEntryHierarchy));
			}
			return hierarchy;
		}

		/// <summary>
		/// Walks all entries under the node and gives each one without an id a generated one.
		/// </summary>
		private static void EnsureAllTestSuiteEntriesHaveIds (XmlNode node)
		{
			foreach (var entry in TestSuiteEntryXmlFlattener.FlatList (node))
			{
				if (!entry.HasAttribute ("id"))
				{
					entry.Set ("id", XmlHelper.CreateGuid (entry));
				}
			}
		}

		/// <summary>
		/// Copies datasources when present, or else adds an empty element so the new document
		/// always has one; HandleReferences works the same way.
		/// </summary>
		private void HandleDataSources ()
		{
			if (xmlToUpgrade.HasChild ("datasources"))
			{
				var oldDataSources = xmlToUpgrade.Child ("datasources");
				newDoc.AddChild (oldDataSources.Clone ());
			} else
			{
				newDoc.AddElement ("datasources");
			}
		}

		/// <summary>
		/// Filters the run configurations and reports an info message when some were removed. If
		/// filtering throws, a warning is logged and the original element is copied unchanged.
		/// </summary>
		private void HandleTestConfigurations ()
		{
			if (!xmlToUpgrade.HasChild ("testconfigurations"))
			{
				return; // no run configurations, no problem
			}
			try
			{
				var previousRunConfigurations = xmlToUpgrade.Child ("testconfigurations");
				XmlNode upgradedConfigurations = TestSuiteFormatFixes.RemoveInvalidRunConfigurations (previousRunConfigurations);
				newDoc.AddChild (upgradedConfigurations);
				if (previousRunConfigurations.Children.Count > upgradedConfigurations.Children.Count)
				{
					AddInfo ("Removed invalid run configurations");
				}
			}
			catch (Exception ex)
			{
				AddWarning (string.Format ("Failed to update run configurations ({0})", ex.Message));
				newDoc.AddChild (xmlToUpgrade.Child ("testconfigurations").Clone ());
			}
		}

		private void HandleReferences ()
		{
			if (xmlToUpgrade.HasChild ("references"))
			{
				var oldReferences = xmlToUpgrade.Child ("references");
				newDoc.AddChild (oldReferences.Clone ());
			}
			else
			{
				newDoc.AddElement ("references");
			}
		}

		private void HandleParameters ()
		{
			if (!xmlToUpgrade.HasChild ("parameters"))
			{
				return;
			}
			xmlToUpgrade.Child ("parameters");
			// this is too old to do anything with it
		}

		/// <summary>
		/// Holds values read from the old suite node between the two create calls; they are reset
		/// at the start of each suite creation.
		/// </summary>
		private sealed class UpgradeSpecificNodes
		{
			private string testSuiteEntryComment;
			private string testSuiteEntryReportLevel;
			private string warnUnboundVariables;
			private string descriptionNode;
			private XmlNode testSuiteParametersNode;

			public XmlNode CreateUpgradedTestSuite (XmlNode original)
			{
				testSuiteEntryComment = null;
				testSuiteEntryReportLevel = null;
				warnUnboundVariables = null;
				descriptionNode = null;
				testSuiteParametersNode = null;
				// Htmlcomment, reportlevel, warnunboundvariables and description move to the test
				// case. The id is replaced by a generated one, and the version attribute is
				// dropped because a new one is added later. Every other attribute is copied.
				var newNode = new XmlNode (original.Name);
				foreach (var keyValuePair in original.Attributes)
				{
				    if (keyValuePair.Key == "htmlcomment")
				    {
				        testSuiteEntryComment = keyValuePair.Value;
				    }
				    else if (keyValuePair.Key == "reportlevel")
				    {
				        testSuiteEntryReportLevel = keyValuePair.Value;
				    }
				    else if (keyValuePair.Key == "warnunboundvariables")
				    {
				        warnUnboundVariables = keyValuePair.Value;
				    }
				    else if (keyValuePair.Key == "description")
				    {
				        descriptionNode = keyValuePair.Value;
				    }
                    else if (keyValuePair.Key == "id")
                    {
                        newNode.Set (keyValuePair.Key, XmlHelper.CreateGuid (original));
                    }
				    else if (keyValuePair.Key == StringTools.RxVersionAttributeName)
				    {

                        // skip existing version attribute, we will add our own later on
				    }
				    else
				    {
				        newNode.AddAttribute (keyValuePair.Key, keyValuePair.Value);
				    }
				}

				if (original.HasChild ("parameters"))
				{
					testSuiteParametersNode = original.Child ("parameters").Clone ();
				}

				return newNode;
			}

			public XmlNode CreateTestCaseNode (XmlNode original)
			{
				// The test case takes the old suite's name and id. The captured comment becomes an
				// htmlcomment child in CDATA, and the captured parameters become a child.
				var newNode = new XmlNode ("testcase") {
					["name"] = original["name"],
					["id"] = original["id"]
				};
				if (testSuiteEntryComment != null)
				{
					newNode.AddElementChildWithCData ("htmlcomment", testSuiteEntryComment);
				}
				if (testSuiteEntryReportLevel != null)
				{
					newNode["reportlevel"] = testSuiteEntryReportLevel;
				}
				if (warnUnboundVariables != null)
				{
					newNode["warnunboundvariables"] = warnUnboundVariables;
				}
				if (descriptionNode != null)
				{
					newNode["description"] = descriptionNode;
				}
				if (testSuiteParametersNode != null)
				{
					newNode.AddChild (testSuiteParametersNode);
				}
				return newNode;
			}
		}

		private static class TestSuiteFormatFixes
		{
			/// <summary>
			/// For each test case description, strips the target attribute text and writes the
			/// result back as a CDATA child.
			/// </summary>
			public static void RemoveTargetLinkFromHtmlComments (IEnumerable<XmlNode> flatList)
			{
				if (flatList == null)
				{
					return;
				}

				foreach (var flatEntry in flatList)
				{
					if (flatEntry.Name == "testcase" && flatEntry.HasChild ("description"))
					{
						var htmlCommentNode = flatEntry.Child ("description");
						var commentText = htmlCommentNode.InnerText;
						commentText = RemoveTargetAttribute (commentText);
						flatEntry.RemoveChild (htmlCommentNode);
						// add with CDATA so special characters don't have to be encoded
						flatEntry.AddElementChildWithCData ("description", commentText);
					}
				}

			}


			/// <summary>
			/// HtmlEncode runs before the newline replacement, so the inserted line breaks stay
			/// unescaped. For example, "a&lt;b", a newline and then "c" becomes
			/// "a&amp;lt;b&lt;br/&gt;c".
			/// </summary>
			public static void UpgradeTestCaseNodeDescriptionsToHtml (IEnumerable<XmlNode> flatList)
			{
				if (flatList == null)
				{
					return;
				}

				// have all those testcase descriptions properly escaped as HTML
				foreach (var flatEntry in flatList)
				{
					if (flatEntry.Name == "testcase" && flatEntry.HasChild ("description"))
					{
						var htmlCommentNode = flatEntry.Child ("description");
						var htmlCommentText = htmlCommentNode.InnerText;
						htmlCommentText = HttpUtil.HtmlEncode (htmlCommentText);
						htmlCommentText = htmlCommentText.Replace (Environment.NewLine, "<br/>");
						flatEntry.RemoveChild (htmlCommentNode);
						// add with CDATA so special characters don't have to be encoded
						flatEntry.AddElementChildWithCData ("description", htmlCommentText);
					}
				}
			}

			/// <summary>
			/// The htmlcomment text becomes a new description child. It is not HTML-encoded,
			/// because this runs after the encoding step.
			/// </summary>
			public static void RenameTestCaseNodeHtmlCommentToDescription (IEnumerable<XmlNode> flatList)
			{
				if (flatList == null)
				{
					return;
				}
				foreach (var flatEntry in flatList)
				{
				    if (flatEntry.Name == "testcase" && flatEntry.HasChild ("htmlcomment"))
					{
						var htmlCommentNode = flatEntry.Child ("htmlcomment");
						flatEntry.RemoveChild (htmlCommentNode);
						flatEntry.AddElementChildWithCData ("description", htmlCommentNode.InnerText);
					}
				}
			}

			/// <summary>
			/// Example: configurations named "" and "Run1" with a blank default leave only Run1,
			/// which then becomes the default.
			/// </summary>
			public static XmlNode RemoveInvalidRunConfigurations (XmlNode runConfigurations)
			{
				return SetNewDefaultRunConfigIfNotReadable (RemoveInvalidChildren (runConfigurations));
			}

			private static XmlNode RemoveInvalidChildren (XmlNode runConfigurations)
			{
				// Works on a clone so the original element stays intact for the fallback copy in
				// HandleTestConfigurations.
				var c = runConfigurations.Clone ();
				var children = SelectChildrenWithReadableNameAttribute (c.Children).ToList ();
				c.Children = children;
				return c;
			}

			private static IEnumerable<XmlNode> SelectChildrenWithReadableNameAttribute (IEnumerable<XmlNode> nodes)
			{
			    return nodes.Where (n => n.HasAttribute ("name")
			        && !n.Attributes["name"].IsNullOrWhiteSpace());
			}

			private static XmlNode SetNewDefaultRunConfigIfNotReadable (XmlNode c)
			{
				if (c.Attributes["default"].IsNullOrWhiteSpace()
					&& c.Children.Count > 0)
				{
					c.Attributes["default"] = c.Children.First ().Attributes ["name"];
				}
				return c;
			}

			private static string RemoveTargetAttribute (string commentText)
			{
				return commentText.Replace ("target='\"_blank\"'", "");
			}
		}
	}

	internal static class TestSuiteEntryXmlFlattener
	{
		/// <summary>
		/// Walks the node and all its descendants through Children and keeps the nodes that
		/// NodeRepresentsTestSuiteEntry accepts, nested entries included.
		/// </summary>
		public static IEnumerable <XmlNode> FlatList (XmlNode xmlToUpgrade)
		{
			return Seq.FromValue (xmlToUpgrade)
				.Flatten (x => x?.Children)
				.Choose ()
				.Where (TestSuiteEntryXmlHelper.NodeRepresentsTestSuiteEntry);
		}
		/// <summary>
		/// Like FlatList, but each entry is copied only with its non-entry descendants, so a nested
		/// entry appears as its own item rather than inside its parent.
		/// </summary>
		public static List<XmlNode> FlatListOfDeeplyClonedNodes (XmlNode xmlToUpgrade)
		{
			return Seq.FromValue (xmlToUpgrade)
				.Flatten (x => x?.Children)
				.Choose ()
				.Where (TestSuiteEntryXmlHelper.NodeRepresentsTestSuiteEntry)
				.Select (DeepCloneEntryForFlatList)
				.ToList ();
		}

		/// <summary>
		/// A child is copied along with its parent only when it has no name or its name is not a
		/// test suite entry name.
		/// </summary>
		private static bool ShouldNodeBeDeeplyCloned (XmlNode node)
		{
			return node.Name == null || !XmlNodeNames.ValidTestSuiteEntryNames.Contains (node.Name);
		}

		private static XmlNode DeepCloneEntryForFlatList (XmlNode original)
		{
			var newNode = original.CloneWithoutChildren ();
			if (original.Children == null)
			{
				return newNode;
			}
			// clone first level children chilren
			var children = original.Children.Where (ShouldNodeBeDeeplyCloned).Select (DeepCloneEntryForFlatList);
			newNode.AddChildren (children);
			return newNode;
		}
	}

	internal static class XmlFlattener
	{
		public static IEnumerable <XmlNode> FlatListOfNodes (XmlNode xmlToUpgrade)
		{
			return Seq.FromValue (xmlToUpgrade).Flatten (x => x?.Children);
		}
	}
}
