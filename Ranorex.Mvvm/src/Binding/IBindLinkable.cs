using System;

namespace Ranorex.Mvvm.Binding
{
    /// <summary>
    /// Owner a bind reports its validation errors and value changes to.
    /// </summary>
    public interface IBindLinkable : IValidationErrorHandler, IRaisePropertyChanged
    {
        Boolean HasValidationErrors { get; }
    }
}
