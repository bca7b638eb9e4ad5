using System.Text.Json.Serialization;

namespace CyroDex.Core.Models;

/// <summary>
/// 单个绑定的部署结果（Succeeded / Skipped / Failed）。
/// </summary>
public sealed class DeployReportItem
{
    [JsonPropertyName("binding_id")]
    public string BindingId { get; set; } = "";

    [JsonPropertyName("site_id")]
    public string SiteId { get; set; } = "";

    [JsonPropertyName("site_name")]
    public string SiteName { get; set; } = "";

    [JsonPropertyName("cert_id")]
    public string CertId { get; set; } = "";

    [JsonPropertyName("version_id")]
    public string VersionId { get; set; } = "";

    /// <summary>
    /// The target is the certificate the snapshot asks for; the current one is what the binding
    /// held.
    /// </summary>
    [JsonPropertyName("target_thumbprint")]
    public string TargetThumbprint { get; set; } = "";

    [JsonPropertyName("current_thumbprint")]
    public string CurrentThumbprint { get; set; } = "";

    /// <summary>
    /// A plain string, so a value outside Succeeded, Skipped and Failed is not caught when the JSON
    /// is read.
    /// </summary>
    [JsonPropertyName("deploy_status")]
    public string DeployStatus { get; set; } = "";

    [JsonPropertyName("message")]
    public string Message { get; set; } = "";
}
