// Stand-in for WpfFormLibrary's Status window (not served): lists the view model's status flags.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace WpfFormLibrary.View
{
    public class StatusView : Window
    {
        public StatusView()
        {
            Title = "Status";
            SizeToContent = SizeToContent.WidthAndHeight;
            var list = new ItemsControl();
            list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("StatusFlags"));
            Content = list;
        }
    }
}
