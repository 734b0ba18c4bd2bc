// Stand-in for the game's HTTP server: state, routing, sessions, static files and avatars on a loopback port.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

public partial class GameServer
{
    // Marks an instance method `JsonObject M(Request r)` as the handler of a path (without leading '/';
    // a trailing '/' does not matter). Session = false lets the path run without a valid token.
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class RouteAttribute : Attribute
    {
        public string Path;
        public bool Session = true;
        public RouteAttribute(string path) { Path = path; }
    }

    public class Request
    {
        public string Path;        // without leading '/' and without query
        public string Method;      // "GET" or "POST"
        public Dictionary<string, string> Form = new Dictionary<string, string>();   // query and urlencoded body
        public string Token;       // the "token" field, or null
        public string Uid;         // the session's player uid, or null
        public JsonObject Player;  // State["players"][Uid], or null

        public string Get(string name, string def = null)
        {
            string v;
            return Form.TryGetValue(name, out v) ? v : def;
        }

        public int GetInt(string name, int def = 0)
        {
            int v;
            return int.TryParse(Get(name), out v) ? v : def;
        }

        public long GetLong(string name, long def = 0)
        {
            long v;
            return long.TryParse(Get(name), out v) ? v : def;
        }
    }

    public JsonObject State;
    public List<string> Log = new List<string>();
    public readonly object Sync = new object();
    public readonly string UserDataKey;
    public string BaseUrl;   // "http://127.0.0.1:PORT/" once started

    // Keys are normalized paths (no leading or trailing '/').
    public Dictionary<string, Func<Request, JsonObject>> Routes = new Dictionary<string, Func<Request, JsonObject>>();
    public HashSet<string> NoSession = new HashSet<string>();
    public Dictionary<string, string> Sessions = new Dictionary<string, string>();   // token -> uid

    HttpListener listener;
    Thread thread;
    static byte[] blankPng;

    // Reads the seed, then deep-merges every "<seed name>.*.json" beside it (e.g. seed.map.json), so each
    // part of the game (map, shop, friends ...) can bring its own seed data in a file of its own.
    // The key that signs the login form is the server's own: the seed's config.userDataKey unless one is given.
    public GameServer(string seedPath, string userDataKey = null)
    {
        State = JsonNode.Parse(File.ReadAllText(seedPath)).AsObject();
        string dir = Path.GetDirectoryName(Path.GetFullPath(seedPath));
        string[] extra = Directory.GetFiles(dir, Path.GetFileNameWithoutExtension(seedPath) + ".*.json");
        Array.Sort(extra, StringComparer.Ordinal);
        foreach (string f in extra)
            Merge(State, JsonNode.Parse(File.ReadAllText(f)).AsObject());
        if (State["players"] == null) State["players"] = new JsonObject();
        if (State["static"] == null) State["static"] = new JsonObject();
        if (State["config"] == null) State["config"] = new JsonObject();
        UserDataKey = userDataKey ?? GetString(State["config"], "userDataKey", "local-user-data-key");

        foreach (MethodInfo m in typeof(GameServer).GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            foreach (RouteAttribute a in m.GetCustomAttributes<RouteAttribute>())
            {
                var h = (Func<Request, JsonObject>)m.CreateDelegate(typeof(Func<Request, JsonObject>), this);
                Add(a.Path, h, a.Session);
            }
        }
    }

    public void Add(string path, Func<Request, JsonObject> handler, bool session = true)
    {
        string key = Norm(path);
        Routes[key] = handler;
        if (session) NoSession.Remove(key); else NoSession.Add(key);
    }

    static string Norm(string path)
    {
        return (path ?? "").Trim('/');
    }

    static void Merge(JsonObject into, JsonObject from)
    {
        foreach (var kv in from)
        {
            if (kv.Value is JsonObject o && into[kv.Key] is JsonObject t)
                Merge(t, o);
            else
                into[kv.Key] = kv.Value?.DeepClone();
        }
    }

    // Binds http://127.0.0.1:PORT/ (0 = a free port) and returns the base URL with a trailing slash.
    public string Start(int port = 0)
    {
        for (int attempt = 0; ; attempt++)
        {
            int p = port;
            if (p == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                p = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            string url = "http://" + IPAddress.Loopback + ":" + p + "/";
            var l = new HttpListener();
            l.Prefixes.Add(url);
            try
            {
                l.Start();
            }
            catch (HttpListenerException)
            {
                l.Close();
                if (port != 0 || attempt >= 10) throw;
                continue;
            }
            listener = l;
            BaseUrl = url;
            break;
        }
        thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
        thread.Start();
        return BaseUrl;
    }

    public void Stop()
    {
        if (listener == null) return;
        try { listener.Stop(); listener.Close(); } catch (Exception) { }
        listener = null;
    }

    void Loop()
    {
        HttpListener l = listener;
        while (l != null && l.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = l.GetContext(); }
            catch (Exception) { break; }
            ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
        }
    }

    void Serve(HttpListenerContext ctx)
    {
        try
        {
            string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath).TrimStart('/');
            byte[] body;
            string type = "application/json";
            if (path.StartsWith("avatar/") || path.StartsWith("qqapp/"))
            {
                lock (Sync) Log.Add(path);
                body = BlankPng();
                type = "image/png";
            }
            else if (path.StartsWith("static/"))
            {
                JsonNode file;
                lock (Sync)
                {
                    Log.Add(path);
                    file = State["static"][path.Substring("static/".Length)]?.DeepClone();
                }
                if (file == null)
                {
                    ctx.Response.StatusCode = 404;
                    body = Encoding.UTF8.GetBytes("{\"ret\":404}");
                }
                else
                {
                    string text = file is JsonValue v && v.TryGetValue<string>(out string s) ? s : file.ToJsonString();
                    body = Encoding.UTF8.GetBytes(text);
                    if (!path.EndsWith(".json")) type = "text/plain";
                }
            }
            else
            {
                var req = new Request { Path = path, Method = ctx.Request.HttpMethod };
                ParseForm(ctx.Request.Url.Query.TrimStart('?'), req.Form);
                if (ctx.Request.HasEntityBody)
                {
                    using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                        ParseForm(r.ReadToEnd(), req.Form);
                }
                body = Encoding.UTF8.GetBytes(Handle(req).ToJsonString());
            }
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.OutputStream.Close();
        }
        catch (Exception e)
        {
            Console.Error.WriteLine("[GameServer] " + e);
            try { ctx.Response.Abort(); } catch (Exception) { }
        }
    }

    // Runs one request through the routing table (also usable directly by tests, without HTTP).
    public JsonObject Handle(Request req)
    {
        lock (Sync)
        {
            req.Path = req.Path ?? "";
            Log.Add(req.Path);
            string key = Norm(req.Path);
            req.Token = req.Get("token");
            if (req.Token != null && Sessions.TryGetValue(req.Token, out string uid))
            {
                req.Uid = uid;
                req.Player = FindPlayer(uid);
            }
            Func<Request, JsonObject> h;
            if (!Routes.TryGetValue(key, out h))
                return new JsonObject { ["ret"] = 404 };
            if (req.Player == null && !NoSession.Contains(key))
                return new JsonObject { ["ret"] = 401 };
            try
            {
                return h(req) ?? Ok();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("[GameServer] " + key + ": " + e);
                return new JsonObject { ["ret"] = 500, ["msg"] = e.Message };
            }
        }
    }

    static void ParseForm(string s, Dictionary<string, string> form)
    {
        if (string.IsNullOrEmpty(s)) return;
        foreach (string pair in s.Split('&'))
        {
            if (pair.Length == 0) continue;
            int eq = pair.IndexOf('=');
            string k = eq < 0 ? pair : pair.Substring(0, eq);
            string v = eq < 0 ? "" : pair.Substring(eq + 1);
            form[WebUtility.UrlDecode(k)] = WebUtility.UrlDecode(v);
        }
    }

    // ---- helpers for the path handlers (GameServer.*.cs) ----

    public static JsonObject Ok() { return new JsonObject { ["ret"] = 0 }; }

    public static JsonObject Fail(int ret, string msg = null)
    {
        var o = new JsonObject { ["ret"] = ret };
        if (msg != null) o["msg"] = msg;
        return o;
    }

    public JsonObject Players { get { return State["players"].AsObject(); } }

    public JsonObject FindPlayer(string uid)
    {
        return uid == null ? null : State["players"][uid] as JsonObject;
    }

    // Makes a new session for the player and returns its token.
    public string NewSession(string uid)
    {
        lock (Sync)
        {
            string token = Guid.NewGuid().ToString("N");
            Sessions[token] = uid;
            return token;
        }
    }

    // An absolute URL for a path relative to the server ("static/x.json" -> "http://127.0.0.1:PORT/static/x.json").
    public string Url(string relative)
    {
        if (string.IsNullOrEmpty(relative) || relative.StartsWith("http://") || relative.StartsWith("https://"))
            return relative;
        return BaseUrl + relative.TrimStart('/');
    }

    public static long GetLong(JsonNode o, string key, long def = 0)
    {
        JsonNode n = o?[key];
        if (n is JsonValue v)
        {
            if (v.TryGetValue<long>(out long l)) return l;
            if (v.TryGetValue<int>(out int i)) return i;
            if (v.TryGetValue<double>(out double d)) return (long)d;
            if (v.TryGetValue<bool>(out bool b)) return b ? 1 : 0;
            if (v.TryGetValue<string>(out string s) && long.TryParse(s, out l)) return l;
        }
        return def;
    }

    public static int GetInt(JsonNode o, string key, int def = 0)
    {
        return (int)GetLong(o, key, def);
    }

    public static string GetString(JsonNode o, string key, string def = null)
    {
        JsonNode n = o?[key];
        if (n == null) return def;
        if (n is JsonValue v && v.TryGetValue<string>(out string s)) return s;
        return n.ToJsonString();
    }

    public static bool GetBool(JsonNode o, string key, bool def = false)
    {
        JsonNode n = o?[key];
        if (n is JsonValue v && v.TryGetValue<bool>(out bool b)) return b;
        return n == null ? def : GetLong(o, key) != 0;
    }

    // A 1x1 transparent RGBA PNG.
    public static byte[] BlankPng()
    {
        if (blankPng != null) return blankPng;
        var png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
        Chunk(png, "IHDR", new byte[] { 0, 0, 0, 1, 0, 0, 0, 1, 8, 6, 0, 0, 0 });
        var raw = new MemoryStream();
        using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            z.Write(new byte[] { 0, 0, 0, 0, 0 }, 0, 5);   // filter byte + one RGBA pixel
        Chunk(png, "IDAT", raw.ToArray());
        Chunk(png, "IEND", new byte[0]);
        blankPng = png.ToArray();
        return blankPng;
    }

    static void Chunk(Stream s, string type, byte[] data)
    {
        byte[] t = Encoding.ASCII.GetBytes(type);
        WriteBE(s, (uint)data.Length);
        s.Write(t, 0, 4);
        s.Write(data, 0, data.Length);
        uint c = 0xFFFFFFFF;
        foreach (byte[] part in new[] { t, data })
            foreach (byte b in part)
            {
                c ^= b;
                for (int k = 0; k < 8; k++)
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            }
        WriteBE(s, ~c);
    }

    static void WriteBE(Stream s, uint v)
    {
        s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v);
    }
}
