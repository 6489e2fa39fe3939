// Stand-in for the game's server: an in-memory ASP.NET Core program that computes every answer
// from what it is sent and what it holds (see Game.cs). Nothing is stored on disk.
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

        /// <summary>Endpoints that only read, which also answer GET with query-string fields.</summary>
        static readonly HashSet<string> Reads = new()
        {
            "cmsPages", "getMyTotalCoins", "getTopScorer", "getExistingRooms", "getMyRoom", "getMyChat",
            "getAllPlans", "getAllMyMistryBox", "notifications",
        };

        /// <summary>For tests: while set, the server is down for maintenance and every API request answers 503.</summary>
        public static volatile bool Unavailable;

        /// <summary>
        /// Builds the app; without a --urls setting it listens on http://127.0.0.1:5080. The game's
        /// state is the <see cref="Game"/> singleton in app.Services.
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            if (string.IsNullOrEmpty(builder.Configuration["urls"]))
                builder.WebHost.UseUrls("http://127.0.0.1:5080");
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            builder.Services.AddSingleton<Game>();
            var app = builder.Build();

            app.MapMethods("/admin/api/users/{name}.json", new[] { "GET", "POST" }, async (HttpContext http, string name, Game game) =>
            {
                var request = http.Request;
                if (Unavailable)
                    return Results.StatusCode(StatusCodes.Status503ServiceUnavailable);
                if (!game.Answers(name))
                    return Results.NotFound();
                if (HttpMethods.IsGet(request.Method) && !Reads.Contains(name))
                    return Results.StatusCode(StatusCodes.Status405MethodNotAllowed);

                // The scripts post urlencoded forms, some as raw bytes with no Content-Type, so the
                // body is always parsed here instead of through Request.Form.
                string body = await new StreamReader(request.Body).ReadToEndAsync();
                var fields = new Dictionary<string, string>();
                foreach (var pair in QueryHelpers.ParseQuery(request.QueryString.Value))
                    fields[pair.Key] = pair.Value.ToString();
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
