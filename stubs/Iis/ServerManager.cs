// Stand-in for IIS: the part of Microsoft.Web.Administration that the agent calls, for machines
// without IIS. It reads and writes an applicationHost.config-shaped XML file, whose path comes from
// CYRODEX_IIS_CONFIG (default: <common application data>/CyroDex/IisStub/applicationHost.config).
using System.Xml.Linq;

namespace Microsoft.Web.Administration;

public sealed class ServerManager : IDisposable
{
    private readonly string _config_path;
    private readonly XDocument _document;

    public ServerManager()
    {
        _config_path = GetConfigPath();
        _document = XDocument.Load(_config_path);
        Sites = _document.Descendants("sites").Elements("site").Select(x => new Site(x)).ToList();
    }

    public IReadOnlyList<Site> Sites { get; }

    private static string GetConfigPath()
    {
        var configured_path = Environment.GetEnvironmentVariable("CYRODEX_IIS_CONFIG");
        if (!string.IsNullOrWhiteSpace(configured_path))
        {
            return configured_path;
        }

        return Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            "CyroDex",
            "IisStub",
            "applicationHost.config");
    }

    public void CommitChanges()
    {
        // Like IIS, a commit replaces the whole file, so a reader never sees half of it.
        var temp_path = _config_path + ".tmp";
        _document.Save(temp_path);
        File.Move(temp_path, _config_path, true);
    }

    public void Dispose()
    {
    }
}
