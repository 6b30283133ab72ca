using System;

namespace Ranorex.Tools.CommonVersionUpgrader
{
    /// <summary>
    /// A value that can be set exactly once; reading it before it is set throws.
    /// </summary>
    internal sealed class InitOnce<T>
    {
        private T value;

        public bool IsValueSet { get; private set; }

        public T Value
        {
            get
            {
                if (!IsValueSet)
                    throw new InvalidOperationException("The value has not been set.");
                return value;
            }
        }

        public void SetValue(T newValue)
        {
            if (IsValueSet)
                throw new InvalidOperationException("The value has already been set.");
            value = newValue;
            IsValueSet = true;
        }
    }
}
