using System;

namespace Ranorex.Core.License {
    /// <summary>
    /// Additional (flags) describing ProductFeatures of RanorexLicenses.
    /// </summary>
    /// <remarks>The flags are interpreted bitwise; values should be combined with the
    /// bitwise OR (|) operator</remarks>
    [Flags]
    public enum ProductFeaturesFlags : int{
        /// <summary>
        /// default flag value
        /// </summary>
        Default = 0x0,

        /// <summary>
        /// License allows using the RanorexRemote with LabView
        /// </summary>
        LabView = 0x1,

        /// <summary>
        /// License is an evaluation license - one user may borrow multiple floating licenses
        /// </summary>
        Evaluation = 0x1 | 0x2,

        /// <summary>
        /// License is an evaluation license, but limited to one user borrowing max. at once any floating license
        /// </summary>
        EvaluationLimited = 0x10 | 0x40,

        /// <summary>
        /// Flags by which floating licenses may be distinguished
        /// </summary>
        FloatingLeasesMask = 0xFC,

        /// <summary>
        /// Usual flags which may be specfied for RanorexLicenses
        /// </summary>
        FeaturesMask = LabView
    }    //ProductFeaturesFlags
}  //Ranorex.Core.License
