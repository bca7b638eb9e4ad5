using CyroDex.Agent.Core.Clients;
using CyroDex.Agent.Core.Infrastructure;
using CyroDex.Agent.Core.Services;
using CyroDex.Agent.Core.Settings;
using CyroDex.Core.Hosting.Dtos;
using CyroDex.Core.Models;

namespace CyroDex.Agent.Tests;

[Collection("central service")]
public sealed class CentralServiceTests
{
    private readonly CentralServiceFixture _central_service;

    public CentralServiceTests(CentralServiceFixture central_service)
    {
        _central_service = central_service;
    }

    [Fact]
    public async Task A_token_comes_only_for_the_right_keys()
    {
        using var http_client = new HttpClient();
        var right_client = new AgentApiClient(http_client, _central_service.Settings());
        var wrong_client = new AgentApiClient(http_client, _central_service.Settings("wrong-secret"));

        // Three dot-separated segments is the shape of a JSON Web Token: header, payload and
        // signature.
        Assert.Equal(3, (await right_client.GetAccessTokenAsync()).Split('.').Length);
        // A refused token request gives an empty string here rather than an exception.
        Assert.Equal("", await wrong_client.GetAccessTokenAsync());

        // A request made with bad keys comes back as a failed response carrying a message, not as
        // a thrown error.
        var refused = await wrong_client.PostAsync<AgentRegisterRequest, AgentRegisterResponse>(
            "/api/agent/register", new AgentRegisterRequest());
        Assert.False(refused.Success);
        Assert.NotEmpty(refused.Message);
    }

    [Fact]
    public async Task A_heartbeat_goes_through_for_a_registered_agent_only()
    {
        using var http_client = new HttpClient();
        var agent_api_client = new AgentApiClient(http_client, _central_service.Settings());
        var registered = await agent_api_client.PostAsync<AgentRegisterRequest, AgentRegisterResponse>(
            "/api/agent/register", new AgentRegisterRequest { MachineName = "test" });
        Assert.True(registered.Success, registered.Message);

        await CreateService(agent_api_client, registered.AgentId).SendHeartbeatAsync();

        var error = await Assert.ThrowsAsync<InvalidOperationException>(
            () => CreateService(agent_api_client, "unknown-agent").SendHeartbeatAsync());
        Assert.Contains("unknown-agent", error.Message);
    }

    /// <summary>
    /// Builds the service with the given id and fresh snapshot and sync-state stores, so only the
    /// agent id differs between the two heartbeats.
    /// </summary>
    private static AgentService CreateService(AgentApiClient agent_api_client, string agent_id)
    {
        return new AgentService(
            agent_api_client,
            new AgentIdentity { AgentId = agent_id },
            new DeploySnapshotStore(),
            new IisSyncStateStore());
    }
}
