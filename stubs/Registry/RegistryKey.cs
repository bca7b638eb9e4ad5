// Stand-in for the Windows registry, which .NET refuses off Windows: the part of
// Microsoft.Win32.RegistryKey that the agent calls. Each key is a folder under CYRODEX_REGISTRY_ROOT
// (default: <common application data>/CyroDex/RegistryStub) and its values are kept as strings in
// that folder's values.json, so what one process writes the next one reads. Both views share one
// tree, as the 64-bit view the agent asks for would.
using System.Text.Json;

namespace Microsoft.Win32;

internal sealed class RegistryKey : IDisposable
{
    private const string ValuesFileName = "values.json";

    private readonly string _directory;
    private readonly bool _writable;

    private RegistryKey(string directory, bool writable)
    {
        _directory = directory;
        _writable = writable;
    }

    public static RegistryKey OpenBaseKey(RegistryHive hive, RegistryView view)
    {
        var root = Environment.GetEnvironmentVariable("CYRODEX_REGISTRY_ROOT");
        if (string.IsNullOrWhiteSpace(root))
        {
            root = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "CyroDex",
                "RegistryStub");
        }

        return new RegistryKey(Path.Combine(root, hive.ToString()), false);
    }

    public RegistryKey? OpenSubKey(string name)
    {
        return OpenSubKey(name, false);
    }

    public RegistryKey? OpenSubKey(string name, bool writable)
    {
        var directory = GetSubKeyDirectory(name);
        return Directory.Exists(directory) ? new RegistryKey(directory, writable) : null;
    }

    public RegistryKey CreateSubKey(string subkey, bool writable)
    {
        var directory = GetSubKeyDirectory(subkey);
        Directory.CreateDirectory(directory);
        return new RegistryKey(directory, writable);
    }

    public object? GetValue(string? name)
    {
        return ReadValues().TryGetValue(name ?? "", out var value) ? value : null;
    }

    public string[] GetValueNames()
    {
        return ReadValues().Keys.ToArray();
    }

    public void SetValue(string? name, object value, RegistryValueKind value_kind)
    {
        EnsureWritable();
        var values = ReadValues();
        values[name ?? ""] = Convert.ToString(value) ?? "";
        WriteValues(values);
    }

    public void DeleteValue(string name, bool throw_on_missing_value)
    {
        EnsureWritable();
        var values = ReadValues();
        if (!values.Remove(name) && throw_on_missing_value)
        {
            throw new ArgumentException("注册表值不存在：" + name, nameof(name));
        }

        WriteValues(values);
    }

    public void Dispose()
    {
    }

    private string GetSubKeyDirectory(string name)
    {
        return Path.Combine(new[] { _directory }.Concat(name.Split('\\', StringSplitOptions.RemoveEmptyEntries)).ToArray());
    }

    private void EnsureWritable()
    {
        // Windows refuses to change a key that was opened read-only.
        if (!_writable)
        {
            throw new UnauthorizedAccessException("注册表项以只读方式打开。");
        }
    }

    private Dictionary<string, string> ReadValues()
    {
        var path = Path.Combine(_directory, ValuesFileName);
        var values = File.Exists(path)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
            : null;

        // Value names are case-insensitive, as on Windows.
        return new Dictionary<string, string>(values ?? new(), StringComparer.OrdinalIgnoreCase);
    }

    private void WriteValues(Dictionary<string, string> values)
    {
        File.WriteAllText(Path.Combine(_directory, ValuesFileName), JsonSerializer.Serialize(values));
    }
}
