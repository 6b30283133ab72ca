/*
 * Reports UTC as returned by the license service. Every read of UtcNow opens a new
 * LicensorContext, calls Synchronize and disposes the context, so each read is a server round trip
 * and any exception reaches the caller.
 */
using System;
using Ranorex;
using Ranorex.Common;
using Ranorex.Common.Time;
using Ranorex.Core.License;

namespace Infralution.Licensing
{
    internal sealed class ServerTimeSource : IClock
    {
        public static IClock Instance { get; } = new ServerTimeSource();

        private ServerTimeSource()
        {
        }

        public DateTime UtcNow
        {
            get { return GetUtcFromServer(); }
        }

        public DateTime LocalNow
        {
            get { throw new NotSupportedException("Local time is not provided by this clock."); }
        }

        private DateTime GetUtcFromServer()
        {
            using (var context = new LicensorContext())
                return context.Service.Synchronize();
        }
    }
}
