using System;
using Ranorex.Libs;

namespace Ranorex.Core.Data
{
    /// <summary>
    /// Type of a <see cref="IDataBindingInfo">Ranorex.Core.Data.DataBindingInfo</see>.
    /// </summary>
    public enum DataBindingType
    {
        /// <summary>
        /// DataConnector (column).
        /// </summary>
        [Localization("Ranorex.Core.CoreResources", "DataBindingType_DataConnector")]
        DataConnector,

        /// <summary>
        /// Parameter.
        /// </summary>
        [Localization("Ranorex.Core.CoreResources", "DataBindingType_Parameter")]
        Parameter,
    }
	
	  /// <summary>
    /// Announces a <see cref="IDataBindingInfo">Ranorex.Core.Data.DataBindingInfo</see>'s capabilities.
    /// </summary>
    /// <remarks>Instance objects of this type are created inside Ranorex.</remarks>
    public interface IDataBindingInfo
    {
        /// <summary>
        /// Gets the plain name of the Data Binding.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the case-insensitive (AGUIDString) owner guid of the Data Binding.
        /// </summary>
        CaseInsensitiveString OwnerGuidString { get; }

        /// <summary>
        /// Gets the long form of the Data Binding.
        /// </summary>
        string FullName { get; }

        /// <summary>
        /// Gets Type of the Data Binding.
        /// </summary>
        DataBindingType Type { get; }

        /// <summary>
        /// Gets the current value of the Data Binding.
        /// </summary>
        string Value { get;set; }

        /// <summary>
        /// Gets whether the value of <see cref="Value"/> should be masked in the <see cref="Report"/>.
        /// </summary>
        string Mask { get;set; }

        /// <summary>
        /// Gets whether the masked value of <see cref="Value"/> shown in the <see cref="Report"/>. 
        /// </summary>
        string MaskedUIValue { get; }

        /// <summary>
        /// Gets path of the Data File, where the Data Binding has been defined.
        /// </summary>
        string SourceDisplayName { get; }
    }
}
