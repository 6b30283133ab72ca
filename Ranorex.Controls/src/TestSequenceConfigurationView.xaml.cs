using System.Windows;
using System.Windows.Controls;

namespace Ranorex.Controls
{
    /// <summary>
    /// Interaction logic for TestSequenceConfigurationView.xaml
    /// </summary>
    /// <remarks>
    /// <para>For more details, please see the accompanying XAML file.</para>
    /// </remarks>
    public partial class TestSequenceConfigurationView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TestSequenceConfigurationView"/> class.
        /// </summary>
        public TestSequenceConfigurationView()
        {
            InitializeComponent();
        }
    }
}
