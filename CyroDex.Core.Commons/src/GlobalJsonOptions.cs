/*
 * Shared serializer settings: property names become lower snake case, non-ASCII text such as
 * Chinese stays unescaped, and output is unindented.
 */
using System.Text.Encodings.Web;
using System.Text.Json;

namespace CyroDex.Core.Commons;
public static class GlobalJsonOptions
{
    public static readonly JsonSerializerOptions Default = new()
    {
        PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower, // 属性名转为蛇形命名
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,  // 宽松编码，避免转义中文和特殊符号
        WriteIndented = false  // 不格式化输出，减少体积
    };
}
