namespace Ranorex.Controls.Components
{
    /// <summary>
    /// The window that shows one page control of a wizard at a time.
    /// </summary>
    internal interface IControlHost
    {
        void Host(string title, System.Windows.Forms.Control control, ILayoutStyle style);

        void CloseHost(System.Windows.Forms.DialogResult result);
    }
}
