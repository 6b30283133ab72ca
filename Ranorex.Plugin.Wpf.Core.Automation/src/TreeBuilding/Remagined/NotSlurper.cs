/*
 * Slurper that never replaces anything and always returns the element it is given.
 */
using System.Windows;

namespace Ranorex.Plugin.Wpf.Core.TreeBuilding.Remagined
{
    sealed class NotSlurper : IDepoSlurper
    {
        public static readonly IDepoSlurper Instance = new NotSlurper();

        public DependencyObject SlurpFromFixedElement(DependencyObject root)
        {
            return root;
        }
    }
}
