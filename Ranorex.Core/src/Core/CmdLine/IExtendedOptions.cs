/*
 * Declares a contract for exposing options as a dictionary keyed by name.
 */
using System.Collections.Generic;

namespace Ranorex.Core.CmdLine
{
    interface IExtendedOptions
    {
        Dictionary<string, object> AsDictionary();
    }
}
