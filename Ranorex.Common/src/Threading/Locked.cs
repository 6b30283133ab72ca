using System.Threading;

namespace Ranorex.Common.Threading
{
    /// <summary>
    /// Guards a value with a private monitor; read and write it only through the scope returned by
    /// <see cref="Access"/>, and dispose that scope.
    /// </summary>
    public sealed class Locked<T>
    {
        private readonly object mutex = new object();
        private T value;

        public Locked() : this(default(T)) { }

        public Locked(T value)
        {
            this.value = value;
        }

        /// <summary>
        /// The guarded value; read it only while holding a scope from <see cref="Access"/>.
        /// </summary>
        public T Value => value;

        /// <summary>
        /// Blocks until the lock is free. The lock is reentrant on the same thread.
        /// </summary>
        public IWriteScope<T> Access()
        {
            return new WriteScope(this);
        }

        private sealed class WriteScope : IWriteScope<T>
        {
            private readonly Locked<T> outer;

            internal WriteScope(Locked<T> outer)
            {
                this.outer = outer;
                Monitor.Enter(this.outer.mutex);
            }

            public T Value
            {
                get { return outer.value; }
                set { outer.value = value; }
            }

            public void Dispose()
            {
                Monitor.Exit(outer.mutex);
            }
        }
    }

    /// <summary>
    /// Lets the compiler infer T from the value.
    /// </summary>
    public static class Locked
    {
        public static Locked<T> From<T>(T value)
        {
            return new Locked<T>(value);
        }
    }
}
