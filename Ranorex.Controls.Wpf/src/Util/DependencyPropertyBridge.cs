using System;
using System.Windows;
using System.Windows.Data;
using Ranorex.Common.Validation;

namespace Ranorex.Controls.Wpf.Util
{
    /// <summary>
    /// Bridges a binding defined outside of the framework tree.
    /// </summary>
    /// <remarks>
    /// Can be e.g. used to inject resources into a DataTemplate.
    /// </remarks>
    /// <example>
    /// <code lang="xml">
    /// <![CDATA[
    /// <ResourceDictionary xmlns="http://schemas.microsoft.com/winfx/2006/xaml/presentation"
    ///                     xmlns:x="http://schemas.microsoft.com/winfx/2006/xaml">
    /// 
    ///     <Bridging:DependencyPropertyBridge x:Key="ColorCollectionBridge"
    ///                                        TargetObject="{Binding Data, Source={x:Reference myComboBox}}"
    ///                                        TargetProperty="{x:Static ComboBox.ItemsSourceProperty}"
    ///                                        SourceObject="{x:Reference n}"
    ///                                        Path="Resources" />
    /// 
    ///     <DataTemplate x:Key="ColorItemTemplate">
    ///         <ComboBoxItem ... />
    ///     </DataTemplate>
    /// 
    /// </ResourceDictionary>
    ///]]>
    /// </code>
    /// </example>
    public sealed class DependencyPropertyBridge : DependencyObject, IDisposable
    {
        #region field

        private readonly Binding binding;
        private readonly DependencyObject target;
        private readonly DependencyProperty targetProperty;

        #endregion field

        #region constructor

        public DependencyPropertyBridge(DependencyObject sourceObject, PropertyPath path, DependencyObject target,
                                        DependencyProperty targetProperty)
        {
            sourceObject.CheckNotNull(nameof(sourceObject));

            this.target = target;
            this.targetProperty = targetProperty;

            binding = new Binding {
                Source = sourceObject,
                Path = path,
                Mode = BindingMode.OneWay
            };

            BindingOperations.SetBinding(this.target, this.targetProperty, binding);
        }

        #endregion constructor

        #region Dispose

        // IMPORTANT: Unfortunately we cannot have this class implementing the full MS DIsposable pattern since
        // - either there is no further XAML constructor called since there can be only one constructor called then.
        // - or the 'Dispose()' code isn't called; unfortunately the lifetime of a resource dictionary is controlled by an another external mechanism
        //   that we cannot hook into easily

        public void Dispose()
        {
            BindingOperations.ClearBinding(target, targetProperty);
        }

        #endregion Dispose
    }
}
