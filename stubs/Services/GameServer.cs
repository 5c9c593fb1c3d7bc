// Stand-in for the game's server, which is not rebuilt: a plain HTTP server on 127.0.0.1. It routes
// on the last two segments of the path, reads the posted form and answers JSON that it computes
// from what it holds. Its tables start empty; a run or a test fills them. It prints each request.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

public sealed class GameServer : IDisposable
{
    public class Request
    {
        public string route;
        public Dictionary<string, string> fields;
    }

    readonly HttpListener listener = new HttpListener();
    readonly Dictionary<string, int> userIds = new Dictionary<string, int>();
    readonly object gate = new object();

    /// <summary>The status last reported per device_id.</summary>
    public readonly Dictionary<string, Dictionary<string, string>> statuses = new Dictionary<string, Dictionary<string, string>>();
    public readonly List<Dictionary<string, object>> adTable = new List<Dictionary<string, object>>();
    public readonly List<Dictionary<string, object>> incentiveTable = new List<Dictionary<string, object>>();
    /// <summary>Every request, in the order it came.</summary>
    public readonly List<Request> log = new List<Request>();

    public string url { get; private set; }

    public GameServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        url = "http://127.0.0.1:" + port;
        listener.Prefixes.Add(url + "/");
        listener.Start();
        Task.Run(Serve);
    }

    public List<Request> Requests(string route)
    {
        lock (gate) return log.Where(r => r.route == route).ToList();
    }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync(); }
            catch (Exception) { return; }
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            var fields = body.Split('&', StringSplitOptions.RemoveEmptyEntries)
                .Select(pair => pair.Split('=', 2))
                .ToDictionary(pair => WebUtility.UrlDecode(pair[0]), pair => pair.Length > 1 ? WebUtility.UrlDecode(pair[1]) : string.Empty);
            var segments = context.Request.Url.AbsolutePath.Trim('/').Split('/');
            string route = string.Join("/", segments.Skip(Math.Max(0, segments.Length - 2)));
            Console.WriteLine("[game server] " + route + " " + string.Join(", ", fields.Select(f => f.Key + "=" + f.Value)));
            object answer;
            lock (gate)
            {
                log.Add(new Request { route = route, fields = fields });
                answer = Answer(route, fields);
            }
            context.Response.StatusCode = answer == null ? 404 : 200;
            byte[] bytes = Encoding.UTF8.GetBytes(answer == null ? "not found" : JsonSerializer.Serialize(answer));
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    object Answer(string route, Dictionary<string, string> fields)
    {
        switch (route)
        {
            case "user/updateUserStatus":
                string deviceId = fields.GetValueOrDefault("device_id", string.Empty);
                if (!userIds.ContainsKey(deviceId)) userIds[deviceId] = userIds.Count + 1;
                statuses[deviceId] = fields;
                return new Dictionary<string, object> { ["user_id"] = userIds[deviceId], ["deviceId"] = deviceId, ["status"] = true, ["eof"] = true };
            case "user/loadAdStatus":
                return new Dictionary<string, object> { ["adList"] = adTable };
            case "user/loadIncentiveFlgResource":
                string dispType = fields.GetValueOrDefault("disp_type", string.Empty);
                return new Dictionary<string, object> { ["incentive_list"] = incentiveTable.Where(row => Convert.ToString(row.GetValueOrDefault("dispType")) == dispType).ToList() };
            case "history/insertUserLogin":
            case "history/insertUserAction":
            case "history/insertUserPurchase":
                return new Dictionary<string, object> { ["status"] = true };
        }
        return null;
    }

    public void Dispose()
    {
        listener.Close();
    }
}
