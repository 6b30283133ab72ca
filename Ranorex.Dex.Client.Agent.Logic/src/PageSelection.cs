/*
 * Selects which page sequence the first-run wizard builds; any value not matched there falls back
 * to the full wizard.
 */
namespace Ranorex.Dex.Client.Agent.Logic
{
    public enum PageSelection
    {
        Wizard = 0,
        ChangeQuota = 1,
        AgentConfig = 2,
    }
}
