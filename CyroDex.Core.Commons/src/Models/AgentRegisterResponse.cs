using System.Text.Json.Serialization;

namespace CyroDex.Core.Models;

/// <summary>
/// 注册响应；成功时带回服务端分配的 agent_id。
/// </summary>
public sealed class AgentRegisterResponse : GeneralResponse
{
    /// <summary>
    /// A missing agent_id reads as blank, which registration treats as failure.
    /// </summary>
    [JsonPropertyName("agent_id")]
    public string AgentId { get; set; } = "";
}
