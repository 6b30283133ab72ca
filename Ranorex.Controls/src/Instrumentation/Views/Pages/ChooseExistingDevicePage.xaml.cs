/*
 * Passes the hosting window's native handle to ChooseExistingDevicePageViewModel whenever the page
 * loads or its DataContext changes. On load it also starts the device search. The handle is sent
 * before the search starts, so the view model already has it.
 */
using Ranorex.Controls.Instrumentation.ViewModels.Pages;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace Ranorex.Controls.Instrumentation.Views.Pages
{
    public partial class ChooseExistingDevicePage
    {
        public ChooseExistingDevicePage()
        {
            InitializeComponent();
            Loaded += ChooseExistingAdroidPage_Loaded;
            DataContextChanged += ChooseExistingDevicePage_DataContextChanged;

        }

        private void ChooseExistingAdroidPage_Loaded(object sender, RoutedEventArgs e)
        {
            PassWindowHandleToViewModel();

            if (DataContext is ChooseExistingDevicePageViewModel viewModel)
            {
                viewModel.StartDeviceSearch();
            }
        }

        /// <summary>
        /// The DataContext can be assigned or replaced after Loaded, so the new view model needs
        /// the handle too.
        /// </summary>
        private void ChooseExistingDevicePage_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            PassWindowHandleToViewModel();
        }
        private void PassWindowHandleToViewModel()
        {
            if (DataContext is not ChooseExistingDevicePageViewModel viewModel)
            {
                return;
            }

            var windowHandle = GetWindowHandle();
            viewModel.SetupWindowHandle(windowHandle);
        }

        /// <summary>
        /// Returns IntPtr.Zero when the page is not yet inside a window. WindowInteropHelper.Handle
        /// is also zero until that window's native handle exists.
        /// </summary>
        private IntPtr GetWindowHandle()
        {
            var window = Window.GetWindow(this);
            if(window == null)
            {
                return IntPtr.Zero;
            }

            return new WindowInteropHelper(window).Handle;
        }
    }
}
