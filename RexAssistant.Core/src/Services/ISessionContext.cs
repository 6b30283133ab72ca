using System.Collections.Generic;
using RexAssistant.Core.Models;

namespace RexAssistant.Core.Services
{
    /// <summary>
    /// Provides session-level context such as license state and initialization data.
    /// </summary>
    public interface ISessionContext
    {
        /// <summary>
        /// All three are settable and nullable, so each can stay unset, distinct from any real
        /// value.
        /// </summary>
        bool? LicenseSupported { get; set; }
        string? LicenseFailReason { get; set; }
        System.Collections.Generic.IReadOnlyList<DefaultPrompt>? DefaultPrompts { get; set; }
    }
}
