/*
 * Holds the agent ID, an empty string unless it is set at initialization.
 */
namespace CyroDex.Agent.Core.Settings;

public sealed class AgentIdentity
{
    public string AgentId { get; init; } = "";
}
