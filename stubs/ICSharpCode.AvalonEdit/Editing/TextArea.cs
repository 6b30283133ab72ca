// Stand-in for AvalonEdit's TextArea (AvalonEdit is not served): the editing area of a text editor: its document, caret,
// selection and text view; services (such as the IDE's text editor) are added by the host.
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Rendering;

namespace ICSharpCode.AvalonEdit.Editing
{
    public sealed class TextArea : Control, IServiceProvider
    {
        readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public TextArea()
        {
            Caret = new Caret(this);
            Selection = Selection.Empty;
        }

        public TextView TextView { get; } = new TextView();

        public TextDocument Document { get; set; }

        public Caret Caret { get; }

        public Selection Selection { get; set; }

        public void AddService(Type serviceType, object service) => services[serviceType] = service;

        public object GetService(Type serviceType) => services.TryGetValue(serviceType, out var service) ? service : null;
    }
}
