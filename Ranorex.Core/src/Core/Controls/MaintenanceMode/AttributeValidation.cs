/*
 * Holds the element, path and match involved in an attribute validation, plus optional repository
 * item info. Only the element can change after construction, through UpdateElement.
 */
namespace Ranorex.Core.Controls.MaintenanceMode
{
    using Ranorex.Core.Repository;
    using Ranorex.Core.Reporting;
    using System.Collections.Generic;

	internal sealed class AttributeValidation : IAttributeValidation, IReportMetadata
	{
		public AttributeValidation(
			IElement element,
            RxPath rxPath,
			IMatch match,
            RepoItemInfo repoItemInfo = null)
		{
			this.Element = element;
			this.Path = rxPath;
			this.Match = match;
            this.RepoItemInfo = repoItemInfo;
		}

		public IElement Element { get; private set; }
		public RxPath Path { get; }
		public IMatch Match { get; }
        public RepoItemInfo RepoItemInfo { get; }

		public IDictionary<string, string> GetMetaInfos()
		{
			// Interning lets repeated match names, values and types share one string instance. The
			// same dictionary is both added to the activity stack's code meta info and returned to
			// the caller.
			var codeMetaInfos = new Dictionary<string, string>()
				{
					{ "matchname", string.Intern(this.Match.Name) },
					{ "matchvalue", string.Intern(this.Match.Value.ToString()) },
					{ "matchtype", string.Intern(this.Match.Type.ToString()) },
				};
			ActivityStack.AddCodeMetaInfo(codeMetaInfos);
			return codeMetaInfos;
		}

		public void UpdateElement(IElement element)
		{
			this.Element = element;
		}
	}
}
