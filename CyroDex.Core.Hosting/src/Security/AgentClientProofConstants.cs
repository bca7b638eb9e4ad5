namespace CyroDex.Core.Hosting.Security;

/// <summary>
/// 客户端 HMAC 签名证明常量配置。
/// </summary>
public static class AgentClientProofConstants
{
    /// <summary>
    /// 当前签名方案版本号。
    /// 方便以后升级签名口径时不混用旧逻辑。
    /// </summary>
    public const string ProofVersion = "v1";

    /// <summary>
    /// HMAC Base64 密钥。
    ///
    /// 中文说明：
    /// 这个密钥不会经过 API 传输，只会参与本地 HMAC 运算。
    /// </summary>
    public const string ProofSecret = "dfGPBMVISjt3L0YivrUTcBd1J4eQ9oXqARyWvALZdq4=";
}
