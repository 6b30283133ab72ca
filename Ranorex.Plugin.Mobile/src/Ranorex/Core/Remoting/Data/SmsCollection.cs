using System.Collections.Generic;

namespace Ranorex.Core.Remoting.Data
{
    /// <summary>
    /// The list of <see cref="Sms"/> items that a device action returns.
    /// </summary>
    public class SmsCollection : List<Sms>
    {
    }
}
