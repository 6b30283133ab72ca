// Stand-in of the IDE host's missing-resource exception (ICSharpCode.Core, the IDE framework the add-ins plug into; no
// registry serves it).
using System;

namespace ICSharpCode.Core
{
    public class ResourceNotFoundException : Exception
    {
        public ResourceNotFoundException(string resource) : base("Resource not found: " + resource)
        {
        }
    }
}
