using CyroDex.Agent.Core.Clients;
using CyroDex.Agent.Core.Helpers;
using CyroDex.Agent.Core.Infrastructure;
using CyroDex.Agent.Core.Services;
using CyroDex.Agent.Core.Settings;
using CyroDex.Agent.Service.Infrastructure;
using CyroDex.Core.Hosting.Dtos;
using CyroDex.Core.Models;
using Microsoft.Extensions.Hosting;

namespace CyroDex.Agent.Service.Services;

/// <summary>
/// Registers the agent once, then sends a heartbeat, syncs the IIS sites and refreshes the deploy
/// snapshot at start and after every interval, logging each step.
/// </summary>
public sealed class AgentWorker : BackgroundService
{
    /// <summary>
    /// Also the wait before registration is tried again after a failure.
    /// </summary>
    private static readonly TimeSpan Interval = TimeSpan.FromMinutes(1);

    private readonly ServiceLog _service_log;
    private readonly HttpClient _http_client;
    private readonly AgentApiClient _agent_api_client;
    private readonly AgentIdentityStore _agent_identity_store = new AgentIdentityStore();

    public AgentWorker(AgentSettings agent_settings, ServiceLog service_log)
    {
        _service_log = service_log;
        // One HttpClient serves every call for the worker's life and is disposed in Dispose.
        _http_client = new HttpClient();
        _agent_api_client = new AgentApiClient(_http_client, agent_settings);
    }

    /// <summary>
    /// Registers when no agent id is stored yet, and keeps the id the central service returns.
    /// </summary>
    public async Task<AgentService> CreateAgentServiceAsync(CancellationToken cancellation_token = default)
    {
        var agent_id = _agent_identity_store.Read();
        if (string.IsNullOrWhiteSpace(agent_id))
        {
            var request = new AgentRegisterRequest {
                MachineName = AgentMachineInfoHelper.GetMachineName(),
                OsDescription = AgentMachineInfoHelper.GetOsDescription(),
                IisVersion = AgentMachineInfoHelper.GetIisVersion(),
                AgentVersion = AgentMachineInfoHelper.GetAgentVersion(),
            };

            var response = await _agent_api_client
                .PostAsync<AgentRegisterRequest, AgentRegisterResponse>(
                    "/api/agent/register",
                    request,
                    cancellation_token);

            // Both a success flag and a non-blank id are required. The id is stored only after
            // this check, so a failed attempt stores nothing and the next call registers again.
            if (!response.Success || string.IsNullOrWhiteSpace(response.AgentId))
            {
                throw new InvalidOperationException("节点注册失败：" + response.Message);
            }

            agent_id = response.AgentId;
            _agent_identity_store.Write(agent_id);
            _service_log.Write("节点注册成功：agent_id=" + agent_id);
        }

        return new AgentService(
            _agent_api_client,
            new AgentIdentity { AgentId = agent_id },
            new DeploySnapshotStore(),
            new IisSyncStateStore());
    }

    public async Task RunOnceAsync(AgentService agent_service, CancellationToken cancellation_token = default)
    {
        // A failed step is logged and the next one still runs.
        await RunStepAsync("发送心跳", agent_service.SendHeartbeatAsync, cancellation_token);
        await RunStepAsync("同步 IIS 站点信息", agent_service.SyncIisSiteInfosAsync, cancellation_token);
        await RunStepAsync("刷新部署快照", agent_service.RefreshDeploySnapshotAsync, cancellation_token);
    }

    public async Task UnregisterAsync(CancellationToken cancellation_token = default)
    {
        var agent_id = _agent_identity_store.Read();
        if (string.IsNullOrWhiteSpace(agent_id))
        {
            _service_log.Write("节点尚未注册，无需退注册。");
            return;
        }

        var response = await _agent_api_client
            .PostAsync<AgentUnregisterRequest, GeneralResponse>(
                "/api/agent/unregister",
                new AgentUnregisterRequest { AgentId = agent_id },
                cancellation_token);

        // The local id is cleared only after the central service confirms, so a failed unregister
        // leaves it in place to be tried again.
        if (!response.Success)
        {
            throw new InvalidOperationException("节点退注册失败：" + response.Message);
        }

        _agent_identity_store.Clear();
        _service_log.Write("节点已退注册：agent_id=" + agent_id);
    }

    protected override async Task ExecuteAsync(CancellationToken stopping_token)
    {
        _service_log.Write("服务已启动。");
        AgentService? agent_service = null;

        while (!stopping_token.IsCancellationRequested)
        {
            // Once stopping is requested, exceptions are not caught here and end ExecuteAsync, so
            // a cancelled call is not logged as an error.
            try
            {
                // Registration is tried again each interval until the central service accepts it.
                agent_service ??= await CreateAgentServiceAsync(stopping_token);
                await RunOnceAsync(agent_service, stopping_token);
            }
            catch (Exception ex) when (!stopping_token.IsCancellationRequested)
            {
                _service_log.Write(ex.Message);
            }

            try
            {
                await Task.Delay(Interval, stopping_token);
            }
            catch (OperationCanceledException)
            {
                // Cancellation during the wait leaves the loop at once instead of running another
                // round.
                break;
            }
        }

        _service_log.Write("服务已停止。");
    }

    public override void Dispose()
    {
        _http_client.Dispose();
        base.Dispose();
    }

    private async Task RunStepAsync(
        string step_name,
        Func<CancellationToken, Task> step,
        CancellationToken cancellation_token)
    {
        // The filter lets cancellation through, which also skips the remaining steps of
        // RunOnceAsync.
        try
        {
            await step(cancellation_token);
            _service_log.Write(step_name + "完成。");
        }
        catch (Exception ex) when (!cancellation_token.IsCancellationRequested)
        {
            _service_log.Write(step_name + "失败：" + ex.Message);
        }
    }
}
