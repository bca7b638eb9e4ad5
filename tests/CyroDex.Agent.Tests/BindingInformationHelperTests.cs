/*
 * Checks that ip:port:host binding strings split into their three parts and rebuild unchanged. It
 * also checks that forms missing a colon or closing bracket are refused, and that only ssl flags 0
 * and 1 are accepted.
 */
using CyroDex.Agent.Core.Helpers;

namespace CyroDex.Agent.Tests;

public sealed class BindingInformationHelperTests
{
    /// <summary>
    /// The IPv6 case shows brackets are dropped on parse and added back on build, so
    /// [::1]:8443:b.com gives ::1, 8443 and b.com.
    /// </summary>
    [Theory]
    [InlineData("192.168.1.10:443:a.com", "192.168.1.10", "443", "a.com")]
    [InlineData("*:80:", "*", "80", "")]
    [InlineData("[::1]:8443:b.com", "::1", "8443", "b.com")]
    public void Parse_reads_each_address_form_and_build_gives_it_back(
        string binding_information, string ip_address, string port, string host)
    {
        var parsed = BindingInformationHelper.ParseBindingInformation(binding_information);

        Assert.Equal((ip_address, port, host), parsed);
        Assert.Equal(
            binding_information,
            BindingInformationHelper.BuildBindingInformation(parsed.IpAddress, parsed.Port, parsed.Host));
    }

    /// <summary>
    /// Each case lacks one piece: the host separator, the closing bracket, the colon after the
    /// bracket, or the colon before the host.
    /// </summary>
    [Theory]
    [InlineData("192.168.1.10:443")]
    [InlineData("[::1:443:a.com")]
    [InlineData("[::1]443:a.com")]
    [InlineData("[::1]:443")]
    public void Parse_refuses_a_missing_colon_or_bracket(string binding_information)
    {
        Assert.Throws<FormatException>(
            () => BindingInformationHelper.ParseBindingInformation(binding_information));
    }

    /// <summary>
    /// Null counts as 0 and surrounding spaces are trimmed, so " 1 " reads as 1.
    /// </summary>
    [Theory]
    [InlineData(null, 0)]
    [InlineData("0", 0)]
    [InlineData(" 1 ", 1)]
    public void ParseSslFlagsToInt_accepts_plain_and_sni(string? ssl_flags, int expected)
    {
        Assert.Equal(expected, BindingInformationHelper.ParseSslFlagsToInt(ssl_flags));
    }

    /// <summary>
    /// Only 0 and 1 pass; higher numbers and flag names such as Sni throw FormatException.
    /// </summary>
    [Theory]
    [InlineData("2")]
    [InlineData("3")]
    [InlineData("Sni")]
    public void ParseSslFlagsToInt_refuses_other_flags(string ssl_flags)
    {
        Assert.Throws<FormatException>(() => BindingInformationHelper.ParseSslFlagsToInt(ssl_flags));
    }
}
