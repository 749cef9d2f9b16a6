// Stand-in for Unity's web requests (WWW, WWWForm, UnityEngine.Networking.UnityWebRequest): real
// HTTP. The setting GAME_SERVER_URL (e.g. http://127.0.0.1:5080) replaces the scheme, host and port
// of every URL; unset, the URL is used as written. A coroutine waiting on a request resumes once
// it is done, so the frame that checks it waits for the answer.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        internal static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        readonly Task<string> request;

        public WWW(string url)
        {
            request = Task.Run(async () =>
            {
                var answer = await client.GetAsync(Redirect(url));
                answer.EnsureSuccessStatusCode();
                return await answer.Content.ReadAsStringAsync();
            });
        }

        internal static string Redirect(string url)
        {
            var server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            if (string.IsNullOrEmpty(server)) return url;
            var uri = new Uri(url);
            return server.TrimEnd('/') + uri.PathAndQuery;
        }

        public bool isDone => request.IsCompleted;
        /// <summary>
        /// Blocks the calling thread for up to 30 seconds and then reports false even if the
        /// request is still running, so the coroutine resumes after one check; Unity's keepWaiting
        /// never blocks.
        /// </summary>
        public override bool keepWaiting => !Finish(request);

        internal static bool Finish(Task task)
        {
            try { task.Wait(TimeSpan.FromSeconds(30)); } catch (AggregateException) { }
            return true;
        }
        public string text => isDone && request.IsCompletedSuccessfully ? request.Result : string.Empty;
        public string error => !isDone ? null : request.IsCompletedSuccessfully ? null : request.Exception?.GetBaseException().Message ?? "failed";

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
    }

    public class WWWForm
    {
        internal readonly List<(string name, string value)> fields = new();
        internal readonly List<(string name, byte[] data, string file, string mime)> files = new();

        public void AddField(string fieldName, string value) => fields.Add((fieldName, value));
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) => files.Add((fieldName, contents, fileName, mimeType));
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        string url;
        WWWForm form;
        Task<HttpResponseMessage> request;

        public bool chunkedTransfer;

        public static UnityWebRequest Post(string uri, WWWForm formData) => new UnityWebRequest { url = uri, form = formData };

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var body = new MultipartFormDataContent();
            foreach (var f in form.fields) body.Add(new StringContent(f.value), f.name);
            foreach (var f in form.files)
            {
                var part = new ByteArrayContent(f.data);
                part.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(f.mime);
                body.Add(part, f.name, f.file);
            }
            request = WWW.client.PostAsync(WWW.Redirect(url), body);
            return new UnityWebRequestAsyncOperation { done = () => WWW.Finish(request) };
        }

        /// <summary>
        /// Does nothing in this stub; Unity's Dispose releases the request's native resources.
        /// </summary>
        public void Dispose() { }
    }
}
