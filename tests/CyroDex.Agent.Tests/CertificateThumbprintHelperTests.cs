/*
 * Checks that normalising drops an invisible left-to-right mark, colons, dashes, spaces and tabs
 * and upper-cases the rest, with null giving an empty string. Bytes become upper-case hex, and
 * null or empty arrays give an empty string.
 */
using CyroDex.Core.Helper;

namespace CyroDex.Agent.Tests;

public sealed class CertificateThumbprintHelperTests
{
    [Theory]
    [InlineData("\u200eab:cd-ef 01\t23", "ABCDEF0123")]
    [InlineData(null, "")]
    public void Normalize_strips_separators_and_invisible_marks(string? thumbprint, string expected)
    {
        Assert.Equal(expected, CertificateThumbprintHelper.Normalize(thumbprint));
    }

    [Fact]
    public void ToNormalizedString_gives_upper_case_hex_and_empty_for_no_bytes()
    {
        Assert.Equal("0AFF", CertificateThumbprintHelper.ToNormalizedString(new byte[] { 0x0a, 0xff }));
        Assert.Equal("", CertificateThumbprintHelper.ToNormalizedString(null));
        Assert.Equal("", CertificateThumbprintHelper.ToNormalizedString(Array.Empty<byte>()));
    }
}
