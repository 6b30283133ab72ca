/*
 * Shows one of three comparison layouts and keeps the visible grid, its radio button and the
 * persisted setting in agreement. Each entry in items links a CompareLayout value to its grid and
 * radio button. At construction outside the designer, the stored layout (Rows if none is stored)
 * is applied and its button checked. A radio click shows the matching grid and writes the choice
 * back to the configuration. DiffTypeToLocalizedString maps a DiffType to its localized display
 * text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ranorex.Libs.LightInject;
using Ranorex.Tools.Resources;
using Ranorex.Tools.Services;
using Ranorex.Tools.Utils.Services;
using Ranorex.Tools.ViewModels.Interfaces;
using Ranorex.Tools.ViewModels.Interfaces.Factories;

namespace Ranorex.Tools.Views {
  using RadioButton = System.Windows.Controls.RadioButton;
  /// <summary>
  /// Interaction logic for ComparisonView.xaml.
  /// </summary>
  public partial class ComparisonView : UserControl {
    /// <summary>
    /// Assigned only outside design mode, so it stays null in the designer.
    /// </summary>
    readonly IConfiguration<MergerSettings> configuration;
    readonly List<ItemLink> items;

    public ComparisonView() {
      this.InitializeComponent();

      // The list must exist before OpenConfiguredView runs, because both ActivateLayout overloads
      // iterate it.
      items = new List<ItemLink> {
        new ItemLink(CompareLayout.Columns, this.contentLayoutThreeCols, this.radioButtonColumns),
        new ItemLink(CompareLayout.Rows, this.contentLayoutThreeRows, this.radioButtonRows),
        new ItemLink(CompareLayout.Perpendicular, this.contentLayoutPerpendicular, this.radioButtonPerpendicular)
      };

      if(!DesignerProperties.GetIsInDesignMode(this)) {
        this.configuration = SvcContainer.Locator.GetInstance<IConfiguration<MergerSettings>>();
        this.OpenConfiguredView();
      }
    }

    /// <summary>
    /// Public constant that formats DiffType according to localized string
    /// </summary>
    public static readonly Func<object, object, object> DiffTypeToLocalizedString = (o, p) => {
      // Unboxing throws if o is not a DiffType. Values without a case throw
      // NotImplementedException.
      var value = (DiffType)o;
      switch(value) {
        case DiffType.Structural:
          return MagicMergerLocalization.DiffTypeStructural;
        case DiffType.Text:
          return MagicMergerLocalization.DiffTypeText;
        case DiffType.Tree:
          return MagicMergerLocalization.DiffTypeTree;
        default:
          throw new NotImplementedException($"{value} not implemented.");
      }
    };

    void HandleActivateLayoutClick(Object sender, RoutedEventArgs e) => this.ActivateLayout(( RadioButton ) sender);

    void OpenConfiguredView() {
      var layout = this.configuration.GetValue(s => s.CompareLayout, CompareLayout.Rows);
      this.ActivateLayout(layout);
    }

    void ActivateLayout(CompareLayout layout) {
      foreach(var item in this.items) {
        var active = item.LayoutType == layout;
        // Hidden rather than Collapsed, so inactive grids still reserve their layout space.
        item.Layout.Visibility = active ? Visibility.Visible : Visibility.Hidden;
        // IsChecked is set on this path because the layout comes from the configuration, not from
        // a click.
        item.Activator.IsChecked = active;
      }
    }

    void ActivateLayout(RadioButton button) {
      foreach(var item in this.items) {
        var active = item.Activator == button;
        item.Layout.Visibility = active ? Visibility.Visible : Visibility.Hidden;
      }

      // Single throws unless the sender is exactly one of the three linked buttons.
      var selectedLayout = this.items.Single(i => i.Activator == button).LayoutType;
      // Persists the choice, so the next ComparisonView opens with the same layout.
      this.configuration.SetValue(s => s.CompareLayout = selectedLayout);
    }

    class ItemLink {
      public RadioButton Activator { get; }
      public Grid Layout { get; }
      public CompareLayout LayoutType { get; }

      public ItemLink(CompareLayout layoutType, Grid layout, RadioButton activator) {
        this.LayoutType = layoutType;
        this.Layout = layout;
        this.Activator = activator;
      }
    }
  }
}
