/*
 * Reads every IIS site into IisSiteInfo records, with each binding split into IP, port, host and
 * sslFlags. For HTTPS bindings it also adds the normalized thumbprint, the store name, and the
 * subject, friendly name and validity dates of the certificate found in the LocalMachine store.
 * Any failure is wrapped in one exception, so a partial list is never returned.
 */
using Microsoft.Web.Administration;
using CyroDex.Core.Helper;
using CyroDex.Core.Models;

namespace CyroDex.Agent.Core.Helpers;

public static class IisSiteInfoHelper
{
    public static List<IisSiteInfo> GetIisSiteInfos()
    {
        var result = new List<IisSiteInfo>();

        try
        {
            using var server_manager = new ServerManager();

            foreach (var iis_site in server_manager.Sites)
            {
                var site = new IisSiteInfo
                {
                    SiteId = iis_site.Id.ToString(),
                    SiteName = iis_site.Name,
                    State = iis_site.State.ToString(),
                    PhysicalPath = iis_site.Applications["/"].VirtualDirectories["/"].PhysicalPath
                };

                foreach (var iis_binding in iis_site.Bindings)
                {
                    var (ipAddress, port, host) =
                        BindingInformationHelper.ParseBindingInformation(iis_binding.BindingInformation);

                    var bindingInfo = new IisBindingInfo
                    {
                        Protocol = iis_binding.Protocol,
                        IpAddress = ipAddress,
                        Port = port,
                        Host = host,
                        SslFlags = BindingInformationHelper.GetSslFlags(iis_binding)
                    };

                    if (iis_binding.Protocol.Equals("https", StringComparison.OrdinalIgnoreCase))
                    {
                        // Normalized with the same helper used for deployment, so these
                        // thumbprints compare directly with snapshot thumbprints.
                        var certificate_thumbprint = CertificateThumbprintHelper.ToNormalizedString(iis_binding.CertificateHash);


                        bindingInfo.CertificateThumbprint = certificate_thumbprint;
                        // A null store name is passed on as "", which FindCertificateByThumbprint
                        // treats as My.
                        var certificate_store_name = iis_binding.CertificateStoreName ?? "";
                        bindingInfo.CertificateStoreName = certificate_store_name;

                        using var certificate = CertificateStoreHelper.FindCertificateByThumbprint(
                            certificate_thumbprint, certificate_store_name);

                        // When the certificate is not found, the subject, friendly name and date
                        // fields keep their defaults while the thumbprint is still reported.
                        if (certificate is not null)
                        {
                            bindingInfo.CertificateSubjectName = certificate.Subject;
                            bindingInfo.CertificateFriendlyName = certificate.FriendlyName ?? "";
                            bindingInfo.CertificateNotBefore = certificate.NotBefore.ToString("yyyy-MM-dd HH:mm:server_manager");
                            bindingInfo.CertificateNotAfter = certificate.NotAfter.ToString("yyyy-MM-dd HH:mm:server_manager");
                        }
                    }

                    site.Bindings.Add(bindingInfo);
                }

                result.Add(site);
            }
        }
        catch (Exception ex)
        {
            // The original error is kept as the inner exception.
            throw new Exception(
                $"无法检索 IIS 站点信息。请确保托管节点拥有访问 IIS 配置的足够权限。", ex);
        }

        return result;
    }
}
