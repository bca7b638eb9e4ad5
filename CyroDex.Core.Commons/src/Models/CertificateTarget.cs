using System.Text.Json.Serialization;

namespace CyroDex.Core.Models;

/// <summary>
/// 要部署的证书，PEM 格式，含私钥和证书链。
/// </summary>
public sealed class CertificateTarget
{
    [JsonPropertyName("cert_id")]
    public string CertId { get; set; } = "";

    [JsonPropertyName("version_id")]
    public string VersionId { get; set; } = "";

    /// <summary>
    /// AgentWorkerTests looks for this value in the IIS config after a run.
    /// </summary>
    [JsonPropertyName("thumbprint")]
    public string Thumbprint { get; set; } = "";

    [JsonPropertyName("friendly_name")]
    public string FriendlyName { get; set; } = "";

    [JsonPropertyName("cert_pem")]
    public string CertPem { get; set; } = "";

    /// <summary>
    /// Plain PEM text, so the whole object must be handled as secret material.
    /// </summary>
    [JsonPropertyName("private_key_pem")]
    public string PrivateKeyPem { get; set; } = "";

    [JsonPropertyName("chain_pem")]
    public string ChainPem { get; set; } = "";
}
