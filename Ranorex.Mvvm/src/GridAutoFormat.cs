/*
 * Implements the Format70_30 attached property for WPF grids: setting it to true hooks the grid's
 * Loaded event, and on each load Format adds the columns and rows and places the children.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Ranorex.Mvvm
{
    /// <summary>
    /// Attached layout of a two-column form grid: <c>Format70_30</c> gives the grid a 70 % and a 30 % column
    /// and, where the grid declares no rows, puts its children two to a row in their order.
    /// </summary>
    public static class GridAutoFormat
    {
        public static readonly DependencyProperty Format70_30Property = DependencyProperty.RegisterAttached(
            "Format70_30", typeof(bool), typeof(GridAutoFormat), new PropertyMetadata(false, OnFormat70_30Changed));

        public static bool GetFormat70_30(DependencyObject obj)
        {
            return (bool)obj.GetValue(Format70_30Property);
        }

        public static void SetFormat70_30(DependencyObject obj, bool value)
        {
            obj.SetValue(Format70_30Property, value);
        }

        private static void OnFormat70_30Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = d as Grid;
            // Only a Grid reacts, and only to a change to true; setting it back to false leaves
            // the Loaded handler attached.
            if (grid == null || !(bool)e.NewValue)
                return;
            grid.Loaded += (s, args) => Format(grid, 70, 30);
        }

        private static void Format(Grid grid, double first, double second)
        {
            // Column definitions already declared are kept as they are, so only a grid with none
            // gets the 70 and 30 star widths.
            if (grid.ColumnDefinitions.Count == 0)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(first, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(second, GridUnitType.Star) });
            }
            // Once rows exist, later loads leave the layout unchanged.
            if (grid.RowDefinitions.Count > 0)
                return;
            for (int i = 0; i < grid.Children.Count; i++)
            {
                // A row is added at each even index; e.g. five children give three auto rows, and
                // child 4 lands in row 2, column 0.
                if (i % 2 == 0)
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                Grid.SetRow(grid.Children[i], i / 2);
                Grid.SetColumn(grid.Children[i], i % 2);
            }
        }
    }
}
