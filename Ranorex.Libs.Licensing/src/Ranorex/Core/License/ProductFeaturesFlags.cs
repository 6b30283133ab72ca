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
        /// No flag (the license server's name of <see cref="Default"/>)
        /// </summary>
        None = Default,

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
        FeaturesMask = LabView,

        /// <summary>
        /// The feature bits that floating leases are matched by
        /// </summary>
        F0 = FeaturesMask,

        /// <summary>
        /// The bits that give the number of concurrent leases of a floating license (shifted right by two)
        /// </summary>
        Concurrent = 0x3C,

        /// <summary>
        /// License is a trial license
        /// </summary>
        Trial = 0x100,

        /// <summary>
        /// License is a 7 days trial license
        /// </summary>
        Trial7Days = Trial | 0x200,

        /// <summary>
        /// License grants access to the pro API within the licensed domain
        /// </summary>
        DomainBasedProApiAccess = 0x400,

        /// <summary>
        /// HTTPS monitoring is switched on
        /// </summary>
        HttpsMonitoringOn = 0x800,

        /// <summary>
        /// AutoCorrect is restricted
        /// </summary>
        FeatureRestrictedAutoCorrectOn = 0x1000
    }    //ProductFeaturesFlags
}  //Ranorex.Core.License
