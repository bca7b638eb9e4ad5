/*
 * Gathers host details for the agent: the machine name, the OS description, the installed IIS
 * version read from the registry, and a fixed agent version. Each method is an independent static
 * read with no shared state, and the IIS lookup reports problems as bracketed text instead of
 * throwing.
 */
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace CyroDex.Agent.Core.Helpers;

public static class AgentMachineInfoHelper
{
    public static string GetMachineName()
    {
        return Environment.MachineName;
    }

    public static string GetOsDescription()
    {
        return RuntimeInformation.OSDescription;
    }

    /// <summary>
    /// Any exception returns "[未知]", so a heartbeat never fails because of the IIS version lookup.
    /// </summary>
    public static string GetIisVersion()
    {
        try
        {
            if (!OperatingSystem.IsWindows())
            {
                return "[非 Windows 系统]";
            }

            // Opens the 64-bit view explicitly, so a 32-bit process reads the real InetStp key
            // rather than the redirected one.
            using var hklm64 = RegistryKey.OpenBaseKey(
                RegistryHive.LocalMachine,
                RegistryView.Registry64);

            using var key = hklm64.OpenSubKey(@"SOFTWARE\Microsoft\InetStp");
            if (key == null)
            {
                return "[未安装 IIS]";
            }

            // 优先读取完整版本号。
            var version_string = key.GetValue("VersionString")?.ToString();
            if (!string.IsNullOrWhiteSpace(version_string))
            {
                // For example, "Version 10.0" becomes "10.0".
                return version_string
                    .Replace("Version", "", StringComparison.OrdinalIgnoreCase)
                    .Trim();
            }

            // 回退读取主版本号 / 次版本号。
            var major = key.GetValue("MajorVersion")?.ToString();
            var minor = key.GetValue("MinorVersion")?.ToString();

            // Both parts must be present. With only one, the method falls through to the unknown
            // result.
            if (!string.IsNullOrWhiteSpace(major) &&
                !string.IsNullOrWhiteSpace(minor))
            {
                // For example, MajorVersion 10 and MinorVersion 0 give "10.0".
                return $"{major}.{minor}"
                    .Replace("Version", "", StringComparison.OrdinalIgnoreCase)
                    .Trim();
            }

            return "[未知]";
        }
        catch
        {
            return "[未知]";
        }
    }

    public static string GetAgentVersion()
    {
        // A fixed value, not read from assembly metadata.
        return "1.0.0";
    }
}
