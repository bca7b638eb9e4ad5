/*
 * Opens the Monitor's log viewer and configuration dialog over real files in the machine's common
 * application data folder. It then reads the forms' private controls by reflection to check what
 * each one shows. Each test writes its own data first and clears or restores it in a finally
 * block, so the machine's files outlast a failed assertion.
 */
using System.Reflection;
using CyroDex.Agent.Core.Infrastructure;
using CyroDex.Agent.Core.Settings;
using CyroDex.Agent.Monitor;

namespace CyroDex.Agent.Monitor.Tests;

/// <summary>
/// Opens each form as the Monitor does, on the machine's own settings and log folders.
/// </summary>
public sealed class MonitorFormsTests
{
    /// <summary>
    /// Reads a private instance field by its designer name. If that field is renamed, GetField
    /// returns null and the null-forgiving access throws, so the field names here must follow the
    /// form.
    /// </summary>
    private static T Control<T>(Form form, string name)
    {
        return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(form)!;
    }

    [Fact]
    public void The_log_viewer_lists_logs_newest_first_and_shows_the_first()
    {
        var log_directory = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "CyroDex", "Agent", "Logs");
        Directory.CreateDirectory(log_directory);
        // Far-future dates in the names put these two ahead of the machine's real logs, which is
        // why only the first two list items are compared.
        var older_path = Path.Combine(log_directory, "service-99991230.log");
        var newer_path = Path.Combine(log_directory, "service-99991231.log");
        File.WriteAllText(older_path, "older");
        File.WriteAllText(newer_path, "2026-12-14 08:00:00 发送心跳完成。");

        try
        {
            using var form = new FrmServiceLogViewer();
            form.Show();

            var items = Control<ListBox>(form, "LogFilesListBox").Items.Cast<string>().ToList();
            Assert.Equal(new[] { "service-99991231.log", "service-99991230.log" }, items.Take(2));
            // The viewer opens on the newest file, so the content box must hold exactly what was
            // written to newer_path.
            Assert.Equal("2026-12-14 08:00:00 发送心跳完成。", Control<RichTextBox>(form, "LogContentRichTextBox").Text);
        }
        finally
        {
            File.Delete(older_path);
            File.Delete(newer_path);
        }
    }

    [Fact]
    public void The_configuration_dialog_shows_the_saved_settings()
    {
        var store = new AgentSettingsStore();
        // Keeps the current settings so they can be written back afterwards. When no settings
        // existed, nothing is restored and the test's values remain.
        var saved = store.Exists() ? store.Read() : null;
        store.Write(new AgentSettings { BaseUrl = "http://127.0.0.1:5080", AccessKeyId = "monitor-id", AccessKeySecret = "monitor-secret" });

        try
        {
            using var form = new FrmConfiguration();
            form.Show();

            Assert.Equal("http://127.0.0.1:5080", Control<TextBox>(form, "BaseUrlTextBox").Text);
            Assert.Equal("monitor-id", Control<TextBox>(form, "AccessKeyIdTextBox").Text);
            Assert.Equal("monitor-secret", Control<TextBox>(form, "AccessKeySecretTextBox").Text);
            // A freshly opened dialog shows no test result.
            Assert.Equal("", Control<Label>(form, "TestResultLabel").Text);
        }
        finally
        {
            if (saved != null)
            {
                store.Write(saved);
            }
        }
    }
}
