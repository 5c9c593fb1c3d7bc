// Stand-in for the game engine's WWW and WWWForm: a real form POST over HttpClient.
// The setting GAME_SERVER_URL (an environment variable such as http://127.0.0.1:5000) replaces the
// scheme, host and port of every address, so that every request goes to the game-server stand-in
// on this machine; the path stays. Also AndroidJavaClass, which calls the device stand-ins in
// stubs/Android by their Java class name.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
        }
    }

    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        volatile bool done;
        readonly int frame = Host.frameCount;

        public WWW(string url, WWWForm form)
        {
            this.url = Redirect(url);
            Task.Run(() => Send(form));
        }

        public string url { get; private set; }
        /// <summary>As in the engine, never in the frame that made the request.</summary>
        public bool isDone { get { return done && Host.frameCount > frame; } }
        public string text { get; private set; }
        public string error { get; private set; }

        static string Redirect(string url)
        {
            string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            return string.IsNullOrEmpty(server) ? url : server.TrimEnd('/') + new Uri(url).PathAndQuery;
        }

        async Task Send(WWWForm form)
        {
            try
            {
                var response = await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            finally
            {
                done = true;
            }
        }
    }

    /// <summary>Calls the static method of that name on the stand-in kept in stubs/ under the Java
    /// class's name; it holds no native reference, so Dispose has nothing to release.</summary>
    public class AndroidJavaClass : IDisposable
    {
        readonly Type type;

        public AndroidJavaClass(string className)
        {
            type = typeof(AndroidJavaClass).Assembly.GetType(className, true);
        }

        public void Dispose() { }

        public void CallStatic(string methodName, params object[] args) { Invoke(methodName, args); }

        public T CallStatic<T>(string methodName, params object[] args) { return (T)Invoke(methodName, args); }

        object Invoke(string methodName, object[] args)
        {
            return type.GetMethod(methodName).Invoke(null, args);
        }
    }
}
