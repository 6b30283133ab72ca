// Stand-in of the IDE host's add-in tree item (ICSharpCode.Core, the IDE framework the add-ins plug into; no registry
// serves it): the manifest entry a builder or pad is created from.
namespace ICSharpCode.Core
{
    public class Codon
    {
        public Codon(string name, string id)
        {
            Name = name;
            Id = id;
        }

        public string Name { get; }

        public string Id { get; }
    }
}
