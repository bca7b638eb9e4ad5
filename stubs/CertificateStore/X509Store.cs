// Stand-in for the machine certificate stores, which .NET keeps read-only off Windows: the part of
// System.Security.Cryptography.X509Certificates.X509Store that the agent calls. Each store is a
// folder under CYRODEX_CERT_STORE_ROOT (default: <common application data>/CyroDex/CertStoreStub),
// and each certificate a file in it: a PFX with its private key when it has one, else DER, so that
// a store keeps what was added across processes.
namespace System.Security.Cryptography.X509Certificates;

internal sealed class X509Store : IDisposable
{
    private readonly string _directory;
    private bool _writable;

    public X509Store(StoreName store_name, StoreLocation store_location)
        : this(store_name switch
        {
            StoreName.My => "My",
            StoreName.CertificateAuthority => "CA",
            _ => store_name.ToString(),
        }, store_location)
    {
    }

    public X509Store(string store_name, StoreLocation store_location)
    {
        var root = Environment.GetEnvironmentVariable("CYRODEX_CERT_STORE_ROOT");
        if (string.IsNullOrWhiteSpace(root))
        {
            root = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "CyroDex",
                "CertStoreStub");
        }

        _directory = Path.Combine(root, store_location.ToString(), store_name);
    }

    /// <summary>
    /// The certificates in the store now, read from its files on each call.
    /// </summary>
    public X509Certificate2Collection Certificates
    {
        get
        {
            var certificates = new X509Certificate2Collection();
            if (!Directory.Exists(_directory))
            {
                return certificates;
            }

            foreach (var path in Directory.GetFiles(_directory).Order(StringComparer.Ordinal))
            {
                certificates.Add(Path.GetExtension(path) == ".pfx"
                    ? X509CertificateLoader.LoadPkcs12FromFile(path, null, X509KeyStorageFlags.Exportable)
                    : X509CertificateLoader.LoadCertificateFromFile(path));
            }

            return certificates;
        }
    }

    public void Open(OpenFlags flags)
    {
        _writable = flags.HasFlag(OpenFlags.ReadWrite) || flags.HasFlag(OpenFlags.MaxAllowed);
        if (_writable)
        {
            Directory.CreateDirectory(_directory);
        }
    }

    public void Add(X509Certificate2 certificate)
    {
        if (!_writable)
        {
            throw new CryptographicException("证书存储未以可写方式打开。");
        }

        var path = Path.Combine(_directory, certificate.Thumbprint);
        if (certificate.HasPrivateKey)
        {
            File.WriteAllBytes(path + ".pfx", certificate.Export(X509ContentType.Pkcs12));
            File.Delete(path + ".cer");
        }
        else if (!File.Exists(path + ".pfx"))
        {
            // As on Windows, adding the certificate alone keeps a private key already stored with it.
            File.WriteAllBytes(path + ".cer", certificate.Export(X509ContentType.Cert));
        }
    }

    public void Dispose()
    {
    }
}
