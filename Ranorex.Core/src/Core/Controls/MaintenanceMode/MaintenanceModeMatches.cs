using System;
using System.IO;

using Ranorex.Core.Resolver;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;

namespace Ranorex.Core.Controls.MaintenanceMode
{
    /// <summary>
    /// Available match types
    /// </summary>
    internal enum MatchType
    {
        Exists,
        NotExists,
        AttributeEqual,
        AttributeNotEqual,
        AttributeRegEx,
        AttributeContains,
        AttributeNotContains,
        RegEx = AttributeRegEx,
        CommandResult,
        FileExists
    }

    /// <summary>
    /// Defines a validatable match.
    /// </summary>
    internal interface IMatch
    {
        /// <summary>
        /// Name of the match
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Value of the match
        /// </summary>
        object Value { get; set; }
       
        /// <summary>
        /// Type of the match
        /// </summary>
        MatchType Type { get; }

    }
}
