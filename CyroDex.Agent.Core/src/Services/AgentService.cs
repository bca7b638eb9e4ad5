/*
 * Runs the agent's exchanges with the server: heartbeats, IIS site reporting and certificate
 * deployment. Refreshing asks the server for a snapshot newer than the stored hash and stores any
 * changed snapshot. It then applies the stored snapshot to IIS, reports the per-item results, and
 * re-reports the site list if anything was not skipped. A single-slot semaphore keeps IIS reads
 * and snapshot application from overlapping. It is held only around local IIS work and never
 * across network calls. Any unsuccessful server response becomes an InvalidOperationException
 * carrying the server message.
 */
using CyroDex.Agent.Core.Clients;
using CyroDex.Agent.Core.Helpers;
using CyroDex.Agent.Core.Infrastructure;
using CyroDex.Agent.Core.Settings;
using CyroDex.Core.Hosting.Dtos;
using CyroDex.Core.Models;

namespace CyroDex.Agent.Core.Services;

public sealed class AgentService
{
    private readonly AgentApiClient _agent_api_client;
    private readonly AgentIdentity _agent_identity;
    private readonly DeploySnapshotStore _deploy_snapshot_store;
    private readonly IisSyncStateStore _iis_sync_state_store;
    /// <summary>
    /// Count 1 with a maximum of 1 makes this a mutex. SemaphoreSlim is not reentrant, so it must
    /// be released before any call that takes it again.
    /// </summary>
    private readonly SemaphoreSlim _iis_operation_lock;

    public AgentService(
        AgentApiClient agent_api_client,
        AgentIdentity agent_identity,
        DeploySnapshotStore deploy_snapshot_store,
        IisSyncStateStore iis_sync_state_store)
    {
        _agent_api_client = agent_api_client;
        _agent_identity = agent_identity;
        _deploy_snapshot_store = deploy_snapshot_store;
        _iis_sync_state_store = iis_sync_state_store;
        _iis_operation_lock = new SemaphoreSlim(1, 1);
    }

    public async Task SendHeartbeatAsync(
        CancellationToken cancellation_token = default)
    {
        var request = new AgentHeartbeatRequest {
            AgentId = _agent_identity.AgentId,
            MachineName = AgentMachineInfoHelper.GetMachineName(),
            OsDescription = AgentMachineInfoHelper.GetOsDescription(),
            IisVersion = AgentMachineInfoHelper.GetIisVersion(),
            AgentVersion = AgentMachineInfoHelper.GetAgentVersion(),
        };

        var response = await _agent_api_client
            .PostAsync<AgentHeartbeatRequest, GeneralResponse>(
                "/api/agent/heartbeat",
                request,
                cancellation_token);

        if (!response.Success)
        {
            throw new InvalidOperationException(
                "心跳发送失败：" + response.Message);
        }
    }

    public async Task SyncIisSiteInfosAsync(
        CancellationToken cancellation_token = default)
    {
        // The lock covers only reading IIS, so a slow upload does not block deployment.
        await _iis_operation_lock.WaitAsync(cancellation_token);

        List<IisSiteInfo> iis_site_infos;
        try
        {
            iis_site_infos = IisSiteInfoHelper.GetIisSiteInfos();
        }
        finally
        {
            _iis_operation_lock.Release();
        }

        var current_hash = IisSiteInfosHashHelper.Compute(iis_site_infos);
        var last_hash = _iis_sync_state_store.GetLastReportedHash();
        // If the site list hashes the same as the last successful report, nothing is sent.
        if (string.Equals(
                current_hash,
                last_hash,
                StringComparison.OrdinalIgnoreCase))
        {
            return;
        }

        var request = new IisSiteInfosRequest {
            AgentId = _agent_identity.AgentId,
            IisSiteInfos = iis_site_infos,
        };

        var response = await _agent_api_client
            .PostAsync<IisSiteInfosRequest, GeneralResponse>(
                "/api/agent/sync-iis-site-infos",
                request,
                cancellation_token);

        if (!response.Success)
        {
            throw new InvalidOperationException(
                "同步 IIS 站点信息失败：" + response.Message);
        }

        // The hash is recorded only after the server accepts the list, so a failed or cancelled
        // upload is retried with the same data next time.
        _iis_sync_state_store.SetLastReportedHash(current_hash);
    }

    public async Task RefreshDeploySnapshotAsync(
        CancellationToken cancellation_token = default)
    {
        var request = new DeploySnapshotRequest {
            AgentId = _agent_identity.AgentId,
            CurrentSnapshotHash = _deploy_snapshot_store.GetSnapshotHash(),
        };

        var response = await _agent_api_client
            .PostAsync<DeploySnapshotRequest, DeploySnapshotResponse>(
                "/api/agent/refresh-deploy-snapshot",
                request,
                cancellation_token);

        if (!response.Success)
        {
            throw new InvalidOperationException(
                "获取部署快照失败：" + response.Message);
        }

        if (response.HasChanged)
        {
            // A changed flag without a snapshot is treated as an error, so the stored snapshot is
            // never replaced by null.
            if (response.Snapshot == null)
            {
                throw new InvalidOperationException(
                    "服务端返回了变更标记，但 snapshot 为空。");
            }

            _deploy_snapshot_store.Replace(
                response.Snapshot,
                response.SnapshotHash);
        }

        // Runs whether or not the snapshot changed, so the stored snapshot is applied again on
        // every successful refresh.
        await ApplyDeploySnapshotAsync(cancellation_token);
    }

    private async Task ApplyDeploySnapshotAsync(
        CancellationToken cancellation_token = default)
    {
        var snapshot = _deploy_snapshot_store.GetSnapshot();
        // Until a snapshot has been received, nothing is applied or reported.
        if (snapshot == null) return;

        await _iis_operation_lock.WaitAsync(cancellation_token);

        List<DeployReportItem> report_items;
        try
        {
            report_items = CertificateDeployHelper.ApplySnapshot(snapshot);
        }
        finally
        {
            // Released before reporting, and before the nested site sync below, which takes this
            // same semaphore.
            _iis_operation_lock.Release();
        }

        // An empty result list sends no report and, by the check below, triggers no site sync.
        if (report_items.Count > 0)
        {
            await ReportDeployResultsAsync(
                report_items,
                cancellation_token);
        }

        // Items that are all "Skipped", in any letter case, mean IIS was left unchanged, so the
        // site list is not re-read. If reporting throws, this sync does not run.
        if (report_items.Any(x => !x.DeployStatus.Equals(
            "Skipped",
            StringComparison.OrdinalIgnoreCase)))
        {
            await SyncIisSiteInfosAsync(cancellation_token);
        }
    }

    private async Task ReportDeployResultsAsync(
        List<DeployReportItem> report_items,
        CancellationToken cancellation_token = default)
    {
        var request = new DeployReportRequest {
            AgentId = _agent_identity.AgentId,
            ReportItems = report_items,
        };

        var response = await _agent_api_client
            .PostAsync<DeployReportRequest, GeneralResponse>(
                "/api/agent/report-deploy-results",
                request,
                cancellation_token);

        if (!response.Success)
        {
            throw new InvalidOperationException(
                "上报部署结果失败：" + response.Message);
        }
    }
}
