using System;
using System.Globalization;
using System.Windows.Controls;
using Ranorex.Common.Types;

namespace Ranorex.Controls.Wpf.Validation
{
    /// <summary>
    ///     Provides a fast access for Name check "Validate" methods if needed.
    /// </summary>
    public sealed class NameValidationRule : ValidationRule
    {
        /// <summary>
        /// Singleton instance
        /// </summary>
        internal static readonly NameValidationRule Instance = new NameValidationRule();

        /// <summary>
        /// Validates the given object wheter is it a valid Name string or not
        /// </summary>
        /// <param name="value">Object to validate</param>
        /// <returns>An empty string if name is valid; otherwise the error message.</returns>
        public static string Validate(object value)
        {
            try {
                new Name((string)value);
                return String.Empty;
            } catch (Exception e) {
                return e.Message;
            }
        }

        /// <summary>
        ///     Validates the specified value as WPF validation rule
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="cultureInfo">The culture information.</param>
        /// <returns></returns>
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var r = Validate(value);
            if (!String.IsNullOrEmpty(r))
                return new ValidationResult(false, r);

            return ValidationResult.ValidResult;
        }
    }
}
