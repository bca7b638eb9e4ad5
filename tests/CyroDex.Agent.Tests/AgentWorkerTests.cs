using CyroDex.Agent.Core.Infrastructure;
using CyroDex.Agent.Service.Infrastructure;
using CyroDex.Agent.Service.Services;
using CyroDex.Core.Models;

namespace CyroDex.Agent.Tests;

[Collection("central service")]
public sealed class AgentWorkerTests
{
    private readonly CentralServiceFixture _central_service;

    public AgentWorkerTests(CentralServiceFixture central_service)
    {
        _central_service = central_service;
    }

    [Fact]
    public async Task The_service_registers_runs_each_step_logs_it_and_unregisters()
    {
        // Resets the IIS stub config and serves one https binding tied to a certificate valid from
        // yesterday for thirty days, so the cycle has something to deploy.
        TestMachine.WriteIisConfig();
        var certificate = TestMachine.CreateCertificate("c1", DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(30));
        _central_service.Serve(
            new DeploySnapshot { Bindings = { TestMachine.HttpsBinding("b1", "c1") }, Certificates = { certificate } });
        var agent_identity_store = new AgentIdentityStore();
        // Clearing the id makes the first CreateAgentServiceAsync register afresh instead of
        // reusing an id left by another test.
        agent_identity_store.Clear();

        using var agent_worker = new AgentWorker(_central_service.Settings(), new ServiceLog());
        var agent_service = await agent_worker.CreateAgentServiceAsync();
        var agent_id = agent_identity_store.Read();
        Assert.NotEqual("", agent_id);

        await agent_worker.RunOnceAsync(agent_service);
        // A deployed binding holds the thumbprint in the stub file's certificateHash attribute, so
        // finding it anywhere in the file shows the cycle deployed.
        Assert.Contains(certificate.Thumbprint, File.ReadAllText(TestMachine.IisConfigPath));

        // Registration happens once: a second start keeps the stored id.
        await agent_worker.CreateAgentServiceAsync();
        Assert.Equal(agent_id, agent_identity_store.Read());

        await agent_worker.UnregisterAsync();
        Assert.Equal("", agent_identity_store.Read());

        var log_path = Path.Combine(ServiceLog.LogDirectory, $"service-{DateTime.Now:yyyyMMdd}.log");
        // ReadWrite sharing lets this read open the log even while another handle still has it
        // open for writing.
        using var log_stream = new FileStream(log_path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        var log = new StreamReader(log_stream).ReadToEnd();
        Assert.Contains("节点注册成功：agent_id=" + agent_id, log);
        Assert.Contains("发送心跳完成。", log);
        Assert.Contains("同步 IIS 站点信息完成。", log);
        Assert.Contains("刷新部署快照完成。", log);
        Assert.Contains("节点已退注册：agent_id=" + agent_id, log);
    }
}
