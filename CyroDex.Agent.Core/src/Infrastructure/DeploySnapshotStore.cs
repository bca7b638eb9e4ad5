/*
 * Keeps the last deploy snapshot received and its hash in memory, under one lock. Replace and
 * Clear update both fields together. The getters read each field separately. An empty hash means
 * no snapshot is known.
 */
using CyroDex.Core.Models;

namespace CyroDex.Agent.Core.Infrastructure;

public sealed class DeploySnapshotStore
{
    private readonly Lock _locker = new Lock();
    private DeploySnapshot? _snapshot;
    private string _snapshot_hash = string.Empty;

    public string GetSnapshotHash()
    {
        lock (_locker)
        {
            return _snapshot_hash;
        }
    }

    public DeploySnapshot? GetSnapshot()
    {
        lock (_locker)
        {
            return _snapshot;
        }
    }

    public void Replace(DeploySnapshot snapshot, string? snapshot_hash)
    {
        ArgumentNullException.ThrowIfNull(snapshot);

        lock (_locker)
        {
            _snapshot = snapshot;
            // A null hash is stored as empty, so the getter never returns null.
            _snapshot_hash = snapshot_hash ?? string.Empty;
        }
    }

    public void Clear()
    {
        lock (_locker)
        {
            _snapshot = null;
            _snapshot_hash = string.Empty;
        }
    }
}
