namespace Ranorex.Integrations.TestRail.Controls.Views
{
    public partial class ConnectionLoginView
    {
        /// <summary>
        /// Layout and bindings live in the XAML; DataContext comes from the parent.
        /// </summary>
        public ConnectionLoginView()
        {
            InitializeComponent();
        }
    }
}
