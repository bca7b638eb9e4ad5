/*
 * Persists the agent ID as a string value under a fixed subkey of the 64-bit local machine
 * registry view. Read returns an empty string when the subkey or the value is missing. Write
 * creates the subkey if needed. Clear removes only the value and leaves the subkey in place.
 */
using Microsoft.Win32;

namespace CyroDex.Agent.Core.Infrastructure;

public sealed class AgentIdentityStore
{
    private const string RegistrySubKey = @"SOFTWARE\CyroDex\Agent";
    private const string RegistryValueName = "AgentId";

    public string Read()
    {
        // The explicit 64-bit view makes 32-bit and 64-bit processes use the same registry
        // location.
        using var hklm64 = RegistryKey.OpenBaseKey(
            RegistryHive.LocalMachine,
            RegistryView.Registry64);

        using var key = hklm64.OpenSubKey(RegistrySubKey);
        return key?.GetValue(RegistryValueName)?.ToString() ?? string.Empty;
    }

    public void Write(string agent_id)
    {
        // Refuses blank IDs, so a stored value read back through Read is non-empty unless it was
        // changed outside this class.
        if (string.IsNullOrWhiteSpace(agent_id))
        {
            throw new ArgumentException("agent_id 不能为空。", nameof(agent_id));
        }

        using var hklm64 = RegistryKey.OpenBaseKey(
            RegistryHive.LocalMachine,
            RegistryView.Registry64);

        using var key = hklm64.CreateSubKey(RegistrySubKey, true)
            ?? throw new InvalidOperationException(
                "无法创建节点身份注册表项。");

        key.SetValue(RegistryValueName, agent_id, RegistryValueKind.String);
    }

    public void Clear()
    {
        using var hklm64 = RegistryKey.OpenBaseKey(
            RegistryHive.LocalMachine,
            RegistryView.Registry64);

        using var key = hklm64.OpenSubKey(RegistrySubKey, true);
        if (key == null)
        {
            return;
        }

        var value_names = key.GetValueNames();
        // Checks the names case-insensitively before deleting, and DeleteValue with false does not
        // throw if the value has disappeared in the meantime.
        var value_name_exists = Array.Exists(
            value_names,
            x => string.Equals(
                x,
                RegistryValueName,
                StringComparison.OrdinalIgnoreCase));

        if (value_name_exists)
        {
            key.DeleteValue(RegistryValueName, false);
        }
    }
}
