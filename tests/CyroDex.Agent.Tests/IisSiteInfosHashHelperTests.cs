/*
 * Checks that the site-list hash ignores the order of sites and bindings and the case and colons
 * of thumbprints, yet changes when a single thumbprint changes.
 */
using CyroDex.Agent.Core.Helpers;
using CyroDex.Core.Models;

namespace CyroDex.Agent.Tests;

public sealed class IisSiteInfosHashHelperTests
{
    private static IisSiteInfo Site(string site_id, params IisBindingInfo[] bindings)
    {
        return new IisSiteInfo { SiteId = site_id, SiteName = "site" + site_id, Bindings = bindings.ToList() };
    }

    private static IisBindingInfo Binding(string port, string thumbprint = "")
    {
        return new IisBindingInfo { Protocol = "https", IpAddress = "*", Port = port, CertificateThumbprint = thumbprint };
    }

    [Fact]
    public void Reordered_sites_and_bindings_keep_the_hash_and_a_changed_binding_changes_it()
    {
        var hash = IisSiteInfosHashHelper.Compute(new List<IisSiteInfo> {
            Site("1", Binding("443", "aa:bb"), Binding("8443")),
            Site("2", Binding("444")),
        });

        // Besides reordering sites and bindings, aa:bb becomes AABB here, so equal hashes mean
        // thumbprints are normalised before hashing.
        var reordered = IisSiteInfosHashHelper.Compute(new List<IisSiteInfo> {
            Site("2", Binding("444")),
            Site("1", Binding("8443"), Binding("443", "AABB")),
        });

        var changed = IisSiteInfosHashHelper.Compute(new List<IisSiteInfo> {
            Site("1", Binding("443", "CCDD"), Binding("8443")),
            Site("2", Binding("444")),
        });

        // Sixty-four hex characters is the length of a 256-bit digest.
        Assert.Equal(64, hash.Length);
        Assert.Equal(hash, reordered);
        Assert.NotEqual(hash, changed);
    }
}
