/*
 * Exposes a return value target, its type, and the settable variable bound to it.
 */
using System;
using System.ComponentModel;

namespace Ranorex.Core.Recorder
{
	internal interface IReturnVariable
	{
		/// <summary>
		/// Browsable(false) keeps this property out of property grids.
		/// </summary>
		[Browsable ( false )]
		string ReturnValueTarget { get; }

		[DisplayName ( "Return value type" )]
		Type ReturnType { get; }
        
        CaseInsensitiveString ReturnVariable { get; set; }
    }
}
