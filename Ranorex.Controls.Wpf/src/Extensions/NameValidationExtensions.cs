/*
 * Returns NameValidationRule.Instance for any Name; the Name it is called on is never read.
 */
using System.Windows.Controls;
using Ranorex.Common.Types;
using Ranorex.Controls.Wpf.Validation;

namespace Ranorex.Controls.Wpf.Extensions
{
	public static class NameValidationExtensions
	{
		public static ValidationRule GetValidationRule(this Name name)
		{
			return NameValidationRule.Instance;
		}
	}
}
