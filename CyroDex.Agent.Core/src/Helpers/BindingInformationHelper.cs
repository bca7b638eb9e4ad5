/*
 * Converts IIS binding strings of the form address:port:host to and from their three parts, and
 * reads a binding's SSL flags. The parser handles a bracketed IPv6 address by splitting after the
 * closing bracket. Otherwise it splits on the first and last colon. Building normalizes the
 * address first, then re-adds brackets to any address containing a colon, so the colons inside the
 * address stay apart from the separators. SSL flags are handled as strings that default to "0",
 * and the integer parser accepts only "0" or "1".
 */
using Microsoft.Web.Administration;

namespace CyroDex.Agent.Core.Helpers;

public static class BindingInformationHelper
{
    public static (string IpAddress, string Port, string Host) ParseBindingInformation(
        string? binding_information)
    {
        // Null, empty and blank input give three empty parts instead of an exception.
        var value = (binding_information ?? "").Trim();
        if (string.IsNullOrWhiteSpace(value))
        {
            return ("", "", "");
        }

        // Example: "[::1]:443:a.com" gives a bracket index of 4, so the address is "::1", the
        // remainder is "443:a.com", the port is "443" and the host is "a.com".
        if (value.StartsWith("[", StringComparison.Ordinal))
        {
            var right_bracket_index = value.IndexOf(']');
            // Index 0 cannot occur because the value starts with "[", so this in effect rejects a
            // missing "]".
            if (right_bracket_index <= 0)
            {
                throw new FormatException($"无效的 BindingInformation（IPv6 缺少右方括号）：{value}");
            }

            var ipv6 = value.Substring(1, right_bracket_index - 1);

            // The closing bracket must be followed at once by the colon before the port.
            // "[::1]443:a" and "[::1]" both fail here.
            if (value.Length <= right_bracket_index + 1 || value[right_bracket_index + 1] != ':')
            {
                throw new FormatException($"无效的 BindingInformation（IPv6 之后缺少冒号）：{value}");
            }

            var port_and_host = value.Substring(right_bracket_index + 2);
            var second_colon_index = port_and_host.IndexOf(':');
            if (second_colon_index < 0)
            {
                throw new FormatException($"无效的 BindingInformation（IPv6 之后缺少冒号）：{value}");
            }

            var port_by_ipv6 = port_and_host.Substring(0, second_colon_index);
            var host_by_ipv6 = port_and_host.Substring(second_colon_index + 1);

            return (ipv6, port_by_ipv6, host_by_ipv6);
        }

        // Splitting on the first and last colon lets a host that is empty still parse. Example:
        // "*:80:" gives first 1 and last 4, so the address is "*", the port is "80" and the host
        // is "". A value with only one colon makes both indexes equal and is rejected.
        var first_colon_index = value.IndexOf(':');
        var last_colon_index = value.LastIndexOf(':');

        if ((first_colon_index < 0) ||
            (last_colon_index < 0) ||
            (last_colon_index <= first_colon_index))
        {
            throw new FormatException($"无效的 BindingInformation（IPv4 或 * 之后缺少冒号）：{value}");
        }

        var ip_address = value.Substring(0, first_colon_index);
        var port = value.Substring(
            first_colon_index + 1,
            last_colon_index - first_colon_index - 1);

        var host = value.Substring(last_colon_index + 1);

        return (ip_address, port, host);
    }

    public static string BuildBindingInformation(string ip_address, string port, string host)
    {
        // Host and port may be null, and both are trimmed. An empty host is kept, which gives a
        // trailing colon such as "*:80:".
        var normalized_ip = NormalizeIpAddress(ip_address);
        var normalized_port = (port ?? "").Trim();
        var normalized_host = (host ?? "").Trim();

        // The port is the only required part, because the address falls back to "*".
        if (string.IsNullOrWhiteSpace(normalized_port))
        {
            throw new InvalidOperationException("目标绑定端口不能为空。");
        }

        if (IsIpv6Address(normalized_ip))
        {
            normalized_ip = $"[{normalized_ip}]";
        }

        return $"{normalized_ip}:{normalized_port}:{normalized_host}";
    }

    /// <summary>
    /// Normalizes again so that bracketed input and "*" are judged correctly. Any other address
    /// containing a colon counts as IPv6.
    /// </summary>
    private static bool IsIpv6Address(string ip_address)
    {
        var normalized = NormalizeIpAddress(ip_address);
        if (normalized == "*" || string.IsNullOrWhiteSpace(normalized))
        {
            return false;
        }

        return normalized.Contains(':');
    }

    public static string NormalizeIpAddress(string? ip_address)
    {
        // Blank input and the fixed label below, compared case-insensitively, both map to "*".
        var value = (ip_address ?? "").Trim();
        if (string.IsNullOrWhiteSpace(value))
        {
            return "*";
        }

        if (string.Equals(value, "全部未分配", StringComparison.OrdinalIgnoreCase))
        {
            return "*";
        }

        // "[::1]" becomes "::1", so Build can add the brackets back exactly once.
        if (value.StartsWith("[", StringComparison.Ordinal) && value.EndsWith("]", StringComparison.Ordinal) && value.Length >= 2)
        {
            return value[1..^1];
        }

        return value;
    }

    public static string GetSslFlags(Binding binding)
    {
        // A missing attribute gives null, and this is treated like a blank value, which defaults
        // to "0".
        var value = binding.GetAttributeValue("sslFlags")?.ToString();

        if (string.IsNullOrWhiteSpace(value))
        {
            value = "0";
        }

        return value;
    }

    public static int ParseSslFlagsToInt(string? ssl_flags)
    {
        var value = (ssl_flags ?? "").Trim();

        if (string.IsNullOrWhiteSpace(value))
        {
            value = "0";
        }

        // Any value other than "0" or "1" is rejected, for example "2" or "3".
        if (value != "0" && value != "1")
        {
            throw new FormatException($"不支持的 SSL 标志：{value}");
        }

        return value == "1" ? 1 : 0;
    }
}
