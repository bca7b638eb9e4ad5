/*
 * Mutable holder for the server base URL and access key pair, each defaulting to empty.
 */
namespace CyroDex.Agent.Core.Settings;

public sealed class AgentSettings
{
    public string BaseUrl { get; set; } = "";
    public string AccessKeyId { get; set; } = "";
    public string AccessKeySecret { get; set; } = "";
}
