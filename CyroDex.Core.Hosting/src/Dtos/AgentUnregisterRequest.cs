using System.Text.Json.Serialization;

namespace CyroDex.Core.Hosting.Dtos;

/// <summary>
/// 退注册请求模型。
/// access_key_id 和 access_secret 已经通过 HTTP Header 传递，这里只提交业务字段。
/// </summary>
public sealed class AgentUnregisterRequest
{
    /// <summary>
    /// Agent 唯一 ID。退注册成功后后续请求不再携带该 ID。
    /// </summary>
    [JsonPropertyName("agent_id")]
    public string AgentId { get; set; } = "";
}
