// Stand-in for Unity's WWW: a real HTTP GET through HttpClient. The request is made when the object
// is created, so it is done by the time a coroutine yields it.
using System;
using System.Net.Http;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public WWW(string url)
        {
            try
            {
                using (HttpResponseMessage response = Client.GetAsync(url).GetAwaiter().GetResult())
                {
                    text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    error = response.IsSuccessStatusCode ? null : ((int)response.StatusCode) + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
                text = string.Empty;
            }
            isDone = true;
        }

        public bool isDone { get; private set; }
        public string error { get; private set; }
        public string text { get; private set; }

        public void Dispose()
        {
        }
    }
}
