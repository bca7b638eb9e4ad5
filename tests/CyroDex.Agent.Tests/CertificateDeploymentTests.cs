using System.Text.Json;
using System.Xml.Linq;
using CyroDex.Agent.Core.Clients;
using CyroDex.Agent.Core.Helpers;
using CyroDex.Agent.Core.Infrastructure;
using CyroDex.Agent.Core.Services;
using CyroDex.Agent.Core.Settings;
using CyroDex.Core.Commons;
using CyroDex.Core.Hosting.Dtos;
using CyroDex.Core.Models;

namespace CyroDex.Agent.Tests;

[Collection("central service")]
public sealed class CertificateDeploymentTests
{
    private readonly CentralServiceFixture _central_service;

    public CertificateDeploymentTests(CentralServiceFixture central_service)
    {
        _central_service = central_service;
    }

    [Fact]
    public async Task A_snapshot_deploys_onto_the_binding_and_is_skipped_on_the_next_refresh()
    {
        TestMachine.WriteIisConfig();
        var certificate = TestMachine.CreateCertificate("c1", DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(30));
        // Two bindings give two report items: b1, then the one named gone on port 8443, expected
        // as Succeeded then Skipped.
        _central_service.Serve(new DeploySnapshot {
            Bindings = { TestMachine.HttpsBinding("b1", "c1"), TestMachine.HttpsBinding("gone", "c1", port: "8443") },
            Certificates = { certificate },
        });

        using var http_client = new HttpClient();
        var agent_api_client = new AgentApiClient(http_client, _central_service.Settings());
        // Registers through the client directly, so the service can be built with a valid agent id
        // without going through the worker.
        var registered = await agent_api_client.PostAsync<AgentRegisterRequest, AgentRegisterResponse>(
            "/api/agent/register", new AgentRegisterRequest());
        var agent_service = new AgentService(
            agent_api_client,
            new AgentIdentity { AgentId = registered.AgentId },
            new DeploySnapshotStore(),
            new IisSyncStateStore());

        var first_run = await CaptureOutput(() => agent_service.RefreshDeploySnapshotAsync());

        var https_binding = XDocument.Load(TestMachine.IisConfigPath).Descendants("binding")
            .Single(x => (string?)x.Attribute("protocol") == "https");
        Assert.Equal(certificate.Thumbprint, (string?)https_binding.Attribute("certificateHash"));
        Assert.Equal("My", (string?)https_binding.Attribute("certificateStoreName"));
        // The comparison is ordered, so it relies on report items following the snapshot's binding
        // order.
        Assert.Equal(new[] { "Succeeded", "Skipped" }, ReportedStatuses(first_run));
        // The site sync must carry the new thumbprint, which shows it is sent after deployment has
        // changed IIS.
        Assert.Contains(first_run, x => x.StartsWith("/api/agent/sync-iis-site-infos") && x.Contains(certificate.Thumbprint));

        // CreateFromPem takes the first certificate in the chain PEM. Finding its thumbprint in
        // the CA store shows the chain was installed alongside the leaf.
        var chain_thumbprint = System.Security.Cryptography.X509Certificates.X509Certificate2
            .CreateFromPem(certificate.ChainPem).Thumbprint;
        using var chain_certificate = CertificateStoreHelper.FindCertificateByThumbprint(chain_thumbprint, "CA");
        Assert.NotNull(chain_certificate);

        var second_run = await CaptureOutput(() => agent_service.RefreshDeploySnapshotAsync());
        // Nothing has changed since the first run, so both bindings are skipped and no site sync
        // is sent.
        Assert.Equal(new[] { "Skipped", "Skipped" }, ReportedStatuses(second_run));
        Assert.DoesNotContain(second_run, x => x.StartsWith("/api/agent/sync-iis-site-infos"));
    }

    [Fact]
    public void Deployment_fails_for_an_unknown_certificate_or_site_and_for_a_bad_certificate()
    {
        TestMachine.WriteIisConfig();
        var expired = TestMachine.CreateCertificate("expired", DateTimeOffset.Now.AddDays(-30), DateTimeOffset.Now.AddDays(-1));
        var mismatched = TestMachine.CreateCertificate("mismatched", DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(30));
        // Forty zeros cannot be the certificate's computed thumbprint, so its stated and actual
        // thumbprints disagree.
        mismatched.Thumbprint = new string('0', 40);

        // Each binding fails for one reason: b1 names no served certificate, b2 a site id absent
        // from the config, b3 an expired certificate, and b4 the mismatched thumbprint.
        var report_items = CertificateDeployHelper.ApplySnapshot(new DeploySnapshot {
            Bindings = {
                TestMachine.HttpsBinding("b1", "unknown"),
                TestMachine.HttpsBinding("b2", "expired", site_id: "99"),
                TestMachine.HttpsBinding("b3", "expired"),
                TestMachine.HttpsBinding("b4", "mismatched"),
            },
            Certificates = { expired, mismatched },
        });

        Assert.All(report_items, x => Assert.Equal("Failed", x.DeployStatus));
        Assert.Equal("未找到目标证书信息", report_items[0].Message);
        Assert.Contains("SiteId=99", report_items[1].Message);
        Assert.Contains("已过期", report_items[2].Message);
        Assert.Contains("thumbprint", report_items[3].Message);
        // No failed binding may write a certificate hash into the stub file.
        Assert.DoesNotContain("certificateHash", File.ReadAllText(TestMachine.IisConfigPath));
    }

    /// <summary>
    /// The stand-in writes each accepted request to standard output, which shows what the agent sent.
    /// </summary>
    private static async Task<List<string>> CaptureOutput(Func<Task> action)
    {
        // Console output is process-wide, so the original writer is restored in finally even when
        // the action throws.
        var original_output = Console.Out;
        using var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            await action();
        }
        finally
        {
            Console.SetOut(original_output);
        }

        return output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).ToList();
    }

    private static string[] ReportedStatuses(List<string> lines)
    {
        var report = lines.Single(x => x.StartsWith("/api/agent/report-deploy-results "));
        // Each captured line is a path, a space and the JSON body, so the body starts after the
        // first space.
        var request = JsonSerializer.Deserialize<DeployReportRequest>(report[(report.IndexOf(' ') + 1)..], GlobalJsonOptions.Default)!;
        return request.ReportItems.Select(x => x.DeployStatus).ToArray();
    }
}
