using System.Text.Json.Serialization;

namespace CyroDex.Core.Models;

/// <summary>
/// 要部署证书的现有 IIS HTTPS 绑定。
/// </summary>
public sealed class BindingTarget
{
    [JsonPropertyName("binding_id")]
    public string BindingId { get; set; } = "";

    [JsonPropertyName("site_id")]
    public string SiteId { get; set; } = "";

    [JsonPropertyName("site_name")]
    public string SiteName { get; set; } = "";

    /// <summary>
    /// Matches CertificateTarget.CertId in the same snapshot.
    /// </summary>
    [JsonPropertyName("cert_id")]
    public string CertId { get; set; } = "";

    [JsonPropertyName("ip_address")]
    public string IpAddress { get; set; } = "";

    [JsonPropertyName("port")]
    public string Port { get; set; } = "";

    [JsonPropertyName("host")]
    public string Host { get; set; } = "";

    /// <summary>
    /// Kept as text; ParseSslFlagsToInt accepts only 0 or 1 and throws FormatException on anything
    /// else.
    /// </summary>
    [JsonPropertyName("ssl_flags")]
    public string SslFlags { get; set; } = "";
}
