/*
 * Stores the agent's connection settings as indented JSON in a CyroDex folder under the common
 * application data directory. Read and Write both run the same check, which requires a non-blank
 * base URL, access key ID and access key secret. Read throws when the file is missing, unparseable
 * or incomplete, so callers can use Exists first. Write serializes to a temporary file beside the
 * target and then swaps it in.
 */
using System.Text.Json;
using CyroDex.Agent.Core.Settings;

namespace CyroDex.Agent.Core.Infrastructure;

public sealed class AgentSettingsStore
{
    private string GetFilePath()
    {
        var program_data = Environment.GetFolderPath(
            Environment.SpecialFolder.CommonApplicationData);

        var directory = Path.Combine(program_data, "CyroDex");
        return Path.Combine(directory, "agent.settings.json");
    }

    public bool Exists()
    {
        return File.Exists(GetFilePath());
    }

    public AgentSettings Read()
    {
        var path = GetFilePath();
        if (!File.Exists(path))
        {
            throw new FileNotFoundException("未找到 Agent 配置文件。", path);
        }

        // Property names match case-insensitively, so JSON written with different casing still
        // binds.
        var settings = JsonSerializer.Deserialize<AgentSettings>(
            File.ReadAllText(path),
            _json_options);

        // A file containing the JSON literal null deserializes to null and is rejected here.
        if (settings == null)
        {
            throw new InvalidOperationException("Agent 配置解析失败。");
        }

        Validate(settings);
        return settings;
    }

    public void Write(AgentSettings settings)
    {
        ArgumentNullException.ThrowIfNull(settings);
        // Validates before touching the disk, so incomplete settings never replace a good file.
        Validate(settings);

        var path = GetFilePath();
        var directory = Path.GetDirectoryName(path);
        if (!string.IsNullOrWhiteSpace(directory))
        {
            Directory.CreateDirectory(directory);
        }

        var json = JsonSerializer.Serialize(settings, _json_options);
        var temp_path = path + ".tmp";

        // Writing to the ".tmp" sibling first means the real file is only ever swapped for a fully
        // written one. File.Replace requires an existing destination, and that is why a first
        // write uses Move instead.
        File.WriteAllText(temp_path, json);

        if (File.Exists(path))
        {
            File.Replace(temp_path, path, null);
        }
        else
        {
            File.Move(temp_path, path);
        }
    }

    private static void Validate(AgentSettings settings)
    {
        if (string.IsNullOrWhiteSpace(settings.BaseUrl))
        {
            throw new InvalidOperationException("AgentSettings.BaseUrl 不能为空。");
        }

        if (string.IsNullOrWhiteSpace(settings.AccessKeyId))
        {
            throw new InvalidOperationException("AgentSettings.AccessKeyId 不能为空。");
        }

        if (string.IsNullOrWhiteSpace(settings.AccessKeySecret))
        {
            throw new InvalidOperationException("AgentSettings.AccessKeySecret 不能为空。");
        }
    }

    private static readonly JsonSerializerOptions _json_options = new JsonSerializerOptions {
        WriteIndented = true,
        PropertyNameCaseInsensitive = true
    };
}
