using Microsoft.Web.Administration;
using CyroDex.Core.Helper;
using CyroDex.Core.Models;

namespace CyroDex.Agent.Core.Helpers;

public static class IisSiteInfoHelper
{
    /// <summary>
    /// Builds a snapshot of every site and its bindings. Certificate details are filled in only for
    /// HTTPS bindings whose certificate can be found in its store.
    /// </summary>
    public static List<IisSiteInfo> GetIisSiteInfos()
    {
        var result = new List<IisSiteInfo>();

        try
        {
            using var ss = new ServerManager();

            foreach (var ss_site in ss.Sites)
            {
                var site = new IisSiteInfo
                {
                    SiteId = ss_site.Id.ToString(),
                    SiteName = ss_site.Name,
                    State = ss_site.State.ToString(),
                    PhysicalPath = ss_site.Applications["/"].VirtualDirectories["/"].PhysicalPath
                };

                foreach (var ss_sb in ss_site.Bindings)
                {
                    var (ipAddress, port, host) =
                        BindingInformationHelper.ParseBindingInformation(ss_sb.BindingInformation);

                    var bindingInfo = new IisBindingInfo
                    {
                        Protocol = ss_sb.Protocol,
                        IpAddress = ipAddress,
                        Port = port,
                        Host = host,
                        SslFlags = BindingInformationHelper.GetSslFlags(ss_sb)
                    };

                    if (ss_sb.Protocol.Equals("https", StringComparison.OrdinalIgnoreCase))
                    {
                        var certificate_thumbprint = CertificateThumbprintHelper.ToNormalizedString(ss_sb.CertificateHash);


                        bindingInfo.CertificateThumbprint = certificate_thumbprint;
                        // A null store name is stored as an empty string. The lookup then treats
                        // empty as "My".
                        var certificate_store_name = ss_sb.CertificateStoreName ?? "";
                        bindingInfo.CertificateStoreName = certificate_store_name;

                        using var certificate = CertificateStoreHelper.FindCertificateByThumbprint(
                            certificate_thumbprint, certificate_store_name);

                        if (certificate is not null)
                        {
                            bindingInfo.CertificateSubjectName = certificate.Subject;
                            bindingInfo.CertificateFriendlyName = certificate.FriendlyName ?? "";
                            bindingInfo.CertificateNotBefore = certificate.NotBefore.ToString("yyyy-MM-dd HH:mm:ss");
                            bindingInfo.CertificateNotAfter = certificate.NotAfter.ToString("yyyy-MM-dd HH:mm:ss");
                        }
                    }

                    site.Bindings.Add(bindingInfo);
                }

                result.Add(site);
            }
        }
        catch (Exception ex)
        {
            // Any failure is wrapped with a permissions hint and the original exception is kept as
            // the inner exception.
            throw new Exception(
                $"无法检索 IIS 站点信息。请确保托管节点拥有访问 IIS 配置的足够权限。", ex);
        }

        return result;
    }
}
