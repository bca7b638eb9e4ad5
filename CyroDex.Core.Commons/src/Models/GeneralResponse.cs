using System.Text.Json.Serialization;

namespace CyroDex.Core.Models;

/// <summary>
/// 服务端通用响应；失败时 Message 说明原因。Not sealed, because typed responses extend it.
/// </summary>
public class GeneralResponse
{
    [JsonPropertyName("success")]
    public bool Success { get; set; }

    [JsonPropertyName("message")]
    public string Message { get; set; } = "";
}
