/*
 * Holds a sequence of quick fixes, which stays null if the parameterless constructor is used. It
 * does not derive from Response, so it cannot serve as the result type of the OmniServerExtensions
 * overloads.
 */
using System.Collections.Generic;

namespace Ranorex.Rox.Shared.Protocol
{
    public class QuickFixResponse
    {
        public QuickFixResponse(IEnumerable<QuickFix> quickFixes)
        {
            QuickFixes = quickFixes;
        }

        public QuickFixResponse()
        {
        }

        public IEnumerable<QuickFix> QuickFixes { get; set; }
    }
}
