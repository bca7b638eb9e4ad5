using System.Text;

namespace CyroDex.Agent.Service.Infrastructure;

/// <summary>
/// Writes timestamped lines to service-yyyyMMdd.log in the folder the Monitor's log viewer reads.
/// </summary>
public sealed class ServiceLog
{
    private readonly Lock _locker = new Lock();

    public static string LogDirectory => Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
        "CyroDex",
        "Agent",
        "Logs");

    public void Write(string message)
    {
        var now = DateTime.Now;
        var line = $"{now:yyyy-MM-dd HH:mm:ss} {message}";

        lock (_locker)
        {
            Directory.CreateDirectory(LogDirectory);

            // The file is opened for each line and shared for reading and writing, so the viewer can
            // read it while the service runs.
            using var stream = new FileStream(
                Path.Combine(LogDirectory, $"service-{now:yyyyMMdd}.log"),
                FileMode.Append,
                FileAccess.Write,
                FileShare.ReadWrite);
            using var writer = new StreamWriter(stream, new UTF8Encoding(false));
            writer.WriteLine(line);
        }

        Console.WriteLine(line);
    }
}
