/*
 * Calls the methods the Windows Forms plug-in runs inside the application directly on controls
 * created in the test. The first test checks that ListView subclasses, including generic ones, are
 * recognised from the type lineage a control reports. The second checks ListView reads of item
 * count, columns in display order and the text of a row.
 */
using System.Windows.Forms;
using Ranorex.Plugin;
using Ranorex.Plugin.WinForms;
using Ranorex.Plugin.WinForms.ControlTypes;
using Xunit;

// Mono's Windows Forms crashes the test host when these classes run at once: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ranorex.DesktopPlugins.Tests
{
    public class WinFormsInProcessTests
    {
        /// <summary>
        /// An empty subclass: its full name is not ListView's, so recognition must come from the
        /// lineage.
        /// </summary>
        class OrderList : ListView
        {
        }

        /// <summary>
        /// A generic subclass, whose full name carries type arguments, which must still be
        /// recognised as a ListView.
        /// </summary>
        class Grid<T> : ListView
        {
        }

        /// <summary>
        /// The lineage comes back as one string with one type name per line. Splitting on '\n'
        /// gives the names ControlType is built from.
        /// </summary>
        static ControlType TypeOf(System.Windows.Forms.Control control)
        {
            // what the plug-in reads from the application (RemotelyInvokedMethods runs there, on the control's thread)
            return new ControlType(((string)RemotelyInvokedMethods.GetControlTypeLineage(control, null)).Split('\n'));
        }

        [Fact]
        public void ListViewsAreRecognisedByTheTypeLineageTheControlReports()
        {
            var orderList = TypeOf(new OrderList());
            var grid = TypeOf(new Grid<int>());

            Assert.Equal(typeof(OrderList).FullName, orderList.FullName);
            Assert.True(WinFormsFlavorElement.IsAssignableFrom(typeof(ListView), orderList));
            Assert.Equal(typeof(Grid<int>).FullName, grid.FullName);
            Assert.True(WinFormsFlavorElement.IsAssignableFrom(typeof(ListView), grid));
            // A Button's lineage holds no ListView, so it must not match.
            Assert.False(WinFormsFlavorElement.IsAssignableFrom(typeof(ListView), TypeOf(new System.Windows.Forms.Button())));
        }

        [Fact]
        public void ListViewRowsAndColumnsAreReadInDisplayOrder()
        {
            var listView = new ListView { View = View.Details };
            listView.Columns.Add("Name");
            listView.Columns.Add("Price");
            listView.Columns.Add("Amount");
            listView.Items.Add("Apple");
            listView.Items.Add("Pear");
            // Moving column 0 to display position 2 gives the order Price (1), Amount (2), Name
            // (0), which is the { 1, 2, 0 } expected below.
            listView.Columns[0].DisplayIndex = 2;

            Assert.Equal(2, RemotelyInvokedMethods.ListView.ListViewGetItemsCount(listView, null));
            Assert.Equal(new[] { 1, 2, 0 }, RemotelyInvokedMethods.ListView.ListViewGetColumnIndicesSortedByDisplayIndex(listView, null));
            // IndexStore(1, -1) addresses row 1 with no column, which reads the item's own text,
            // "Pear".
            Assert.Equal("Pear", RemotelyInvokedMethods.ListView.GetText(listView, new IndexStore(1, -1)));
        }
    }
}
