using System;
using System.Globalization;
using System.Text;

namespace CyroDex.Core.Helper;

/// <summary>
/// Brings thumbprints to one form, upper-case hex with no separators, so that values copied from
/// the certificate dialog, IIS and the central service compare equal.
/// </summary>
public static class CertificateThumbprintHelper
{
    public static string Normalize(string? thumbprint)
    {
        if (thumbprint is null)
        {
            return "";
        }

        var builder = new StringBuilder(thumbprint.Length);
        foreach (var character in thumbprint)
        {
            // Text copied from the Windows certificate dialog often carries an invisible
            // left-to-right mark, which is a format character.
            if (char.IsWhiteSpace(character) ||
                character == ':' ||
                character == '-' ||
                char.GetUnicodeCategory(character) is UnicodeCategory.Format or UnicodeCategory.Control)
            {
                continue;
            }

            builder.Append(char.ToUpperInvariant(character));
        }

        return builder.ToString();
    }

    public static string ToNormalizedString(byte[]? hash)
    {
        if (hash is null || hash.Length == 0)
        {
            return "";
        }

        return Convert.ToHexString(hash);
    }
}
