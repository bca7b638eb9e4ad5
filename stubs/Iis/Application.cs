// Stand-in for IIS: an <application> element of a site (see ServerManager.cs).
using System.Xml.Linq;

namespace Microsoft.Web.Administration;

public sealed class Application
{
    internal Application(XElement element)
    {
        VirtualDirectories = element.Elements("virtualDirectory").ToDictionary(
            x => (string?)x.Attribute("path") ?? "/",
            x => new VirtualDirectory(x));
    }

    public IReadOnlyDictionary<string, VirtualDirectory> VirtualDirectories { get; }
}
