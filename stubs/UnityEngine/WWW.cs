// Stand-in for the game engine's WWW and WWWForm: a real HTTP POST of the form, done at once; only what the game's scripts and the host call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));

        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }

    // Done when made, so a coroutine that yields it goes on at the next frame.
    public class WWW
    {
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(10) };

        // The response body; empty on any failure.
        public string text { get; } = "";

        public WWW(string url, WWWForm form)
        {
            try
            {
                using var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(form.fields) };
                using HttpResponseMessage response = client.Send(request);
                using var reader = new StreamReader(response.Content.ReadAsStream());
                if (response.IsSuccessStatusCode) text = reader.ReadToEnd();
            }
            catch (Exception)
            {
            }
        }
    }
}
