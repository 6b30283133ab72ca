using System;
using System.Globalization;
using System.Threading;

namespace Ranorex.Core
{
    public static partial class Util
    {
        /// <summary>
        /// Runs the calls inside its scope under the en-US culture of the current thread (Office automation
        /// expects it) and restores the previous cultures when disposed.
        /// </summary>
        public class EnUsCultureContext : IDisposable
        {
            private readonly CultureInfo oldCulture;
            private readonly CultureInfo oldUICulture;

            public EnUsCultureContext()
            {
                var thread = Thread.CurrentThread;
                oldCulture = thread.CurrentCulture;
                oldUICulture = thread.CurrentUICulture;
                var enUs = CultureInfo.GetCultureInfo("en-US");
                thread.CurrentCulture = enUs;
                thread.CurrentUICulture = enUs;
            }

            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            protected virtual void Dispose(bool disposing)
            {
                var thread = Thread.CurrentThread;
                thread.CurrentCulture = oldCulture;
                thread.CurrentUICulture = oldUICulture;
            }
        }
    }
}
