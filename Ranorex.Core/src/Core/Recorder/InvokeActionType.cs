using System.Runtime.Serialization;

namespace Ranorex.Core.Recorder
{
    /// <summary>Invoke Action Types</summary>
    public enum InvokeActionType
    {
        // Default
        /// <summary>Invokation type unknown</summary>
        [EnumMember]
        Unknown,

        /// <summary>Invokation performed by adapter</summary>
        [EnumMember]
        Adaptor,

        /// <summary>Invokation performed by user-defined action</summary>
        [EnumMember]
        Custom
    }
}
