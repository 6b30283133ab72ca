/*
 * Holds per-session state that any holder can set: a nullable license-support flag, a failure
 * reason and the default prompts.
 */
using System.Collections.Generic;
using RexAssistant.Core.Models;

namespace RexAssistant.Core.Services
{
    public class SessionContext : ISessionContext
    {
        public bool? LicenseSupported { get; set; }

        public string? LicenseFailReason { get; set; }

        public IReadOnlyList<DefaultPrompt> DefaultPrompts { get; set; }
    }
}
