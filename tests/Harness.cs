// Runs the video server replacement on a free loopback port and the app on the stand-in device, as the
// README's start does, each test with its own copy of the server's files and its own app data.
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;

public sealed class Server : IDisposable
{
    public readonly string Folder = Directory.CreateTempSubdirectory().FullName;
    public readonly string Url;
    readonly Process process;

    public Server()
    {
        var source = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(source, "stubs"))) source = Path.GetDirectoryName(source);
        // The search climbs from the test binaries to the folder holding stubs. Only .json and
        // .png files are copied, so devices.txt starts absent and the first registration always
        // hands out a new guid.
        foreach (var file in Directory.GetFiles(Path.Combine(source, "stubs", "VideoApi"), "*.*").Where(f => f.EndsWith(".json") || f.EndsWith(".png")))
            File.Copy(file, Path.Combine(Folder, Path.GetFileName(file)));
        // Port 0 lets the system choose a free port, and the listener is stopped at once so the
        // server process can bind that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Url = $"http://127.0.0.1:{port}/";
        process = Run("VideoApi.dll", $"{port} {Folder}", new());
        // Blocks until the server prints "listening", which it does after its listener starts, so
        // no request goes out before it can be answered.
        process.StandardOutput.ReadLine();
    }

    public void Edit(string file, string text, string replacement)
    {
        var path = Path.Combine(Folder, file);
        // Every occurrence is replaced; if the text is absent, the file is written back unchanged
        // and nothing reports it.
        File.WriteAllText(path, File.ReadAllText(path).Replace(text, replacement));
    }

    public static Process Run(string program, string arguments, Dictionary<string, string> environment)
    {
        var info = new ProcessStartInfo("dotnet", $"{program} {arguments}") { WorkingDirectory = AppContext.BaseDirectory, RedirectStandardInput = true, RedirectStandardOutput = true };
        foreach (var (name, value) in environment) info.Environment[name] = value;
        return Process.Start(info);
    }

    public void Dispose() => process.Kill();
}

public sealed class Phone : IDisposable
{
    public readonly string Home;
    public string Screen { get; private set; }
    readonly Process process;

    public Phone(Server server, string home = null)
    {
        Home = home ?? Directory.CreateTempSubdirectory().FullName;
        // Reusing a Home keeps the app's stored config and favorites, so a second Phone on the
        // same Home acts like a restart of the app.
        process = Server.Run("Device.dll", "Cheesesquare.dll", new() { ["VIDEOAPI_URL"] = server.Url + "api/", ["HOME"] = Home });
        Read();
    }

    /// <summary>Types a command and answers the screen that the device prints after it.</summary>
    public string Send(string command)
    {
        process.StandardInput.WriteLine(command);
        return Read();
    }

    string Read()
    {
        var text = new StringBuilder();
        // Reads one character at a time until the text ends with the prompt or the stream ends,
        // for example when the app has closed, and then returns whatever it has.
        for (int c; !text.ToString().EndsWith("> ") && (c = process.StandardOutput.Read()) >= 0;) text.Append((char)c);
        return Screen = text.ToString();
    }

    public void Dispose() => process.Kill();
}
