/*
 * Auto-resolves only attribute modify/modify conflicts on refimgid, using the resolution given at
 * construction. Every other conflict returns Continue and is left unresolved here.
 */
using Ranorex.Libs.Xml;

namespace Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge
{
	public class RepositoryAutoResolver : ConflictResolverBase<XmlNode>
	{
		readonly ConflictResolution preferredResolution;

		public RepositoryAutoResolver(ConflictResolution preferredResolution)
		{
			this.preferredResolution = preferredResolution;
		}

		public override ConflictResolution Resolve(MergeConflict<XmlNode> conflict)
		{
			if (conflict.Type == ConflictType.AttributeModifyModify &&
				conflict.RelatedAttribute.Name == "refimgid")
			{
				return preferredResolution;
			}

			return ConflictResolution.Continue;
		}
	}
}
