// Stand-in for Microsoft.Xaml.Behaviors' Behavior (the package is not served): attaches to one
// element and tells the derived class.
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    public abstract class Behavior
    {
        internal abstract void Attach(DependencyObject element);

        internal abstract void Detach();
    }
}
