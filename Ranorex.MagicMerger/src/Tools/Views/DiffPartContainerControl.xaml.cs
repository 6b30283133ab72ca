using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Ranorex.Mvvm.Commands;

namespace Ranorex.Tools.Views
{
    /// <summary>
    /// Interaction logic for DiffPartContainerControl.xaml
    /// </summary>
    public partial class DiffPartContainerControl
    {
        /// <summary>
        /// Dependency property for <see cref="HeaderText"/>.
        /// </summary>
        public static readonly DependencyProperty HeaderTextProperty =
            DependencyProperty.Register("HeaderText", typeof(string), typeof(DiffPartContainerControl), new PropertyMetadata("Header"));

        /// <summary>
        /// Dependency property for <see cref="Icon"/>.
        /// </summary>
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register("Icon", typeof(ImageSource), typeof(DiffPartContainerControl), new PropertyMetadata(null));

        /// <summary>
        /// Dependency property for <see cref="Outline"/>.
        /// </summary>
        public static readonly DependencyProperty OutlineColorProperty =
            DependencyProperty.Register("Outline", typeof(Brush), typeof(DiffPartContainerControl), new PropertyMetadata(Brushes.White));

        /// <summary>
        /// Dependency property for <see cref="IsSelected"/>.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(DiffPartContainerControl), new PropertyMetadata());

        /// <summary>
        /// Dependency property for <see cref="OpenFileCommand"/>.
        /// </summary>
        public static readonly DependencyProperty OpenFileCommandProperty =
            DependencyProperty.Register("OpenFileCommand", typeof(DelegateCommand), typeof(DiffPartContainerControl), new PropertyMetadata(null));

        /// <summary>
        /// Dependency property for <see cref="DiffContent"/>.
        /// </summary>
        public static readonly DependencyProperty DiffContentProperty =
            DependencyProperty.Register("DiffContent", typeof(object), typeof(DiffPartContainerControl), new PropertyMetadata(null));

        /// <summary>
        /// Initializes a new instance of the <see cref="DiffPartContainerControl"/> class.
        /// </summary>
        public DiffPartContainerControl()
        {
            // Every property below is a dependency property so the XAML can bind it; the CLR
            // wrappers only forward to GetValue and SetValue.
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the header text.
        /// </summary>
        /// <value>
        /// The header text.
        /// </value>
        public string HeaderText
        {
            // Reads "Header", the registered default, until a value is set or bound.
            get { return (string)GetValue(HeaderTextProperty); }
            set { SetValue(HeaderTextProperty, value); }
        }

        /// <summary>
        /// Gets or sets the icon.
        /// </summary>
        /// <value>
        /// The icon.
        /// </value>
        public ImageSource Icon
        {
            // Null by default, so no image is supplied until a caller sets one.
            get { return (ImageSource)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        /// <summary>
        /// Gets or sets the color of the outline.
        /// </summary>
        /// <value>
        /// The color of the outline.
        /// </value>
        public Brush Outline
        {
            // Stored under the registered name "Outline", not the field's name; XAML bindings and
            // styles address it by that name, so keep both in step. Defaults to a white brush.
            get { return (Brush)GetValue(OutlineColorProperty); }
            set { SetValue(OutlineColorProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is selected; otherwise, <c>false</c>.
        /// </value>
        public bool IsSelected
        {
            // Registered with empty metadata, so an unset value reads as false.
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        /// <summary>
        /// Gets or sets the open file command.
        /// </summary>
        /// <value>
        /// The open file command.
        /// </value>
        public DelegateCommand OpenFileCommand
        {
            // Null unless set; only a DelegateCommand or null can be stored, another command type
            // is rejected by the property system.
            get { return (DelegateCommand)GetValue(OpenFileCommandProperty); }
            set { SetValue(OpenFileCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets the diff content.
        /// </summary>
        /// <value>
        /// The diff content.
        /// </value>
        public object DiffContent
        {
            // Typed as object so any model or element can serve as content; null by default.
            get { return GetValue(DiffContentProperty); }
            set { SetValue(DiffContentProperty, value); }
        }
    }
}
