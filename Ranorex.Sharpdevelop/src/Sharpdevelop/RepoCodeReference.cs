/*
 * Records where a repository item, identified by ReferencedId, is referenced in code, and orders
 * such references first by file name and then by start position in the file.
 */
using ICSharpCode.NRefactory.Ast;
using ICSharpCode.SharpDevelop.Dom;
using System;

namespace Ranorex.Sharpdevelop
{
    class RepoCodeReference : IComparable, IComparable<RepoCodeReference>
    {
        public RepoCodeReference(ICSharpCode.SharpDevelop.Dom.ResolveResult domResolveResult, Expression expressionResolveResult, Guid referencedId, string fileName)
        {
            DomResolveResult = domResolveResult;
            ExpressionResolveResult = expressionResolveResult;
            ReferencedId = referencedId;
            FileName = fileName;
        }
        
        internal ICSharpCode.SharpDevelop.Dom.ResolveResult DomResolveResult { get; }

        internal Expression ExpressionResolveResult { get; }

        internal string FileName { get; }

        internal Guid ReferencedId { get; }

        public int CompareTo(object obj)
        {
            return CompareTo(obj as RepoCodeReference);
        }

        public int CompareTo(RepoCodeReference other)
        {
            // Any reference sorts after null, and CompareTo(object) turns objects that are not a
            // RepoCodeReference into null, so they also give 1.
            if (other == null)
            {
                return 1;
            }

            if (other == this)
            {
                return 0;
            }

            // The equality check ignores case, but the ordering is ordinal and case-sensitive:
            // "a.cs" against "B.cs" compares 97 with 66 and returns a positive value. Names equal
            // apart from case fall through to the expression start locations.
            if (!other.FileName.Equals(FileName, StringComparison.OrdinalIgnoreCase))
            {
                return string.Compare(FileName, other.FileName, StringComparison.Ordinal);
            }

            var thisLocation = ExpressionResolveResult.StartLocation;
            var otherLocation = other.ExpressionResolveResult.StartLocation;

            return thisLocation.CompareTo(otherLocation);
        }
    }
}
