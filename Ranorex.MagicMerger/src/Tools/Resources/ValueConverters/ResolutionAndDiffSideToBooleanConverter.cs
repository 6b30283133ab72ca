namespace Ranorex.Tools.Resources.ValueConverters
{
	using System;
	using System.Globalization;
	using System.Windows.Data;
	using Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge;
	using Ranorex.Tools.ViewModels.Implementations.Runtime;

	/// <summary>
	/// Converts the resolution and diff-side to boolean.
	/// </summary>
	/// <remarks>
	/// True means: Diff side corresponds to resolution side.
	/// False means: Diff side doesn't correspond to resolution side.
	/// </remarks>
	public sealed class ResolutionAndDiffSideToBooleanConverter : IMultiValueConverter
	{
		/// <summary>
		/// Expects at least three values: resolution, diff side, and whether sides are shown at
		/// all.
		/// </summary>
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// Check wheter to set the value at all (i.e. this is a merge operation!)
			var shouldShowSide = values[2];
			// Any non-bool third value (for example an unset binding) falls through, so the side
			// is still matched against the resolution; only an explicit false hides it.
			if (shouldShowSide is bool)
			{
				var side = (bool)shouldShowSide;
				if (!side)
				{
					return false;                
				}
			}

			// Determine visibility.
			var resolutionValue = values[0];
			if (resolutionValue is ConflictResolution)
			{
				var resolution = (ConflictResolution)resolutionValue;

				var diffSideValue = values[1];
				if (diffSideValue is DiffSide)
				{
					var diffSide = (DiffSide)diffSideValue;
					// Each side is true only for its matching resolution; any other resolution
					// breaks out and ends at the final false.
					switch (diffSide)
					{
						case DiffSide.Mine:
							{
								if (resolution == ConflictResolution.TakeLeft)
									return true;
							}
							break;

						case DiffSide.Base:
							{
								if (resolution == ConflictResolution.TakeBase)
									return true;
							}
							break;

						case DiffSide.Theirs:
							{
								if (resolution == ConflictResolution.TakeRight)
									return true;
							}
							break;

						default:
							return false;
					}
				}
			}

			return false;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
