// Stand-in for the game's server, the HTTP API that the game's Client calls: it keeps usernames,
// highscores and saved progress in memory, and listens at GAME_SERVER_URL (http://127.0.0.1:5080).
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace GameServer
{
    /// <summary>
    /// Each POST route reads a JSON body into the one Request shape and stores its field under
    /// UserId in one of three maps. GET /progress/{userId} returns what /progress stored, or a null
    /// GameProgress when that user has nothing saved.
    /// </summary>
    public static class Program
    {
        private static readonly ConcurrentDictionary<string, string> _usernames = new ConcurrentDictionary<string, string>();
        private static readonly ConcurrentDictionary<string, int> _highscores = new ConcurrentDictionary<string, int>();
        private static readonly ConcurrentDictionary<string, byte[]> _progress = new ConcurrentDictionary<string, byte[]>();

        public static void Main(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.WebHost.UseUrls(Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:5080");
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            var app = builder.Build();
            app.MapPost("/username", async context =>
            {
                var request = await context.Request.ReadFromJsonAsync<Request>();
                _usernames[request.UserId] = request.Username;
                Console.WriteLine("username {0}: {1}", request.UserId, request.Username);
            });
            // The server keeps the best highscore it was sent and answers with it.
            app.MapPost("/highscore", async context =>
            {
                var request = await context.Request.ReadFromJsonAsync<Request>();
                var kept = _highscores.AddOrUpdate(request.UserId, request.Value, (id, value) => Math.Max(value, request.Value));
                Console.WriteLine("highscore {0}: {1}, kept {2}", request.UserId, request.Value, kept);
                await context.Response.WriteAsJsonAsync(new { SetValue = kept });
            });
            app.MapPost("/progress", async context =>
            {
                var request = await context.Request.ReadFromJsonAsync<Request>();
                _progress[request.UserId] = request.GameProgress;
                Console.WriteLine("progress {0}: saved {1} bytes", request.UserId, request.GameProgress.Length);
                await context.Response.WriteAsJsonAsync(new { IsSucceeded = true });
            });
            app.MapGet("/progress/{userId}", context =>
            {
                _progress.TryGetValue((string)context.Request.RouteValues["userId"], out var progress);
                return context.Response.WriteAsJsonAsync(new { GameProgress = progress });
            });
            app.Run();
        }

        private class Request
        {
            public string UserId { get; set; }
            public string Username { get; set; }
            public int Value { get; set; }
            public byte[] GameProgress { get; set; }
        }
    }
}
