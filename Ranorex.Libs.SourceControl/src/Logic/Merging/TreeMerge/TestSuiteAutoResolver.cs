/*
 * Auto-resolves test-suite conflicts that involve only variable or module names. Attribute clashes
 * on a var's variablename or on a testmodule's name keep the base value. A modify/delete or
 * delete/modify on a var whose only changed attribute is variablename resolves toward the
 * deletion. Anything else returns Continue.
 */
using Ranorex.Libs.Xml;

namespace Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge
{
	public class TestSuiteAutoResolver : ConflictResolverBase<XmlNode>
	{
		public override ConflictResolution Resolve(MergeConflict<XmlNode> conflict)
		{
			if (conflict.Type == ConflictType.AttributeModifyModify)
			{
				if (conflict.RelatedRightNode.Name == "var" && conflict.RelatedAttribute.Name == "variablename")
					return ConflictResolution.TakeBase;
				else if (conflict.RelatedRightNode.Name == "testmodule" && conflict.RelatedAttribute.Name == "name")
					return ConflictResolution.TakeBase;
			}
			else if (conflict.Type == ConflictType.ModifyDelete && conflict.RelatedDiffItem is ModifiedDiffItem<XmlNode> diffItem)
			{
				// A count of one with this key means no attribute other than variablename was
				// changed.
				if (conflict.RelatedLeftNode.Name == "var" && diffItem.Attributes.Count == 1 && diffItem.Attributes.ContainsKey("variablename"))
					return ConflictResolution.IgnoreModifyDelete;
			}
			else if (conflict.Type == ConflictType.DeleteModify && conflict.RelatedDiffItem is DeletedDiffItem<XmlNode>)
			{
				if (conflict.RelatedRightNode.Name == "var")
				{
					var diff = TreeDiff<XmlNode>.GetAttributesDiff(conflict.RelatedBaseNode, conflict.RelatedRightNode);
					if (diff.Attributes.Count == 1 && diff.Attributes.ContainsKey("variablename"))
						return ConflictResolution.DeleteModifyPreferDelete;
				}
			}

			return ConflictResolution.Continue;
		}
	}
}
