/*
 * Contract for storing and clearing a validation error per property name.
 */
using Ranorex.Common.Types;

namespace Ranorex.Mvvm
{
    public interface IValidationErrorHandler
    {
        void SetValidationError(Name propertyName, Readable error);

        bool ClearValidationError(Name propertyName);
    }
}
