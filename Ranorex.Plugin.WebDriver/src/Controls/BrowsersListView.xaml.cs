/*
 * User control that disposes its data context when it is unloaded, if that context is disposable.
 */
using System;
using System.Windows.Controls;

namespace Ranorex.Plugin.Controls
{
    public partial class BrowsersListView : UserControl
    {
        public BrowsersListView()
        {
            InitializeComponent();
            
            Unloaded += (_, __) =>
            {
                (DataContext as IDisposable)?.Dispose();
            };
        }
    }
}
