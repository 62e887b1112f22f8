// Stand-in for UnityEngine.WWW: a form POST over HTTP on a background task; a coroutine waits on it until the answer comes.
// HttpClient honours HTTP_PROXY / http_proxy, which is how a run points the stats URL at the local stand-in server.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        /// <summary>
        /// A request gives up after 15 s with error "Request timeout"; Unity's WWW sets no such
        /// limit of its own.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        private volatile bool done;
        private string answer = string.Empty;
        private string failure;

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            var content = new FormUrlEncodedContent(form.fields);
            Task.Run(() => Post(url, content));
        }

        public string url { get; }

        public bool isDone => done;

        public string text => done ? answer : string.Empty;

        public string error => done ? failure : null;

        public override bool keepWaiting => !done;

        private async Task Post(string url, HttpContent content)
        {
            try
            {
                using (HttpResponseMessage response = await client.PostAsync(url, content))
                {
                    answer = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (HttpRequestException e)
            {
                failure = e.HttpRequestError switch
                {
                    HttpRequestError.NameResolutionError => "Cannot resolve destination host",
                    HttpRequestError.ConnectionError => "Cannot connect to destination host",
                    _ => e.Message,
                };
            }
            catch (TaskCanceledException)
            {
                failure = "Request timeout";
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
            finally
            {
                content.Dispose();
                done = true;
            }
        }
    }
}
