using System.Collections.Generic;

namespace Ranorex.Core.Remoting.Data
{
    /// <summary>
    /// The list of <see cref="PhoneCall"/> items that a device action returns.
    /// </summary>
    public class PhoneCallCollection : List<PhoneCall>
    {
    }
}
