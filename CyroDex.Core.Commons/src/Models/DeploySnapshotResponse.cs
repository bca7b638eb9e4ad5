using System.Text.Json.Serialization;

namespace CyroDex.Core.Models;

/// <summary>
/// 部署快照响应；HasChanged 为 false 时 Snapshot 为空。
/// </summary>
public sealed class DeploySnapshotResponse : GeneralResponse
{
    /// <summary>
    /// A missing has_changed reads as false, the unchanged case.
    /// </summary>
    [JsonPropertyName("has_changed")]
    public bool HasChanged { get; set; }

    [JsonPropertyName("snapshot_hash")]
    public string SnapshotHash { get; set; } = "";

    [JsonPropertyName("snapshot")]
    public DeploySnapshot? Snapshot { get; set; }
}
