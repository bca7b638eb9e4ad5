using System.Text.Json.Serialization;

namespace CyroDex.Core.Models;

/// <summary>
/// IIS 站点绑定；证书信息只在 HTTPS 绑定上填写。
/// </summary>
public sealed class IisBindingInfo
{
    [JsonPropertyName("protocol")]
    public string Protocol { get; set; } = "";

    [JsonPropertyName("ip_address")]
    public string IpAddress { get; set; } = "";

    /// <summary>
    /// IpAddress, Port and Host are separate strings; BindingInformationHelper joins them back as
    /// "ip:port:host", bracketing an IPv6 address.
    /// </summary>
    [JsonPropertyName("port")]
    public string Port { get; set; } = "";

    [JsonPropertyName("host")]
    public string Host { get; set; } = "";

    [JsonPropertyName("ssl_flags")]
    public string SslFlags { get; set; } = "";

    [JsonPropertyName("certificate_subject_name")]
    public string CertificateSubjectName { get; set; } = "";

    [JsonPropertyName("certificate_thumbprint")]
    public string CertificateThumbprint { get; set; } = "";

    [JsonPropertyName("certificate_store_name")]
    public string CertificateStoreName { get; set; } = "";

    [JsonPropertyName("certificate_friendly_name")]
    public string CertificateFriendlyName { get; set; } = "";

    /// <summary>
    /// The validity dates are plain strings and are not parsed here, so their format is whatever
    /// the sender wrote.
    /// </summary>
    [JsonPropertyName("certificate_not_before")]
    public string CertificateNotBefore { get; set; } = "";

    [JsonPropertyName("certificate_not_after")]
    public string CertificateNotAfter { get; set; } = "";
}
