/*
 * Guards one value with a private monitor: Access locks it and returns a scope whose Value reads
 * and writes the wrapped field until Dispose unlocks it.
 */
using System.Threading;

namespace Ranorex.Plugin.Wpf.Core.Common
{
    internal sealed class Locked<T>
    {
        public Locked( T value )
        {
            mutex = new object();
            this.value = value;
        }

        public IWriteScope<T> Access()
        {
            return new WriteScope( this );
        }

        private sealed class WriteScope : IWriteScope<T>
        {
            internal WriteScope( Locked<T> outer )
            {
                this.outer = outer;
                // The lock is taken here, so it is held from the moment Access returns. Dispose
                // must run on the same thread, because Monitor.Exit throws otherwise.
                Monitor.Enter( this.outer.mutex );
            }

            public T Value
            {
                get => outer.value;
                set => outer.value = value;
            }

            public void Dispose()
            {
                Monitor.Exit( outer.mutex );
            }

            private readonly Locked<T> outer;
        }

        private readonly object mutex;
        private T value;
    }
}
