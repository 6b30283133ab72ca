namespace Ranorex.PDFReport.Resources
{
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCode]
    internal class Resource
    {
        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        internal Resource()
        {
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new System.Resources.ResourceManager("Ranorex.PDFReport.Resources.Resource", typeof(Resource).Assembly);
                }
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static System.Drawing.Bitmap blocked
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("blocked", resourceCulture); }
        }

        internal static System.Drawing.Bitmap check_inline
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("check_inline", resourceCulture); }
        }

        internal static System.Drawing.Bitmap checkmark
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("checkmark", resourceCulture); }
        }

        internal static System.Drawing.Bitmap error
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("error", resourceCulture); }
        }

        internal static System.Drawing.Bitmap error_inline
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("error_inline", resourceCulture); }
        }

        internal static System.Drawing.Bitmap failed
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("failed", resourceCulture); }
        }

        internal static System.Drawing.Bitmap if_condition_met
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("if_condition_met", resourceCulture); }
        }

        internal static System.Drawing.Bitmap if_condition_not_met
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("if_condition_not_met", resourceCulture); }
        }

        internal static System.Drawing.Bitmap logo
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("logo", resourceCulture); }
        }

        internal static System.Drawing.Bitmap play
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("play", resourceCulture); }
        }

        internal static System.Drawing.Bitmap play_video
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("play_video", resourceCulture); }
        }

        internal static string style
        {
            get { return ResourceManager.GetString("style", resourceCulture); }
        }

        internal static System.Drawing.Bitmap succeeded
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("succeeded", resourceCulture); }
        }

        internal static System.Drawing.Bitmap UIIconFolder
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("UIIconFolder", resourceCulture); }
        }

        internal static System.Drawing.Bitmap UIIconLink
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("UIIconLink", resourceCulture); }
        }

        internal static System.Drawing.Bitmap UIIconModuleGroup
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("UIIconModuleGroup", resourceCulture); }
        }

        internal static System.Drawing.Bitmap UIIconRecordingModule
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("UIIconRecordingModule", resourceCulture); }
        }

        internal static System.Drawing.Bitmap UIIconRecordingModuleRunIteration
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("UIIconRecordingModuleRunIteration", resourceCulture); }
        }

        internal static System.Drawing.Bitmap UIIconSmartFolder
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("UIIconSmartFolder", resourceCulture); }
        }

        internal static System.Drawing.Bitmap UIIconSmartFolderDataIteration
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("UIIconSmartFolderDataIteration", resourceCulture); }
        }

        internal static System.Drawing.Bitmap UIIconSmartFolderRunIteration
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("UIIconSmartFolderRunIteration", resourceCulture); }
        }

        internal static System.Drawing.Bitmap UIIconTestCase
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("UIIconTestCase", resourceCulture); }
        }

        internal static System.Drawing.Bitmap UIIconTestCaseDataIteration
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("UIIconTestCaseDataIteration", resourceCulture); }
        }

        internal static System.Drawing.Bitmap UIIconTestCaseRunIteration
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("UIIconTestCaseRunIteration", resourceCulture); }
        }

        internal static System.Drawing.Bitmap UIIconUserCodeModule
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("UIIconUserCodeModule", resourceCulture); }
        }

        internal static System.Drawing.Bitmap warning
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("warning", resourceCulture); }
        }

        internal static System.Drawing.Bitmap warning_inline
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("warning_inline", resourceCulture); }
        }
    }
}
