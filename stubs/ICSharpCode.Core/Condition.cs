// Stand-in of the IDE host's manifest condition (ICSharpCode.Core, the IDE framework the add-ins plug into; no registry
// serves it): a <Condition name="..."> element of an .addin manifest with its attributes.
using System.Collections.Generic;

namespace ICSharpCode.Core
{
    public class Condition
    {
        public Condition(string name, IDictionary<string, string> properties)
        {
            Name = name;
            Properties = properties;
        }

        public string Name { get; }

        public IDictionary<string, string> Properties { get; }
    }
}
