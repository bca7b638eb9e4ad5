/*
 * Remembers, in memory under a lock, the hash of the IIS site list last reported to the server. An
 * empty string means nothing has been reported, and null input is stored as empty.
 */
namespace CyroDex.Agent.Core.Infrastructure;

public sealed class IisSyncStateStore
{
    private readonly Lock _locker = new Lock();
    private string _last_reported_hash = string.Empty;

    public string GetLastReportedHash()
    {
        lock (_locker)
        {
            return _last_reported_hash;
        }
    }

    public void SetLastReportedHash(string hash)
    {
        lock (_locker)
        {
            _last_reported_hash = hash ?? string.Empty;
        }
    }

    public void Clear()
    {
        lock (_locker)
        {
            _last_reported_hash = string.Empty;
        }
    }
}
