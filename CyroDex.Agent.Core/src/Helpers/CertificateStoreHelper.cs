/*
 * Searches a LocalMachine certificate store for a normalized thumbprint. It returns a new
 * X509Certificate2 copy of the match, or null when the thumbprint is blank, nothing matches, or
 * the store cannot be opened or read.
 */
using CyroDex.Core.Helper;
using System.Security.Cryptography.X509Certificates;

namespace CyroDex.Agent.Core.Helpers;

public static class CertificateStoreHelper
{
    public static X509Certificate2? FindCertificateByThumbprint(string normalized_thumbprint, string store_name)
    {
        if (string.IsNullOrWhiteSpace(normalized_thumbprint))
        {
            return null;
        }

        try
        {
            // A blank store name falls back to My, and other names are trimmed.
            using var store = new X509Store(
                string.IsNullOrWhiteSpace(store_name) ? "My" : store_name.Trim(),
                StoreLocation.LocalMachine);

            store.Open(OpenFlags.ReadOnly);

            foreach (var cert in store.Certificates)
            {
                if (string.Equals(
                        CertificateThumbprintHelper.Normalize(cert.Thumbprint),
                        normalized_thumbprint,
                        StringComparison.OrdinalIgnoreCase))
                {
                    // A copy is returned so it outlives the store being disposed. The caller owns
                    // it and must dispose it.
                    return new X509Certificate2(cert);
                }
            }
        }
        catch
        {
            return null;
        }

        return null;
    }
}
