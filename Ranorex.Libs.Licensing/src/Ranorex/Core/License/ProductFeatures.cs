using System;
using System.Runtime.CompilerServices;

namespace Ranorex.Core.License
{
    /// <summary>
    /// Feature support for the license.
    /// </summary>
    public sealed class ProductFeatures<T> : RestrictedBool<T>
    {
        LabViewFeature _labView;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private ProductFeatures()
        {
        }

        /// <summary>
        /// Indicates LabView feature was requested.
        /// </summary>
        public bool LabView
        {
            get { return _labView; }
        }

        /// <summary>
        /// Creates a <see cref="ProductFeatures{T}"/> instance.
        /// </summary>
        /// <param name="flags">Flags type where each bit will be used to initialize the result object.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ProductFeatures<T> Create(ProductFeaturesFlags flags)
        {
            var pf = new ProductFeatures<T>();
            if ((flags & ProductFeaturesFlags.LabView) > 0)
                pf._labView = new LabViewFeature();
            return pf;
        }

        #region Nested Type LabViewFeature
        sealed class LabViewFeature : RestrictedBool<T>
        {
            public LabViewFeature()
            {}
        }
        #endregion
    }
}
