// Stand-in for IIS: a <site> element of the applicationHost file (see ServerManager.cs).
using System.Xml.Linq;

namespace Microsoft.Web.Administration;

public sealed class Site
{
    private readonly XElement _element;

    internal Site(XElement element)
    {
        _element = element;
        Bindings = element.Elements("bindings").Elements("binding").Select(x => new Binding(x)).ToList();
        Applications = element.Elements("application").ToDictionary(
            x => (string?)x.Attribute("path") ?? "/",
            x => new Application(x));
    }

    public long Id => (long?)_element.Attribute("id") ?? 0;

    public string Name => (string?)_element.Attribute("name") ?? "";

    // The file keeps no run state; a site that does not start with the server counts as stopped.
    public ObjectState State => (string?)_element.Attribute("serverAutoStart") == "false"
        ? ObjectState.Stopped
        : ObjectState.Started;

    public IReadOnlyList<Binding> Bindings { get; }

    public IReadOnlyDictionary<string, Application> Applications { get; }
}
