using CyroDex.Agent.Core.Infrastructure;
using CyroDex.Agent.Core.Settings;
using CyroDex.Agent.Service.Infrastructure;
using CyroDex.Agent.Service.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

var service_log = new ServiceLog();

AgentSettings agent_settings;
try
{
    // Settings are read before the worker is built; without them nothing can run, so the process
    // exits with 1 and the host is never started.
    agent_settings = new AgentSettingsStore().Read();
}
catch (Exception ex)
{
    service_log.Write("读取 Agent 配置失败：" + ex.Message);
    return 1;
}

var agent_worker = new AgentWorker(agent_settings, service_log);

// The unregister argument makes one call and exits with 0 or 1, without starting the host.
if (args.Length > 0 && string.Equals(args[0], "unregister", StringComparison.OrdinalIgnoreCase))
{
    try
    {
        await agent_worker.UnregisterAsync();
        return 0;
    }
    catch (Exception ex)
    {
        service_log.Write(ex.Message);
        return 1;
    }
}

// Runs as a Windows service when the service manager starts it, and as a console process otherwise.
var builder = Host.CreateApplicationBuilder(args);
builder.Services.AddWindowsService(options => options.ServiceName = "CyroDex Agent");
builder.Services.AddHostedService(_ => agent_worker);
await builder.Build().RunAsync();
return 0;
