// Stand-in for the game's server: an ASP.NET Core program that computes every answer from what it
// is sent and what it holds (see Game.cs). It holds its state in memory, and with the setting
// --state FILE also keeps it in that file, read when it starts and written after each change.
using System.Text;
using Microsoft.AspNetCore.WebUtilities;

GameServer.Server.Build(args).Run();

namespace GameServer
{
    /// <summary>Builds the web application with every route mapped; tests start it in-process.</summary>
    public static class Server
    {
        /// <summary>A blank (white) 1x1 PNG, the answer for every image path.</summary>
        static readonly byte[] Png = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR42mP4//8/AAX+Av4zEpUUAAAAAElFTkSuQmCC");

        /// <summary>For tests: while set, the server is down for maintenance and every API request answers 503.</summary>
        public static volatile bool Unavailable;

        /// <summary>
        /// Builds the app; without a --urls setting it listens on http://127.0.0.1:5080, and without
        /// --state FILE its state is in memory only. The game's state is the <see cref="Game"/>
        /// singleton in app.Services.
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            if (string.IsNullOrEmpty(builder.Configuration["urls"]))
                builder.WebHost.UseUrls("http://127.0.0.1:5080");
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            builder.Services.AddSingleton(new Game(builder.Configuration["state"]));
            var app = builder.Build();

            app.MapPost("/admin/api/users/{name}.json", async (HttpContext http, string name, Game game) =>
            {
                var request = http.Request;
                if (Unavailable)
                    return Results.StatusCode(StatusCodes.Status503ServiceUnavailable);
                if (!game.Answers(name))
                    return Results.NotFound();

                // The scripts post urlencoded forms, some as raw bytes with no Content-Type, so the
                // body is always parsed here instead of through Request.Form.
                string body = await new StreamReader(request.Body).ReadToEndAsync();
                var fields = new Dictionary<string, string>();
                foreach (var pair in QueryHelpers.ParseQuery(body))
                    fields[pair.Key] = pair.Value.ToString();

                var call = new Call(fields, request.Headers.Authorization.ToString(), $"{request.Scheme}://{request.Host}");
                return Results.Text(game.Answer(name, call), "application/json", Encoding.UTF8);
            });

            app.MapGet("/images/{**path}", () => Results.File(Png, "image/png"));
            return app;
        }
    }
}
