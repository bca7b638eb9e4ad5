using System.Text.Json.Serialization;

namespace CyroDex.Core.Hosting.Dtos;

/// <summary>
/// 注册请求模型。
/// access_key_id 和 access_secret 不放在 JSON Body 中，统一通过 HTTP Header 鉴权传递。
/// </summary>
public sealed class AgentRegisterRequest
{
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
