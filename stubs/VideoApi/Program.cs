// Stand-in for the app's video server: a small working replacement on 127.0.0.1:<port> that answers
// from the files in <folder>, read on each request: settings.json (notice, ad settings), data.json
// (categories and their videos), devices.txt (the registered guids) and thumb.png (every thumbnail).
// Usage: VideoApi <port> <folder>
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

var folder = args[1];
var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{args[0]}/");
listener.Start();
Console.WriteLine("listening");
while (true)
{
    var context = listener.GetContext();
    var request = context.Request;
    var path = request.Url.AbsolutePath;
    var data = JsonNode.Parse(File.ReadAllText(Path.Combine(folder, "data.json"))).AsArray();
    byte[] body = null;
    if (path == "/api/tere")
    {
        body = Encoding.UTF8.GetBytes(Register(request.QueryString["guid"], data).ToJsonString());
    }
    else if (path.StartsWith("/api/videos/list/"))
    {
        var root = $"http://{request.Url.Authority}/";
        foreach (var category in data)
        {
            category["thumb"] = root + (string)category["thumb"];
            foreach (var video in category["videos"].AsArray()) video["thumb1"] = root + (string)video["thumb1"];
        }
        body = Encoding.UTF8.GetBytes(data.ToJsonString());
    }
    else if (path.StartsWith("/thumbs/") && data.ToJsonString().Contains($"\"{path.Substring(1)}\""))
    {
        body = File.ReadAllBytes(Path.Combine(folder, "thumb.png"));
    }
    if (body == null) context.Response.StatusCode = 404;
    else context.Response.OutputStream.Write(body);
    context.Response.Close();
}

/// <summary>Keeps a known guid, gives a new one to an absent or unknown one, and adds the settings and the video count.</summary>
JsonObject Register(string guid, JsonArray data)
{
    var devices = Path.Combine(folder, "devices.txt");
    if (!File.Exists(devices) || !File.ReadAllLines(devices).Contains(guid))
    {
        guid = Guid.NewGuid().ToString();
        File.AppendAllLines(devices, [guid]);
    }
    var answer = JsonNode.Parse(File.ReadAllText(Path.Combine(folder, "settings.json"))).AsObject();
    answer["guid"] = guid;
    answer["videos"] = data.SelectMany(c => c["videos"].AsArray()).Select(v => (string)v["youTubeId"]).Distinct().Count();
    return answer;
}
