// Stand-in for Unity's WWW: a real HTTP GET. The setting WWW_HOST (default http://localhost:8080)
// points every request at an address on this machine, keeping the path; no outside host is reached.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private readonly Task<string> request;

        public WWW(string url)
        {
            Uri host = new Uri(Environment.GetEnvironmentVariable("WWW_HOST") ?? "http://localhost:8080");
            request = Get(new Uri(host, new Uri(url).PathAndQuery));
        }

        private static async Task<string> Get(Uri uri)
        {
            try
            {
                HttpResponseMessage response = await client.GetAsync(uri);
                return response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception exception)
            {
                return exception.Message;
            }
        }

        public bool isDone { get { return request.IsCompleted; } }

        /// <summary>Null on success, else the failure's text.</summary>
        public string error { get { return request.Result; } }
    }
}
