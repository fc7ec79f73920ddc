using System;
using System.Collections;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Assets.Scripts.Extentions;
using ServerSharedCode.Highscores;
using ServerSharedCode.ProgressSaving;
using UnityEngine;

namespace Assets.Scripts.Services.ServerAPI
{
    /// <summary>
    /// The game server's HTTP API (JSON bodies). Every answer is delivered on the main thread; a
    /// failed request is logged and not answered, so a caller that waits gives up at its own timeout.
    /// </summary>
    public class Client : SingletonResourcesAsset<Client>
    {
        private static readonly HttpClient _httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private static readonly JsonSerializerOptions _jsonOptions = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };

        [SerializeField]
        private string _serverUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:5080";

        public event Action<SetHighscoreResponseModel> ReceivedSetHighscoreResponse;

        public void SetUsername(string userId, string username)
        {
            Send<object>(HttpMethod.Post, "username", new { UserId = userId, Username = username }, null);
        }

        public void SetHighscore(string userId, int value)
        {
            Send<SetHighscoreResponseModel>(HttpMethod.Post, "highscore", new { UserId = userId, Value = value },
                response => ReceivedSetHighscoreResponse.SafeInvoke(response));
        }

        public void SaveGameProgress(string userId, GameProgress gameProgress, Action<SetGameProgressResponseModel> callback)
        {
            Send(HttpMethod.Post, "progress", new { UserId = userId, GameProgress = gameProgress.ToByteArray() }, callback);
        }

        public void LoadGameProgress(string userId, Action<GetGameProgressResponseModel> callback)
        {
            Send(HttpMethod.Get, "progress/" + Uri.EscapeDataString(userId ?? string.Empty), null, callback);
        }

        private void Send<T>(HttpMethod method, string path, object body, Action<T> callback) where T : class
        {
            var request = new HttpRequestMessage(method, _serverUrl.TrimEnd('/') + "/" + path);
            if (body != null)
            {
                request.Content = new StringContent(JsonSerializer.Serialize(body), Encoding.UTF8, "application/json");
            }
            CoroutinesHolder.Instance.StartCoroutine(Deliver(Request<T>(request), method + " " + path, callback));
        }

        /// <summary>
        /// Runs off the main thread: touches no game or engine object.
        /// </summary>
        private static async Task<(T Response, string Error)> Request<T>(HttpRequestMessage request) where T : class
        {
            try
            {
                using (request)
                using (var response = await _httpClient.SendAsync(request).ConfigureAwait(false))
                {
                    var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        return (null, (int)response.StatusCode + " " + json);
                    }
                    return (json.Length == 0 ? null : JsonSerializer.Deserialize<T>(json, _jsonOptions), null);
                }
            }
            catch (Exception exception)
            {
                return (null, exception.Message);
            }
        }

        private static IEnumerator Deliver<T>(Task<(T Response, string Error)> task, string description, Action<T> callback)
        {
            // Frames may run faster than the clock (the host's do): each frame waits at most its own
            // length for the answer, so the callers' timeouts count real seconds.
            while (!task.Wait(TimeSpan.FromSeconds(Time.deltaTime)))
            {
                yield return null;
            }
            if (task.Result.Error != null)
            {
                Debug.LogFormat("Server request {0} failed: {1}", description, task.Result.Error);
                yield break;
            }
            callback.SafeInvoke(task.Result.Response);
        }
    }
}
