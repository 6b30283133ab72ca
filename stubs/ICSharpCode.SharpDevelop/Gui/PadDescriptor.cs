// Stand-in of the IDE framework's pad descriptor (ICSharpCode.SharpDevelop, not served): a pad of the manifest, its
// class created by name on first use; or a pad of the host itself.
using ICSharpCode.Core;

namespace ICSharpCode.SharpDevelop.Gui
{
    public class PadDescriptor
    {
        IPadContent padContent;

        public PadDescriptor(Codon codon)
        {
            Class = codon["class"];
            Title = StringParser.Parse(codon["title"]);
            Category = codon["category"];
        }

        /// <summary>A pad of the host itself, made by the host.</summary>
        public PadDescriptor(IPadContent padContent)
        {
            Class = padContent.GetType().FullName;
            this.padContent = padContent;
        }

        public string Class { get; }

        public string Title { get; }

        public string Category { get; }

        public bool IsVisible { get; set; }

        public IPadContent PadContent
        {
            get
            {
                CreatePad();
                return padContent;
            }
        }

        public void CreatePad()
        {
            if (padContent == null)
            {
                padContent = (IPadContent)AddInTree.CreateObject(Class);
            }
        }

        public void BringPadToFront()
        {
            WorkbenchSingleton.Workbench.ShowPad(this);
        }
    }
}
