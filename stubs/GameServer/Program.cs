// Stand-in for the game's server: an ASP.NET Core program that computes every answer from what it
// is sent and what it holds (see Game.cs). It holds its state in memory, and with the setting
// --state FILE also keeps it in that file, read when it starts and written after each change.
// The game reaches https://game-server.example through it as through a proxy (the https_proxy
// setting names its http endpoint), trusting the certificate that --cert FILE writes out.
using System.Buffers;
using System.IO.Pipelines;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Microsoft.AspNetCore.Connections;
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
        /// Builds the app; without a --urls setting it listens on http://127.0.0.1:5080 and on an
        /// https endpoint of a free port, and without --state FILE its state is in memory only. The
        /// game's state is the <see cref="Game"/> singleton in app.Services.
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            if (string.IsNullOrEmpty(builder.Configuration["urls"]))
                builder.WebHost.UseUrls("http://127.0.0.1:5080;https://127.0.0.1:0");
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            builder.Services.AddSingleton(new Game(builder.Configuration["state"]));
            var certificate = Certificate(builder.Configuration["cert"]);
            WebApplication app = null;
            builder.WebHost.ConfigureKestrel(kestrel =>
            {
                kestrel.ConfigureHttpsDefaults(https => https.ServerCertificate = certificate);
                kestrel.ConfigureEndpointDefaults(endpoint => endpoint.Use(next => connection => Tunnel(connection, next, app)));
            });
            app = builder.Build();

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

        /// <summary>
        /// The certificate of game-server.example, made at each start; with --cert FILE it is also
        /// written there (PEM), for the game to trust through the SSL_CERT_FILE setting.
        /// </summary>
        static X509Certificate2 Certificate(string file)
        {
            var request = new CertificateRequest("CN=game-server.example", ECDsa.Create(ECCurve.NamedCurves.nistP256), HashAlgorithmName.SHA256);
            var names = new SubjectAlternativeNameBuilder();
            names.AddDnsName("game-server.example");
            request.CertificateExtensions.Add(names.Build());
            var certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
            if (file != null)
                File.WriteAllText(file, certificate.ExportCertificatePem());
            return certificate;
        }

        /// <summary>
        /// The proxy's part: a CONNECT, which the game sends for https://game-server.example, is
        /// answered and its connection joined to this server's https endpoint; any other connection
        /// is served as it is.
        /// </summary>
        static async Task Tunnel(ConnectionContext connection, ConnectionDelegate next, WebApplication app)
        {
            var input = connection.Transport.Input;
            ReadResult read;
            string head;
            // Reads on to the end of a CONNECT's head; any other first read is enough.
            while (true)
            {
                read = await input.ReadAsync();
                head = Encoding.ASCII.GetString(read.Buffer.ToArray());
                if (!head.StartsWith("CONNECT ") || head.Contains("\r\n\r\n") || read.IsCompleted)
                    break;
                input.AdvanceTo(read.Buffer.Start, read.Buffer.End);
            }
            if (!head.StartsWith("CONNECT ") || read.IsCompleted)
            {
                input.AdvanceTo(read.Buffer.Start);
                await next(connection);
                return;
            }
            input.AdvanceTo(read.Buffer.GetPosition(head.IndexOf("\r\n\r\n") + 4));
            await connection.Transport.Output.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n"));
            using var https = new TcpClient();
            await https.ConnectAsync(IPAddress.Loopback, new Uri(app.Urls.First(u => u.StartsWith("https:"))).Port);
            var stream = https.GetStream();
            await Task.WhenAny(input.CopyToAsync(stream), stream.CopyToAsync(connection.Transport.Output));
        }
    }
}
