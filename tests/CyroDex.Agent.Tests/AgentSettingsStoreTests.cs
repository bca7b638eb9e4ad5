/*
 * Writes settings twice to the machine-wide file and checks that only the second write is read
 * back. It then checks that a write with a blank AccessKeyId throws and leaves the stored values
 * untouched.
 */
using CyroDex.Agent.Core.Infrastructure;
using CyroDex.Agent.Core.Settings;

namespace CyroDex.Agent.Tests;

/// <summary>
/// The store has one fixed path on the machine, so these tests put back whatever file was there.
/// </summary>
[Collection("settings file")]
public sealed class AgentSettingsStoreTests
{
    [Fact]
    public void What_is_written_is_read_back_and_a_blank_field_is_refused()
    {
        var store = new AgentSettingsStore();
        // This must be the store's own path, or the restore below would touch a different file
        // from the one the store wrote.
        var path = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            "CyroDex",
            "agent.settings.json");
        // The raw text is kept rather than parsed settings, so the file is put back exactly as it
        // was.
        var saved = File.Exists(path) ? File.ReadAllText(path) : null;

        try
        {
            store.Write(new AgentSettings { BaseUrl = "http://127.0.0.1:1", AccessKeyId = "id", AccessKeySecret = "secret" });
            store.Write(new AgentSettings { BaseUrl = "http://127.0.0.1:2", AccessKeyId = "id2", AccessKeySecret = "secret2" });

            var read = store.Read();
            Assert.Equal(("http://127.0.0.1:2", "id2", "secret2"), (read.BaseUrl, read.AccessKeyId, read.AccessKeySecret));

            var error = Assert.Throws<InvalidOperationException>(
                () => store.Write(new AgentSettings { BaseUrl = "http://127.0.0.1:3", AccessKeyId = " ", AccessKeySecret = "s" }));
            Assert.Contains("AccessKeyId", error.Message);
            // The refused write must not reach the file, so id2 from the earlier write is still
            // read.
            Assert.Equal("id2", store.Read().AccessKeyId);
        }
        finally
        {
            // With no file before the test, deleting it returns the machine to that state.
            if (saved is null)
            {
                File.Delete(path);
            }
            else
            {
                File.WriteAllText(path, saved);
            }
        }
    }
}
