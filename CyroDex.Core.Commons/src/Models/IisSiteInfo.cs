using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace CyroDex.Core.Models;

/// <summary>
/// IIS 站点及其绑定。
/// </summary>
public sealed class IisSiteInfo
{
    /// <summary>
    /// The same site_id key appears in BindingTarget and DeployReportItem.
    /// </summary>
    [JsonPropertyName("site_id")]
    public string SiteId { get; set; } = "";

    [JsonPropertyName("site_name")]
    public string SiteName { get; set; } = "";

    [JsonPropertyName("state")]
    public string State { get; set; } = "";

    [JsonPropertyName("physical_path")]
    public string PhysicalPath { get; set; } = "";

    /// <summary>
    /// A site sent without bindings reads as an empty list.
    /// </summary>
    [JsonPropertyName("bindings")]
    public List<IisBindingInfo> Bindings { get; set; } = new();
}
