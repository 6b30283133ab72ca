// Stand-in of the IDE framework's WPF menu service (ICSharpCode.Core.Presentation, not served): context menus from built menu items, and
// key gestures bound to commands on an element.
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ICSharpCode.Core.Presentation
{
    public static class MenuService
    {
        public static ContextMenu CreateContextMenu(IList subItems)
        {
            var menu = new ContextMenu();
            foreach (var item in subItems)
                menu.Items.Add(item);
            return menu;
        }

        /// <summary>Binds the gesture to the command on the element (the main window's bindings when the element is
        /// null). The name is the binding's description only.</summary>
        public static void AddGestureToInputBindingOwner(UIElement owner, KeyGesture gesture, System.Windows.Input.ICommand command, string name, bool addToMainWindow = false)
        {
            var target = owner ?? Application.Current?.MainWindow;
            target?.InputBindings.Add(new KeyBinding(command, gesture));
        }
    }
}
