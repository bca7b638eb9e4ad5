/*
 * Builds and compares HMAC-SHA256 request proofs: the body is hashed to uppercase hex by
 * ComputeBodySha256, that hash plus timestamp, nonce, method, path and identifiers feed
 * ComputeProof, and two proofs are compared with FixedTimeEquals.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace CyroDex.Core.Hosting.Security;

public static class AgentClientProofHelper
{
    public static string ComputeProof(
        string proof_version,
        string proof_secret,
        string timestamp,
        string nonce,
        string http_method,
        string request_path,
        string body_sha256,
        string token_jti,
        string access_key_id)
    {
        var normalized_request_path = NormalizePath(request_path);
        // Fields are joined by newlines in fixed order; method and body hash are upper-cased, so
        // "post" and "POST" sign alike, while version, timestamp and nonce go in untrimmed.
        var proof_source =
            $"{proof_version}\n" +
            $"{timestamp}\n" +
            $"{nonce}\n" +
            $"{(http_method ?? "").Trim().ToUpperInvariant()}\n" +
            $"{normalized_request_path}\n" +
            $"{(body_sha256 ?? "").Trim().ToUpperInvariant()}\n" +
            $"{(token_jti ?? "").Trim()}\n" +
            $"{(access_key_id ?? "").Trim()}";

        // A secret that is not valid Base64 throws FormatException.
        using var hmac = new HMACSHA256(Convert.FromBase64String(proof_secret));
        return Convert.ToHexString(hmac.ComputeHash(Encoding.UTF8.GetBytes(proof_source)));
    }

    public static string ComputeBodySha256(string body)
    {
        body ??= string.Empty;
        return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(body)));
    }

    public static bool FixedTimeEquals(string left, string right)
    {
        var left_bytes = Encoding.UTF8.GetBytes(left ?? "");
        var right_bytes = Encoding.UTF8.GetBytes(right ?? "");
        return CryptographicOperations.FixedTimeEquals(left_bytes, right_bytes);
    }

    private static string NormalizePath(string path)
    {
        // Null, empty or whitespace paths all sign as "/".
        if (string.IsNullOrWhiteSpace(path)) return "/";
        return path.Trim();
    }
}
