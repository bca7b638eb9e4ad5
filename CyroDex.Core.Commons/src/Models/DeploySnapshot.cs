using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace CyroDex.Core.Models;

/// <summary>
/// 服务端下发的部署计划：要更新的绑定和它们引用的证书。
/// </summary>
public sealed class DeploySnapshot
{
    /// <summary>
    /// A missing key leaves the empty list; an explicit null still sets null.
    /// </summary>
    [JsonPropertyName("bindings")]
    public List<BindingTarget> Bindings { get; set; } = new();

    [JsonPropertyName("certificates")]
    public List<CertificateTarget> Certificates { get; set; } = new();
}
