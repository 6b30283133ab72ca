using System;

namespace Ranorex.Controls.Infrastructure
{
    /// <summary>
    /// A control whose selection the property pad shows.
    /// </summary>
    public interface IHasPropertyContent
    {
        object[] SelectedObjects { get; }

        event Action SelectedObjectsChanged;

        void OnPropertyValueChanged(System.Windows.Forms.PropertyValueChangedEventArgs e);
    }
}
