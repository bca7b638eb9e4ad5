using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using CyroDex.Agent.Core.Settings;
using CyroDex.Core.Commons;
using CyroDex.Core.Hosting.Security;
using CyroDex.Core.Models;

namespace CyroDex.Agent.Core.Clients;

/// <summary>
/// Talks to the central service at AgentSettings.BaseUrl. The access key travels in headers only,
/// and every agent post carries a token and a keyed proof of the request that the service
/// recomputes.
/// </summary>
public sealed class AgentApiClient
{
    private const string AccessTokenPath = "/api/agent/access-token";
    private const string AccessKeyIdHeader = "X-Access-Key-Id";
    private const string AccessKeySecretHeader = "X-Access-Key-Secret";
    private const string TimestampHeader = "X-Timestamp";
    private const string NonceHeader = "X-Nonce";
    private const string ProofHeader = "X-Proof";

    private readonly HttpClient _http_client;
    private readonly AgentSettings _agent_settings;

    public AgentApiClient(HttpClient http_client, AgentSettings agent_settings)
    {
        ArgumentNullException.ThrowIfNull(http_client);
        ArgumentNullException.ThrowIfNull(agent_settings);

        _http_client = http_client;
        _agent_settings = agent_settings;
    }

    public async Task<string> GetAccessTokenAsync(CancellationToken cancellation_token = default)
    {
        using var request = new HttpRequestMessage(HttpMethod.Post, BuildUri(AccessTokenPath));
        request.Headers.Add(AccessKeyIdHeader, _agent_settings.AccessKeyId);
        request.Headers.Add(AccessKeySecretHeader, _agent_settings.AccessKeySecret);

        using var response = await _http_client.SendAsync(request, cancellation_token);

        // Refused credentials give no token rather than an exception, so callers can tell them
        // apart from a service that does not answer.
        if (!response.IsSuccessStatusCode)
        {
            return "";
        }

        using var document = JsonDocument.Parse(await response.Content.ReadAsStringAsync());
        return document.RootElement.TryGetProperty("access_token", out var access_token)
            ? access_token.GetString() ?? ""
            : "";
    }

    public async Task<TResponse> PostAsync<TRequest, TResponse>(
        string path,
        TRequest request,
        CancellationToken cancellation_token = default)
        where TResponse : GeneralResponse, new()
    {
        var access_token = await GetAccessTokenAsync(cancellation_token);
        if (string.IsNullOrWhiteSpace(access_token))
        {
            return new TResponse {
                Success = false,
                Message = "获取访问令牌失败，请检查 AccessKeyId 和 AccessKeySecret。",
            };
        }

        var body = JsonSerializer.Serialize(request, GlobalJsonOptions.Default);
        var timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture);
        var nonce = Guid.NewGuid().ToString("N");
        var proof = AgentClientProofHelper.ComputeProof(
            AgentClientProofConstants.ProofVersion,
            AgentClientProofConstants.ProofSecret,
            timestamp,
            nonce,
            "POST",
            path,
            AgentClientProofHelper.ComputeBodySha256(body),
            ReadTokenJti(access_token),
            _agent_settings.AccessKeyId);

        using var http_request = new HttpRequestMessage(HttpMethod.Post, BuildUri(path));
        http_request.Content = new StringContent(body, Encoding.UTF8, "application/json");
        http_request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", access_token);
        http_request.Headers.Add(AccessKeyIdHeader, _agent_settings.AccessKeyId);
        http_request.Headers.Add(TimestampHeader, timestamp);
        http_request.Headers.Add(NonceHeader, nonce);
        http_request.Headers.Add(ProofHeader, proof);

        using var http_response = await _http_client.SendAsync(http_request, cancellation_token);
        var response_body = await http_response.Content.ReadAsStringAsync();

        TResponse? response = null;
        try
        {
            response = JsonSerializer.Deserialize<TResponse>(response_body, GlobalJsonOptions.Default);
        }
        catch (JsonException)
        {
        }

        // A refusal whose body is not a response still comes back as a failure, never as null.
        return response ?? new TResponse {
            Success = false,
            Message = "服务端返回了无法识别的响应：HTTP " + (int)http_response.StatusCode,
        };
    }

    private Uri BuildUri(string path)
    {
        return new Uri(_agent_settings.BaseUrl.Trim().TrimEnd('/') + path);
    }

    /// <summary>
    /// The proof is bound to the token through its jti, read from the JWT payload; a token that is
    /// not a JWT has none.
    /// </summary>
    private static string ReadTokenJti(string access_token)
    {
        var parts = access_token.Split('.');
        if (parts.Length != 3)
        {
            return "";
        }

        var payload = parts[1].Replace('-', '+').Replace('_', '/');
        payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');

        using var document = JsonDocument.Parse(Convert.FromBase64String(payload));
        return document.RootElement.TryGetProperty("jti", out var jti)
            ? jti.GetString() ?? ""
            : "";
    }
}
