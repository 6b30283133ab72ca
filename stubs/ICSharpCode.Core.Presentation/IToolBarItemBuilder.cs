// Stand-in of the IDE host's toolbar item builder interface (ICSharpCode.Core.Presentation, the IDE framework's WPF
// library; no registry serves it): the toolbar creates the builder named in the manifest and hands it the window.
using System.Windows;

namespace ICSharpCode.Core.Presentation
{
    public interface IToolBarItemBuilder
    {
        void Initialize(UIElement inputBindingOwner, Codon codon, object owner);
    }
}
