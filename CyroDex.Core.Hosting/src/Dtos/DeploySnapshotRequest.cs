using System.Text.Json.Serialization;

namespace CyroDex.Core.Hosting.Dtos;

/// <summary>
/// 部署快照请求模型。
/// </summary>
public sealed class DeploySnapshotRequest
{
    /// <summary>
    /// Agent 唯一 ID。
    /// </summary>
    [JsonPropertyName("agent_id")]
    public string AgentId { get; set; } = "";

    /// <summary>
    /// Agent 当前计算出的快照哈希。
    /// 为空时表示 Agent 还没有可用快照，服务器会直接返回是否完整快照。
    /// </summary>
    [JsonPropertyName("current_snapshot_hash")]
    public string CurrentSnapshotHash { get; set; } = "";
}
