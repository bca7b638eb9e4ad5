// Stand-in for IIS: a <binding> element of a site (see ServerManager.cs). Unlike IIS, which keeps
// the certificate in HTTP.sys, it keeps certificateHash and certificateStoreName as attributes.
using System.Xml.Linq;

namespace Microsoft.Web.Administration;

public sealed class Binding
{
    private readonly XElement _element;

    internal Binding(XElement element)
    {
        _element = element;
    }

    public string Protocol => (string?)_element.Attribute("protocol") ?? "";

    public string BindingInformation => (string?)_element.Attribute("bindingInformation") ?? "";

    public byte[]? CertificateHash
    {
        get
        {
            var value = (string?)_element.Attribute("certificateHash");
            return string.IsNullOrWhiteSpace(value) ? null : Convert.FromHexString(value);
        }
        set
        {
            _element.SetAttributeValue(
                "certificateHash",
                value is null ? null : Convert.ToHexString(value));
        }
    }

    public string? CertificateStoreName
    {
        get => (string?)_element.Attribute("certificateStoreName");
        set => _element.SetAttributeValue("certificateStoreName", value);
    }

    /// <summary>
    /// Every value comes back here as the attribute's raw string, or null when it is absent; IIS
    /// gives values typed by its configuration schema.
    /// </summary>
    public object? GetAttributeValue(string attribute_name)
    {
        return (string?)_element.Attribute(attribute_name);
    }

    public void SetAttributeValue(string attribute_name, object? value)
    {
        _element.SetAttributeValue(attribute_name, value);
    }
}
