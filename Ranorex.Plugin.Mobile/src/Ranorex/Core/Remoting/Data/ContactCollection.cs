using System.Collections.Generic;

namespace Ranorex.Core.Remoting.Data
{
    /// <summary>
    /// The list of <see cref="Contact"/> items that a device action returns.
    /// </summary>
    public class ContactCollection : List<Contact>
    {
    }
}
