using System;

namespace Ranorex.Core.Validation
{
    /// <summary>
    /// Represents a single validation message
    /// </summary>
    public interface IValidationMessage : IEquatable<IValidationMessage>
    {
        /// <summary>
        /// The validation message
        /// </summary>
        string ErrorMessage { get; }

        /// <summary>
        /// The help context 
        /// </summary>
        string ResolveMessage { get; }

        /// <summary>
        /// The link index
        /// </summary>
        int LinkIndex { get; }

        /// <summary>
        /// The message level of the validation message; either a warning or an error corresponing to its counterpart (i.e. Warning <-> IValidationResult.Warnings or validationMessage.LinkIndex == null;  
        /// Error <-> IValidationResult.Errors and validationMessage.LinkIndex != null)
        /// </summary>
        MessageLevel Level { get; }

        /// <summary>
        /// The message which is to be displayed 
        /// </summary>
        string DisplayMessage { get; }

        /// <summary>
        /// The index as string which is used for displaying the number in the report and in the json file,
        /// usually its the linkIndex but for the warnings, since a warning has not enough information
        /// to display a link, the linkIndex is always null and that the index rather be used for displaying
        /// the warning and the prefix "Warning" in the report
        /// </summary>
        int DisplayIndex { get; }
    }
}
