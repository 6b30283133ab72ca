using System;
using System.Collections.Generic;

namespace Ranorex.Core.Remote.Infra
{
    /// <summary>
    /// Names the members of a stored class that must be present in the stored data.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    internal sealed class RequiredMemberAttribute : Attribute
    {
        public RequiredMemberAttribute(params string[] memberNames)
        {
            MemberNames = memberNames ?? new string[0];
        }

        public IList<string> MemberNames { get; }
    }
}
