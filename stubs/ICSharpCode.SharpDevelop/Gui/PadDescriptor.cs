// Stand-in of the IDE framework's pad descriptor (ICSharpCode.SharpDevelop, not served): a pad registered with the
// workbench; its content is created from the class on first use.
using System;

namespace ICSharpCode.SharpDevelop.Gui
{
    public class PadDescriptor
    {
        IPadContent padContent;

        public PadDescriptor(Type padClass, string title)
        {
            PadClass = padClass;
            Title = title;
        }

        public Type PadClass { get; }

        public string Class => PadClass.FullName;

        public string Title { get; set; }

        public IPadContent PadContent
        {
            get
            {
                if (padContent == null)
                {
                    padContent = (IPadContent)Activator.CreateInstance(PadClass);
                }
                return padContent;
            }
        }
    }
}
