using System;

namespace Ranorex.Core
{
	/// <summary>
	/// Interface for action arguments controls
	/// </summary>
	internal interface IActionArgumentsControl
	{
        /// <summary>
        /// Gets a value indicating whether the current set of action arguments is valid.
        /// </summary>
        bool ArgumentsValid
        {
            get;
        }

        event EventHandler<EventArgs> ArgumentsValidChanged;

        object GetArgValue( ActionDescriptor.Argument argDescriptor);    
	}
}
