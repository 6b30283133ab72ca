using System;
using Ranorex.Common.Validation;

namespace Ranorex.Dex.Infrastructure.Config
{
    /// <summary>
    /// Wraps a plain configuration: reads go to it, and every write is saved through the root.
    /// </summary>
    public abstract class AutoConfig<T>
    {
        private readonly IAutoConfigRoot root;

        protected AutoConfig(T manualConfig, IAutoConfigRoot root)
        {
            ManualConfig = manualConfig;
            this.root = root.CheckNotNull(nameof(root));
            InitSubAutoConfigs(manualConfig);
        }

        public T ManualConfig { get; }

        protected abstract void InitSubAutoConfigs(T manualConfig);

        protected TValue EnsureLoaded<TValue>(Func<T, TValue> read)
        {
            return read(ManualConfig);
        }

        protected void EnsureSaved(Action<T> write)
        {
            write(ManualConfig);
            root.Save();
        }
    }
}
