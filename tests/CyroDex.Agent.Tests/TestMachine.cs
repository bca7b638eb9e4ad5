/*
 * Creates a per-run temp folder and, when the test assembly loads, points three environment
 * variables at paths under it. The agent's IIS config, registry and certificate store then all
 * read and write files there. Tests call WriteIisConfig to seed the IIS config, CreateCertificate
 * to build a CA-signed leaf as PEM, and HttpsBinding to describe a binding that matches the seeded
 * site.
 */
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using CyroDex.Core.Models;

namespace CyroDex.Agent.Tests;

/// <summary>
/// Points the IIS, registry and certificate store stand-ins at a folder of this test run, and makes
/// the files and certificates the deployment tests use.
/// </summary>
internal static class TestMachine
{
    /// <summary>
    /// The "N" GUID format gives 32 hex digits without hyphens, so each process gets its own folder
    /// and runs never share state.
    /// </summary>
    public static readonly string Root = Path.Combine(Path.GetTempPath(), "cyrodex-tests-" + Guid.NewGuid().ToString("N"));

    public static string IisConfigPath => Path.Combine(Root, "applicationHost.config");

    /// <summary>
    /// ModuleInitializer runs once before any test code in this assembly, so the variables are set
    /// before the agent reads them.
    /// </summary>
    [ModuleInitializer]
    internal static void Initialize()
    {
        // Only Root is created; the registry and certificates subpaths are left for the code that
        // uses them.
        Directory.CreateDirectory(Root);
        Environment.SetEnvironmentVariable("CYRODEX_IIS_CONFIG", IisConfigPath);
        Environment.SetEnvironmentVariable("CYRODEX_REGISTRY_ROOT", Path.Combine(Root, "registry"));
        Environment.SetEnvironmentVariable("CYRODEX_CERT_STORE_ROOT", Path.Combine(Root, "certificates"));
    }

    /// <summary>
    /// One site with an http binding and an SNI https binding for www.example.test.
    /// </summary>
    public static void WriteIisConfig()
    {
        // The raw string literal strips the shared indentation. Site id 1 and port 443 match
        // HttpsBinding's defaults.
        File.WriteAllText(IisConfigPath, """
            <configuration>
              <system.applicationHost>
                <sites>
                  <site name="Default Web Site" id="1">
                    <application path="/">
                      <virtualDirectory path="/" physicalPath="/srv/www" />
                    </application>
                    <bindings>
                      <binding protocol="http" bindingInformation="*:80:www.example.test" />
                      <binding protocol="https" bindingInformation="*:443:www.example.test" sslFlags="1" />
                    </bindings>
                  </site>
                </sites>
              </system.applicationHost>
            </configuration>
            """);
    }

    /// <summary>
    /// A certificate for www.example.test issued by a fresh CA, with its key and chain as PEM.
    /// </summary>
    public static CertificateTarget CreateCertificate(string cert_id, DateTimeOffset not_before, DateTimeOffset not_after)
    {
        using var ca_key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
        var ca_request = new CertificateRequest("CN=CyroDex Test CA", ca_key, HashAlgorithmName.SHA256);
        // Marks the issuer as a critical CA with no path length limit.
        ca_request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
        // Widening the CA's validity by a day on each side keeps the leaf's range inside it, since
        // request.Create rejects a leaf that outlives its issuer.
        using var ca = ca_request.CreateSelfSigned(not_before.AddDays(-1), not_after.AddDays(1));

        using var key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
        var request = new CertificateRequest("CN=www.example.test", key, HashAlgorithmName.SHA256);
        // The returned certificate carries no private key, so the key is exported separately
        // below; the serial is 8 random bytes.
        using var certificate = request.Create(ca, not_before, not_after, RandomNumberGenerator.GetBytes(8));

        // ChainPem holds only the CA certificate, and VersionId is always "v1".
        return new CertificateTarget {
            CertId = cert_id,
            VersionId = "v1",
            Thumbprint = certificate.Thumbprint,
            CertPem = certificate.ExportCertificatePem(),
            PrivateKeyPem = key.ExportPkcs8PrivateKeyPem(),
            ChainPem = ca.ExportCertificatePem(),
        };
    }

    public static BindingTarget HttpsBinding(string binding_id, string cert_id, string site_id = "1", string port = "443")
    {
        return new BindingTarget {
            BindingId = binding_id,
            SiteId = site_id,
            CertId = cert_id,
            IpAddress = "*",
            Port = port,
            Host = "www.example.test",
            SslFlags = "1",
        };
    }
}
