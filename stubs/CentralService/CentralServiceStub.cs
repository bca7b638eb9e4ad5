// Stand-in for the central CyroDex service, which is not part of this project and can't be had
// here. It issues tokens for the one access key it is started with, checks each agent request's
// token and proof, keeps registered agent ids in memory, serves the deploy snapshot from a JSON
// file, and writes every accepted request body to standard output.
// Start: dotnet run --project stubs/CentralService -- --urls http://127.0.0.1:5080
//        --AccessKeyId ID --AccessKeySecret SECRET --SnapshotFile snapshot.json
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using CyroDex.Core.Commons;
using CyroDex.Core.Hosting.Dtos;
using CyroDex.Core.Hosting.Security;
using CyroDex.Core.Models;

namespace CyroDex.CentralService.Stub;

public static class CentralServiceStub
{
    public static WebApplication Create(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        var app = builder.Build();

        var access_key_id = app.Configuration["AccessKeyId"];
        var access_key_secret = app.Configuration["AccessKeySecret"];
        if (string.IsNullOrWhiteSpace(access_key_id) || string.IsNullOrWhiteSpace(access_key_secret))
        {
            throw new InvalidOperationException("启动时必须提供 AccessKeyId 和 AccessKeySecret。");
        }

        var snapshot_file = app.Configuration["SnapshotFile"] ?? "";
        var token_key = RandomNumberGenerator.GetBytes(32);
        var agent_ids = new ConcurrentDictionary<string, bool>();

        app.MapPost("/api/agent/access-token", (HttpContext context) =>
        {
            var id_matches = AgentClientProofHelper.FixedTimeEquals(
                context.Request.Headers["X-Access-Key-Id"].ToString(), access_key_id);
            var secret_matches = AgentClientProofHelper.FixedTimeEquals(
                context.Request.Headers["X-Access-Key-Secret"].ToString(), access_key_secret);
            if (!id_matches || !secret_matches)
            {
                return Results.Json(
                    new GeneralResponse { Message = "AccessKeyId 或 AccessKeySecret 不正确。" },
                    GlobalJsonOptions.Default,
                    statusCode: StatusCodes.Status401Unauthorized);
            }

            var token = IssueToken(token_key, access_key_id);
            return Results.Json(new { success = true, message = "", access_token = token }, GlobalJsonOptions.Default);
        });

        MapAgentPost<AgentRegisterRequest>(app, "/api/agent/register", token_key, access_key_id, request =>
        {
            var agent_id = Guid.NewGuid().ToString("N");
            agent_ids[agent_id] = true;
            return new AgentRegisterResponse { Success = true, AgentId = agent_id };
        });

        MapAgentPost<AgentUnregisterRequest>(app, "/api/agent/unregister", token_key, access_key_id, request =>
            agent_ids.TryRemove(request.AgentId, out _)
                ? new GeneralResponse { Success = true }
                : Unregistered(request.AgentId));

        MapAgentPost<AgentHeartbeatRequest>(app, "/api/agent/heartbeat", token_key, access_key_id, request =>
            agent_ids.ContainsKey(request.AgentId) ? new GeneralResponse { Success = true } : Unregistered(request.AgentId));

        MapAgentPost<IisSiteInfosRequest>(app, "/api/agent/sync-iis-site-infos", token_key, access_key_id, request =>
            agent_ids.ContainsKey(request.AgentId) ? new GeneralResponse { Success = true } : Unregistered(request.AgentId));

        MapAgentPost<DeployReportRequest>(app, "/api/agent/report-deploy-results", token_key, access_key_id, request =>
            agent_ids.ContainsKey(request.AgentId) ? new GeneralResponse { Success = true } : Unregistered(request.AgentId));

        MapAgentPost<DeploySnapshotRequest>(app, "/api/agent/refresh-deploy-snapshot", token_key, access_key_id, request =>
        {
            if (!agent_ids.ContainsKey(request.AgentId))
            {
                return Unregistered(request.AgentId);
            }

            // The file is read on every request, so a changed snapshot is served without a restart.
            var snapshot = File.Exists(snapshot_file)
                ? JsonSerializer.Deserialize<DeploySnapshot>(File.ReadAllText(snapshot_file), GlobalJsonOptions.Default) ?? new DeploySnapshot()
                : new DeploySnapshot();
            var snapshot_hash = AgentClientProofHelper.ComputeBodySha256(
                JsonSerializer.Serialize(snapshot, GlobalJsonOptions.Default));

            if (string.Equals(request.CurrentSnapshotHash, snapshot_hash, StringComparison.OrdinalIgnoreCase))
            {
                return new DeploySnapshotResponse { Success = true, SnapshotHash = snapshot_hash };
            }

            return new DeploySnapshotResponse {
                Success = true,
                HasChanged = true,
                SnapshotHash = snapshot_hash,
                Snapshot = snapshot,
            };
        });

        return app;
    }

    private static GeneralResponse Unregistered(string agent_id)
    {
        return new GeneralResponse { Message = "节点未注册：agent_id=" + agent_id };
    }

    private static void MapAgentPost<TRequest>(
        WebApplication app,
        string path,
        byte[] token_key,
        string access_key_id,
        Func<TRequest, GeneralResponse> handle)
    {
        app.MapPost(path, async (HttpContext context) =>
        {
            using var reader = new StreamReader(context.Request.Body, Encoding.UTF8);
            var body = await reader.ReadToEndAsync();

            var refusal = CheckTokenAndProof(context.Request, body, token_key, access_key_id);
            if (refusal != "")
            {
                return Results.Json(
                    new GeneralResponse { Message = refusal },
                    GlobalJsonOptions.Default,
                    statusCode: StatusCodes.Status401Unauthorized);
            }

            var request = JsonSerializer.Deserialize<TRequest>(body, GlobalJsonOptions.Default);
            if (request is null)
            {
                return Results.Json(new GeneralResponse { Message = "请求体为空。" }, GlobalJsonOptions.Default, statusCode: StatusCodes.Status400BadRequest);
            }

            Console.WriteLine(path + " " + body);
            return Results.Json<object>(handle(request), GlobalJsonOptions.Default);
        });
    }

    /// <summary>
    /// Returns "" when the request carries a token this service issued for this access key and a
    /// proof that matches the request, else the reason it is refused.
    /// </summary>
    private static string CheckTokenAndProof(HttpRequest request, string body, byte[] token_key, string access_key_id)
    {
        var authorization = request.Headers.Authorization.ToString();
        if (!authorization.StartsWith("Bearer ", StringComparison.Ordinal))
        {
            return "缺少访问令牌。";
        }

        var parts = authorization["Bearer ".Length..].Trim().Split('.');
        if (parts.Length != 3 ||
            !AgentClientProofHelper.FixedTimeEquals(parts[2], Sign(token_key, parts[0] + "." + parts[1])))
        {
            return "访问令牌无效。";
        }

        using var payload = JsonDocument.Parse(Base64UrlDecode(parts[1]));
        var token_jti = payload.RootElement.GetProperty("jti").GetString() ?? "";
        var token_subject = payload.RootElement.GetProperty("sub").GetString() ?? "";
        var token_expires = payload.RootElement.GetProperty("exp").GetInt64();

        var request_key_id = request.Headers["X-Access-Key-Id"].ToString();
        if (token_expires < DateTimeOffset.UtcNow.ToUnixTimeSeconds() ||
            !AgentClientProofHelper.FixedTimeEquals(token_subject, access_key_id) ||
            !AgentClientProofHelper.FixedTimeEquals(request_key_id, access_key_id))
        {
            return "访问令牌已过期或不属于该 AccessKeyId。";
        }

        var expected_proof = AgentClientProofHelper.ComputeProof(
            AgentClientProofConstants.ProofVersion,
            AgentClientProofConstants.ProofSecret,
            request.Headers["X-Timestamp"].ToString(),
            request.Headers["X-Nonce"].ToString(),
            request.Method,
            request.Path.Value ?? "",
            AgentClientProofHelper.ComputeBodySha256(body),
            token_jti,
            request_key_id);

        return AgentClientProofHelper.FixedTimeEquals(request.Headers["X-Proof"].ToString(), expected_proof)
            ? ""
            : "请求签名校验失败。";
    }

    private static string IssueToken(byte[] token_key, string access_key_id)
    {
        var header = Base64UrlEncode(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}"));
        var payload = Base64UrlEncode(JsonSerializer.SerializeToUtf8Bytes(new {
            jti = Guid.NewGuid().ToString("N"),
            sub = access_key_id,
            exp = DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeSeconds(),
        }));
        return header + "." + payload + "." + Sign(token_key, header + "." + payload);
    }

    private static string Sign(byte[] token_key, string text)
    {
        return Base64UrlEncode(HMACSHA256.HashData(token_key, Encoding.UTF8.GetBytes(text)));
    }

    private static string Base64UrlEncode(byte[] bytes)
    {
        return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
    }

    private static byte[] Base64UrlDecode(string text)
    {
        var base64 = text.Replace('-', '+').Replace('_', '/');
        return Convert.FromBase64String(base64.PadRight(base64.Length + (4 - base64.Length % 4) % 4, '='));
    }
}
