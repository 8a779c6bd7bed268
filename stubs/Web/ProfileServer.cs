// Stand-in for the game's profile server (a game's server, not rebuilt): an HTTP listener on
// 127.0.0.1. GET answers {"version":N,"data":...} with the profile kept for the TEGid cookie (null for
// none); POST (the JSON profile, ?version=N, the cookies in the Cookie header) keeps it per TEGid and
// answers the new version.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

public sealed class ProfileServer : IDisposable
{
    private readonly HttpListener m_listener = new HttpListener();
    private readonly Dictionary<string, string> m_profiles = new Dictionary<string, string>();
    private int m_version;

    public ProfileServer(int port)
    {
        m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        m_listener.Start();
        Task.Run(Serve);
    }

    /// <summary>The profile kept for a player, or null.</summary>
    public string ProfileOf(string tegId) { lock (m_profiles) return m_profiles.TryGetValue(tegId, out string json) ? json : null; }

    public int Version { get { lock (m_profiles) return m_version; } }

    /// <summary>Keeps a profile as a POST would.</summary>
    public int Keep(string tegId, string json)
    {
        lock (m_profiles)
        {
            m_profiles[tegId] = json;
            return ++m_version;
        }
    }

    private async Task Serve()
    {
        while (m_listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await m_listener.GetContextAsync(); }
            catch (Exception) { return; }
            string answer;
            string tegId = context.Request.Cookies["TEGid"]?.Value ?? "";
            if (context.Request.HttpMethod == "POST")
            {
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                answer = "{\"version\":" + Keep(tegId, body) + "}";
            }
            else
            {
                lock (m_profiles) answer = "{\"version\":" + m_version + ",\"data\":" + (ProfileOf(tegId) ?? "null") + "}";
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    public void Dispose() { m_listener.Close(); }
}
