/*
 * Extends the agent settings with explicit Load and Save calls, so the caller decides when they
 * are persisted.
 */
namespace Ranorex.Dex.Client.Agent.Logic {
    public interface IManualAgentConfig : IAgentConfig {
        void Load();
        void Save();
    }
}
