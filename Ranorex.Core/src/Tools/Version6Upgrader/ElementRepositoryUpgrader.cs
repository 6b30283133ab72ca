/*
 * Upgrades element repository XML to the latest format for files from the lowest version up to
 * version 6. ElementRepositoryUpgrader supplies the file type, the version range and the version
 * read from the repository element. It hands one ElementRepositoryNodeUgrader, built for the same
 * file, to the XmlDocUpgrader base. That node upgrader validates the old document, rewrites each
 * node and attribute, and then fills in missing ids, default attributes and the repository name.
 * The file path is kept so validation and naming can tell recording files (.rxrec) apart from
 * plain repository files.
 */
using System;
using System.Collections.Generic;
using Ranorex.Common;
using Ranorex.Common.Types;
using Ranorex.Core;
using Ranorex.Libs;
using Ranorex.Libs.Xml;
using Ranorex.Tools.CommonVersionUpgrader;
using Ranorex.Common.Extensions;
using Ranorex.Common.Validation;

namespace Ranorex.Tools.Version6Upgrader
{
	internal sealed class ElementRepositoryNodeUgrader : IXmlNodeUpgrader
	{
		private readonly AbsoluteFilePath file;

		public ElementRepositoryNodeUgrader (AbsoluteFilePath file)
		{
			this.file = file;
		}

		#region IXmlNodeUpgrader Members

		public void Validate (XmlDoc oldDoc)
		{
			// In a .rxrec file the repository is a child of the document root; in any other file
			// the root itself must be the repository element.
			var repositoryNode = file.File.Extension == FileExtension.FromString (".rxrec")
				? oldDoc.Child ("repository")
				: oldDoc;


			if (repositoryNode.Name != "repository")
			{
				throw new FormatException (string.Format ("Invalid {0} XML document. The {1} element does not exist.",
					"repository",
					"repository"));
			}
			repositoryNode.Get<string> ("name");
			// MUST have a rxversion or version attribute
			if (!repositoryNode.HasAttribute ("rxversion") && !repositoryNode.HasAttribute ("version"))
			{
				throw new KeyNotFoundException (string.Format ("The attribute '{0}' does not exist.", "rxversion"));
			}
			repositoryNode.Child ("rootfolder");
		}

		public void PostUpgradeAttributes (XmlNode newNode)
		{
		    AddMissingIds(newNode);
            AddMissingDefaults(newNode);
            UpdateRepositoryName(newNode);
		}

        public void PostUpgradeNode(XmlNode newNode)
        {
        }

        public void UpgradeNode (XmlNode oldNode, ref XmlNode newNode)
		{
			// An empty variables element directly under a repository that has a non-blank
			// relativepath is dropped by clearing the ref output node.
			if (newNode.Name == "variables" 
				&& oldNode.Children == null 
				&& oldNode.Parent != null 
				&& oldNode.Parent.Name == "repository"
				&& !string.IsNullOrWhiteSpace(oldNode.Parent.Get<string>("relativepath", null)))
			{
				newNode = null;
				return;
			}

            // When an element's only child is CDATA and the old parent is item or basepath, that
            // child becomes plain text, so the content is written without a CDATA wrapper.
            if (newNode.NodeType == XmlNodeType.Element
                && newNode.Children != null && newNode.Children.Count == 1
                && newNode.Children[0].NodeType == XmlNodeType.CData
                && oldNode.Parent != null)
            {
                var parentName = oldNode.Parent.Name;
                if (parentName == "item" || parentName == "basepath")
                {
                    // the C&P java code generation fails for <name><![CDATA[hello]]></name> but not for <name>hello</name>
                    newNode.Children[0].NodeType = XmlNodeType.Text;
                    return;
                }
                
            }

            if (newNode.Name == "var"
                    && oldNode.Children == null
                    && oldNode.Children == null)
            {
                // fix for omitted attributes in upgraded repositories
                newNode.AddText("");
                return;
            }
        }

		public void UpgradeAttribute (XmlNode newNode, ref KeyValuePair <string, string>? attributeKvp)
		{
			attributeKvp.CheckNotNull ("attributeKvp");
			KeyValuePair <string, string> attributeKpv = attributeKvp.Value;
			var key = attributeKpv.Key;
			// Both rxversion and the older version attribute end up as rxversion with the current
			// version string. On rootfolder, searchtimeout is forced to 0ms and elsewhere keeps
			// its value. Any other attribute is copied unchanged.
			if (key == "rxversion" || key == "version")
			{
				attributeKpv = new KeyValuePair <string, string> ("rxversion",
					UpgraderVersions.GetRanorexVersionString ());
			} else if (key == "searchtimeout")
			{
				var str = newNode.Name != "rootfolder" ? attributeKpv.Value : "0ms";
				attributeKpv = new KeyValuePair <string, string> (key, str);
			}
			newNode.AddAttribute (attributeKpv.Key, attributeKpv.Value);
		}

		#endregion

		/// <summary>
		/// Repository, folder, appfolder, item and rootfolder elements get a generated id only when
		/// they lack one, so existing ids are kept.
		/// </summary>
		private static void AddMissingIds (XmlNode newNode)
		{
			switch (newNode.Name)
			{
				case "repository":
				case "folder":
				case "appfolder":
				case "item":
				case "rootfolder":
					if (!newNode.HasAttribute ("id"))
					{
						newNode.Set ("id", XmlHelper.CreateGuid (newNode));
					}
					break;
			}
		}

        /// <summary>
        /// Defaults are added only when absent. Item and folder elements get searchtimeout 30000ms
        /// and capname unknown, plus usecache only when isrooted is true. Images get the name
        /// Screenshot.
        /// </summary>
        private static void AddMissingDefaults(XmlNode newNode)
        {
            switch (newNode.Name)
            {
                case "item":
                case "folder":
                case "appfolder":
                    XmlHelper.SetAttributeIfNotExists(newNode, "searchtimeout", "30000ms");
                    if (newNode.Get<bool>("isrooted", false))
                    {
                        XmlHelper.SetAttributeIfNotExists(newNode, "usecache", RepoAttributeDefaults.UseCache);
                    }
                    XmlHelper.SetAttributeIfNotExists(newNode, "capname", "unknown");
                    break;
                case "image":
                    XmlHelper.SetAttributeIfNotExists(newNode, "name", "Screenshot");
                    break;
            }
        }

		/// <summary>
		/// A non-blank relativepath supplies the name through its file name. Otherwise this file's
		/// name is used, with Repository appended for .rxrec files. The result goes through
		/// FixName, and the attribute is written only when it differs from the current name.
		/// </summary>
		private void UpdateRepositoryName (XmlNode newNode)
		{
			if (newNode.Name == "repository")
			{
				var path = newNode.Get<string> ("relativepath", null);
				path = string.IsNullOrWhiteSpace (path)
					? file.File.Name.Value +
					  (file.File.Extension == FileExtension.FromString (".rxrec") ? "Repository" : null)
					: RelativeFilePath.FromString (path).File.Name.Value;
				path = StringTools2.FixName (path, false, "");
				if (path != newNode.Get<string> ("name"))
				{
					newNode.Set ("name", path);
				}
			}
		}
	}

	internal sealed class ElementRepositoryUpgrader : XmlDocUpgrader
	{
		public ElementRepositoryUpgrader(AbsoluteFilePath file)
			: base (file, new ElementRepositoryNodeUgrader (file).ToEnumerable ())
		{
		}

		protected override IUpgraderMetaInfo MetaInfoImpl {
			get {
				return new UpgraderMetaInfo {
					FileExtension = new FileExtension ((CaseInsensitiveString) ("." + StringTools.RepositoryExtension)),
					UpgradeRange = new VersionRange (VersionChoice.Min, UpgraderVersions.RanorexVersion6),
					ResultVersion = UpgraderVersions.Latest
				};
			}
		}

		/// <summary>
		/// Reads rxversion, or version as the alternative, from the repository element; a missing
		/// or unparsable value yields 2.0, which still lies inside the upgrade range.
		/// </summary>
		protected override Version GetVersionImpl ()
		{
			Version result;
			if (!Version.TryParse (XmlTools.PreviewXmlAttribute (File.Value,
				new PreviewXmlData ("repository", "rxversion"),
				new PreviewXmlData ("repository", "version")), out result))
			{
				return new Version (2, 0);
			}
			return result;
		}

	}
}
