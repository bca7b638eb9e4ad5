using System.Collections.Generic;
using System.Text.Json.Serialization;
using CyroDex.Core.Models;

namespace CyroDex.Core.Hosting.Dtos;

/// <summary>
/// IIS 站点列表请求模型。
/// </summary>
public sealed class IisSiteInfosRequest
{
    /// <summary>
    /// Agent 唯一 ID。
    /// </summary>
    [JsonPropertyName("agent_id")]
    public string AgentId { get; set; } = "";

    /// <summary>
    /// 当前节点下已知的 IIS 站点列表。
    /// 服务器会按 agent_id 做全量覆盖，不执行 merge，只更新当前节点自己的数据。
    /// </summary>
    [JsonPropertyName("iis_site_infos")]
    public List<IisSiteInfo> IisSiteInfos { get; set; } = new();
}
