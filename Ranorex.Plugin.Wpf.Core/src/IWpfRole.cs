using System.Runtime.CompilerServices;
using System.Windows;
using Ranorex.Core;
using Ranorex.Core.Repository;

namespace Ranorex.Plugin
{
    /// <summary>
    /// [S] Describes custom WPF role information.
    /// </summary>
    internal interface IWpfRole
    {
        /// <summary>
        /// [S] The flavor element's role.
        /// </summary>
        Role Role { get; }

        EnsureVisibleBehaviorType EnsureVisibleBehaviorType { get; }

        /// <summary>
        /// [S] Invokes a custom action.
        /// </summary>
        /// <param name="element">The caller.</param>
        /// <param name="name">The action's name.</param>
        /// <param name="args">The action arguments.</param>
        /// <exception cref="InvalidElementStateException">Thrown when the underlying remote element is no longer valid.</exception>
        /// <returns>The action's results.</returns>
        object InvokeAction(WpfCoreFlavorElement element, string name, object[] args);

        /// <summary>
        /// [S] Sets a custom attribute value.
        /// </summary>
        /// <param name="element">The calling element.</param>
        /// <param name="name">The attribute name.</param>
        /// <param name="value">The new value.</param>
        /// <exception cref="InvalidElementStateException">Thrown when the underlying remote element is no longer valid.</exception>
        void SetAttributeValue(WpfCoreFlavorElement element, string name, object value);

        /// <summary>
        /// [S] Gets a custom attribute value.
        /// </summary>
        /// <param name="element">The calling element.</param>
        /// <param name="name">The attribute name.</param>
        /// <exception cref="InvalidElementStateException">Thrown when the underlying remote element is no longer valid.</exception>
        /// <returns>The current attribute value.</returns>
        object GetAttributeValue(WpfCoreFlavorElement element, string name);
    }
}
