using System;

#if !CODE_ANALYSIS
using System.Diagnostics.CodeAnalysis;
#endif

namespace Ranorex.Libs
{
    internal sealed class SetBackOnDispose<T> : IDisposable
    {
        public SetBackOnDispose(T original, T newValue, Action<T> setter)
        {
            if (setter == null)
            {
                throw new ArgumentNullException("setter");
            }

            this.original = original;
            this.setter = setter;

            this.setter(newValue);
        }

        private readonly T original;
        private readonly Action<T> setter;

#if !CODE_ANALYSIS
        [SuppressMessage("Microsoft.Design",
                         "CA1063:ImplementIDisposableCorrectly",
                         Justification = TestdataLogger.Invariant)]
#endif
        public void Dispose()
        {
            this.setter(this.original);
        }
    }
}
