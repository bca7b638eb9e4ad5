// Stand-in for IIS: a <virtualDirectory> element of an application (see ServerManager.cs).
using System.Xml.Linq;

namespace Microsoft.Web.Administration;

public sealed class VirtualDirectory
{
    private readonly XElement _element;

    internal VirtualDirectory(XElement element)
    {
        _element = element;
    }

    public string PhysicalPath => (string?)_element.Attribute("physicalPath") ?? "";
}
