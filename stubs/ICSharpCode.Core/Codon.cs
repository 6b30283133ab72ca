// Stand-in of the IDE framework's codon (ICSharpCode.Core, not served): one item of an .addin manifest path, its
// element name, id and attributes; builds its class by name through the add-in tree.
using System.Collections.Generic;

namespace ICSharpCode.Core
{
    public class Codon
    {
        readonly Dictionary<string, string> properties;

        public Codon(string name, Dictionary<string, string> properties)
        {
            Name = name;
            this.properties = properties;
        }

        public string Name { get; }

        public string Id => this["id"];

        /// <summary>The conditions of the manifest that enclose this item (all held when it was built).</summary>
        public IReadOnlyList<Condition> Conditions { get; internal set; } = new List<Condition>();

        public string this[string key] => properties.TryGetValue(key, out var value) ? value : "";

        public object BuildItem(object caller)
        {
            var created = AddInTree.CreateObject(this["class"]);
            if (created is ICommand command)
            {
                command.Owner = caller;
            }
            return created;
        }
    }
}
