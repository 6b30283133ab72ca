/*
 * Value converter that maps a DiffSide to one of three images held in settable properties. A side
 * whose image was never set gives null. Values that are not a DiffSide, null included, throw
 * ArgumentException, and undefined enum values throw ArgumentOutOfRangeException. Converting back
 * is not supported.
 */
namespace Ranorex.Tools.Resources.ValueConverters
{
	using System;
	using System.Globalization;
	using System.Windows.Data;
	using System.Windows.Media.Imaging;
	using Ranorex.Tools.ViewModels.Implementations.Runtime;

	public sealed class DiffSideToIconConverter : IValueConverter
	{
		public BitmapImage BaseImage { get; set; }

		public BitmapImage MineImage { get; set; }

		public BitmapImage TheirsImage { get; set; }

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is DiffSide)
			{
				var side = (DiffSide)value;
				switch (side)
				{
					case DiffSide.Mine:
						return this.MineImage;
					case DiffSide.Base:
						return this.BaseImage;
					case DiffSide.Theirs:
						return this.TheirsImage;
					default:
						throw new ArgumentOutOfRangeException("value");
				}
			}
			else
			{
				throw new ArgumentException(string.Format(
					"{0} is not of type {1}.",
					"value",
					typeof(DiffSide)));
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
