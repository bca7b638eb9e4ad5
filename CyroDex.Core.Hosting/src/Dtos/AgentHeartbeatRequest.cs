using System.Text.Json.Serialization;

namespace CyroDex.Core.Hosting.Dtos;

/// <summary>
/// 心跳请求模型。
/// access_key_id 和 access_secret 已经通过 HTTP Header 传递，这里只提交业务字段。
/// </summary>
public sealed class AgentHeartbeatRequest
{
    /// <summary>
    /// Agent 唯一 ID。注册成功时返回，后续日志和开站请求都需要带上。
    /// </summary>
    [JsonPropertyName("agent_id")]
    public string AgentId { get; set; } = "";

    /// <summary>
    /// 当前客户端机器名，例如 Windows 计算机名。
    /// </summary>
    [JsonPropertyName("machine_name")]
    public string MachineName { get; set; } = "";

    /// <summary>
    /// 当前系统版本描述。
    /// </summary>
    [JsonPropertyName("os_description")]
    public string OsDescription { get; set; } = "";

    /// <summary>
    /// 当前 IIS / HTTP.sys 版本描述。
    /// </summary>
    [JsonPropertyName("iis_version")]
    public string IisVersion { get; set; } = "";

    /// <summary>
    /// Agent 客户端版本号。
    /// </summary>
    [JsonPropertyName("agent_version")]
    public string AgentVersion { get; set; } = "";
}
