namespace Ranorex.Controls.Editors.HtmlEditor
{
    /// <summary>
    /// The resources of the HTML editor: the page (<c>editor_bundle</c>) that the editor's browser shows, with the
    /// script functions the editor calls (getHtml, setHtml, hasEditorContentChanged, detectIE).
    /// </summary>
    internal static class EditorResources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("Ranorex.Controls.Editors.HtmlEditor.EditorResources", typeof(EditorResources).Assembly);
                return resourceMan;
            }
        }

        internal static string editor_bundle
        {
            get { return ResourceManager.GetString("editor_bundle"); }
        }
    }
}
