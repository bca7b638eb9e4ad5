using System.Collections.Generic;
using System.Text.Json.Serialization;
using CyroDex.Core.Models;

namespace CyroDex.Core.Hosting.Dtos;

/// <summary>
/// 部署回报请求模型。
/// </summary>
public sealed class DeployReportRequest
{
    /// <summary>
    /// Agent 唯一 ID。
    /// </summary>
    [JsonPropertyName("agent_id")]
    public string AgentId { get; set; } = "";

    /// <summary>
    /// 部署回报列表。允许一次请求中包含多个子项，但每个子项都是独立结果。
    /// </summary>
    [JsonPropertyName("report_items")]
    public List<DeployReportItem> ReportItems { get; set; } = new();
}
