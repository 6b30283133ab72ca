using System;
using System.ComponentModel;
using System.Windows;

namespace Ranorex.Controls.Wpf.Markup
{
    /// <summary>
    /// This resource dictionary loads its specified source only at designtime and ignores it otherwise.
    /// </summary>
    public class DesignTimeResDict : ResourceDictionary
    {
        #region Source
        new public Uri Source
        {
            get
            {
                return base.Source;
            }
            set
            {
                // Outside the designer the assignment is dropped. At runtime the dictionary
                // therefore stays empty.
                if (InDesignMode) base.Source = value;
            }
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Reads the default of the design-mode metadata for all DependencyObjects, not a value on
        /// this element.
        /// </summary>
        private bool InDesignMode { get { return (bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue; } }
        #endregion
    }
}
