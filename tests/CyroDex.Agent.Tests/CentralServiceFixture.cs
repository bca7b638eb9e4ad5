using System.Text.Json;
using CyroDex.Agent.Core.Settings;
using CyroDex.CentralService.Stub;
using CyroDex.Core.Commons;
using CyroDex.Core.Models;
using Microsoft.AspNetCore.Builder;

namespace CyroDex.Agent.Tests;

/// <summary>
/// Runs the central-service stand-in on a free loopback port for the tests that talk to it.
/// </summary>
public sealed class CentralServiceFixture : IAsyncLifetime
{
    public const string AccessKeyId = "test-key-id";
    public const string AccessKeySecret = "test-key-secret";

    private WebApplication? _app;

    /// <summary>
    /// A new GUID per fixture instance gives each run its own snapshot file.
    /// </summary>
    public string SnapshotFile { get; } = Path.Combine(Path.GetTempPath(), "cyrodex-snapshot-" + Guid.NewGuid().ToString("N") + ".json");

    public string BaseUrl { get; private set; } = "";

    public AgentSettings Settings(string access_key_secret = AccessKeySecret)
    {
        return new AgentSettings { BaseUrl = BaseUrl, AccessKeyId = AccessKeyId, AccessKeySecret = access_key_secret };
    }

    public void Serve(DeploySnapshot snapshot)
    {
        File.WriteAllText(SnapshotFile, JsonSerializer.Serialize(snapshot, GlobalJsonOptions.Default));
    }

    public async Task InitializeAsync()
    {
        _app = CentralServiceStub.Create(new[] {
            "--urls", "http://127.0.0.1:0",
            "--AccessKeyId", AccessKeyId,
            "--AccessKeySecret", AccessKeySecret,
            "--SnapshotFile", SnapshotFile,
        });
        await _app.StartAsync();
        // The address is read only after StartAsync, once the real port has replaced port 0.
        BaseUrl = _app.Urls.First();
    }

    public async Task DisposeAsync()
    {
        await _app!.DisposeAsync();
        File.Delete(SnapshotFile);
    }
}

[CollectionDefinition("central service")]
public sealed class CentralServiceCollection : ICollectionFixture<CentralServiceFixture>
{
}
