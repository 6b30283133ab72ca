using System;
using System.Collections.Generic;
using System.Linq;

namespace Ranorex.Integrations.TestRail.Core.RestApi
{
    /// <summary>
    /// Several failures of one operation, each kept as an inner exception; the message lists them all.
    /// </summary>
    internal sealed class RxAggregateException : AggregateException
    {
        public RxAggregateException(IEnumerable<Exception> exceptions)
            : this(exceptions.ToList())
        {
        }

        private RxAggregateException(IList<Exception> exceptions)
            : base(string.Join(Environment.NewLine, exceptions.Select(e => e.Message)), exceptions)
        {
        }
    }
}
