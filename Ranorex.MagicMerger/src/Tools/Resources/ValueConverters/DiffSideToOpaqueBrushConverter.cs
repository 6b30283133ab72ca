/*
 * Multi-binding converter that colors a brush by DiffSide: values[0] picks ColorBase, ColorMine or
 * ColorTheirs, and values[1] gives the opacity. The array must hold at least two elements, since
 * both indexes are read.
 */
namespace Ranorex.Tools.Resources.ValueConverters
{
	using System;
	using System.Globalization;
	using System.Windows.Data;
	using System.Windows.Media;
	using Ranorex.Tools.ViewModels.Implementations.Runtime;

	public sealed class DiffSideToOpaqueBrushConverter : IMultiValueConverter
	{
		private const double DefaultOpacity = 1.0;

		public Color ColorBase { get; set; }

		public Color ColorMine { get; set; }

		public Color ColorTheirs { get; set; }

		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			var opacity = DefaultOpacity;
			// A second value that is not a double keeps the default of 1.0. For example,
			// {DiffSide.Mine, 0.5} gives ColorMine at half opacity, and {DiffSide.Base, null}
			// gives ColorBase fully opaque.
			if (values[1] is double)
			{			
				opacity = (double)values[1];
			}

			var diffSideValue = values[0];		
			if (diffSideValue is DiffSide)
			{
				var diffSide = (DiffSide)diffSideValue;
				{
				   return this.GetBrush(diffSide, opacity);
				}
			}

			// Reached only when values[0] is not a DiffSide, whatever values[1] holds.
			throw new ArgumentException("values does not contain correct types.");
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Builds a new brush on every call, so each bound element gets its own brush.
		/// </summary>
		private SolidColorBrush GetBrush(DiffSide diffSide, double opacity)
		{
			switch (diffSide)
			{
				case DiffSide.Mine:
					return new SolidColorBrush(this.ColorMine) { Opacity = opacity };
				case DiffSide.Base:
					return new SolidColorBrush(this.ColorBase) { Opacity = opacity };
				case DiffSide.Theirs:
					return new SolidColorBrush(this.ColorTheirs) { Opacity = opacity };
				default:
					throw new ArgumentOutOfRangeException("diffSide");
			}
		}
	}
}
