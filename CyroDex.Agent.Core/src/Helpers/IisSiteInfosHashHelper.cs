/*
 * Fingerprints a list of IIS site records with SHA-256 over a canonical JSON form. Sites and
 * bindings are sorted, and null strings become "". The same configuration read in a different
 * order therefore gives the same hash, and any change to a listed field gives a different one.
 */
using CyroDex.Core.Helper;
using CyroDex.Core.Models;
using CyroDex.Core.Commons;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace CyroDex.Agent.Core.Helpers;

public static class IisSiteInfosHashHelper
{
    public static string Compute(List<IisSiteInfo> site_infos)
    {
        // A null list hashes the same as an empty list.
        if (site_infos is null)
        {
            site_infos = new List<IisSiteInfo>();
        }

        // Sorting is ordinal, so SiteId "10" comes before "2". Bindings are ordered by protocol,
        // IP, port and host, and ties keep their input order because OrderBy is stable.
        var normalized_site_infos = site_infos
            .OrderBy(x => x.SiteId ?? "", StringComparer.Ordinal)
            .Select(site => new
            {
                SiteId = site.SiteId ?? "",
                SiteName = site.SiteName ?? "",
                State = site.State ?? "",
                PhysicalPath = site.PhysicalPath ?? "",
                Bindings = site.Bindings
                    .OrderBy(b => b.Protocol ?? "", StringComparer.Ordinal)
                    .ThenBy(b => b.IpAddress ?? "", StringComparer.Ordinal)
                    .ThenBy(b => b.Port ?? "", StringComparer.Ordinal)
                    .ThenBy(b => b.Host ?? "", StringComparer.Ordinal)
                    .Select(binding => new
                    {
                        Protocol = binding.Protocol ?? "",
                        IpAddress = binding.IpAddress ?? "",
                        Port = binding.Port ?? "",
                        Host = binding.Host ?? "",
                        SslFlags = binding.SslFlags ?? "",
                        CertificateSubjectName = binding.CertificateSubjectName ?? "",
                        CertificateThumbprint = CertificateThumbprintHelper.Normalize(binding.CertificateThumbprint),
                        CertificateStoreName = binding.CertificateStoreName ?? "",
                        CertificateFriendlyName = binding.CertificateFriendlyName ?? "",
                        CertificateNotBefore = binding.CertificateNotBefore ?? "",
                        CertificateNotAfter = binding.CertificateNotAfter ?? ""
                    })
                    .ToList()
            })
            .ToList();

        // The anonymous types fix the property order, but the exact JSON still depends on
        // GlobalJsonOptions.Default. Changing those options changes every hash.
        var json = JsonSerializer.Serialize(normalized_site_infos, GlobalJsonOptions.Default);
        var hash = SHA256.HashData(Encoding.UTF8.GetBytes(json));
        // The result is 64 uppercase hex characters, one pair for each of the 32 digest bytes.
        return Convert.ToHexString(hash).ToUpperInvariant();
    }
}
