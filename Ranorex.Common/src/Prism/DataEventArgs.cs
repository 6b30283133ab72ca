using System;

namespace Ranorex.Common.Prism
{
    /// <summary>
    /// Provides a simple data event args for passing a  single data value within event args.
    /// </summary>
    /// <typeparam name="TData">The type of the <see cref="Value" /> property.</typeparam>
    public class DataEventArgs<TData> : EventArgs
    {
        /// <summary>
        /// Set once in the constructor; for a reference type only the reference is fixed, not the
        /// object's state.
        /// </summary>
        private readonly TData value;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataEventArgs{TData}"/> class.
        /// </summary>
        /// <param name="value"></param>
        public DataEventArgs(TData value)
        {
            this.value = value;
        }

        /// <summary>
        /// A value.
        /// </summary>
        public TData Value
        {
            get { return value; }
        }
    }
}
