// Stand-in for the leaderboard web service MiviriaLib calls (src/miviria/MiviriaLib.cs), on loopback.
// Run: dotnet run --project stubs/Leaderboard [-- --urls http://127.0.0.1:5080], then point MiviriaLib at it
// with https_proxy=http://127.0.0.1:5080 and trust its certificate with SSL_CERT_FILE=/tmp/leaderboard.pem: each
// connection opens a tunnel with CONNECT, then speaks TLS as the service's host under a self-signed certificate
// made at start (written to leaderboard.pem in the temp folder); requests are routed by their path.
// Users and scores live in memory. A new email gets the login "user<n>" (n counts users from 1).
using System.IO.Pipelines;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;

var leaderboard = Leaderboard.Server.Create(args);
var pem = Path.Combine(Path.GetTempPath(), "leaderboard.pem");
File.WriteAllText(pem, Leaderboard.Server.Certificate.ExportCertificatePem());
Console.WriteLine("certificate: " + pem);
leaderboard.Run();

namespace Leaderboard
{
    public record User(string Email, string FirstName, string Login);
    public record Entry(int Score, User User);
    public record Ranked(int Rank, int Score, User User);

    public static class Server
    {
        public static readonly X509Certificate2 Certificate = SelfSigned("www.leaderboard.example");

        public static WebApplication Create(params string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            if (string.IsNullOrEmpty(builder.Configuration["urls"]))
            {
                builder.WebHost.UseUrls("http://127.0.0.1:5080");
            }
            builder.WebHost.ConfigureKestrel(kestrel => kestrel.ConfigureEndpointDefaults(listen =>
            {
                listen.Use(next => async connection =>
                {
                    if (await Tunnel(connection.Transport)) await next(connection);
                });
                listen.UseHttps(Certificate);
            }));
            var app = builder.Build();
            var users = new Dictionary<string, User>();              // by email
            var best = new Dictionary<(string App, string Login), int>();
            var gate = new object();
            var api = app.MapGroup("/core/api/public");

            api.MapPost("/user/create", async (HttpRequest req) =>
            {
                var body = await Read<User>(req);
                if (string.IsNullOrEmpty(body?.Email)) return Results.BadRequest();
                lock (gate)
                {
                    if (!users.TryGetValue(body.Email, out var user))
                    {
                        user = new User(body.Email, body.FirstName, "user" + (users.Count + 1));
                        users[body.Email] = user;
                    }
                    return Results.Json(user);
                }
            });

            api.MapPost("/scores/track", async (HttpRequest req) =>
            {
                string token = req.Headers["x-app-token"];
                var body = await Read<Entry>(req);
                if (string.IsNullOrEmpty(token) || body?.User == null) return Results.BadRequest();
                lock (gate)
                {
                    var user = users.Values.FirstOrDefault(u => u.Login == body.User.Login);
                    if (user == null) return Results.NotFound();
                    var key = (token, user.Login);
                    best[key] = best.TryGetValue(key, out var old) ? Math.Max(old, body.Score) : body.Score;
                    return Results.Json(new Entry(body.Score, user));
                }
            });

            api.MapGet("/ranking/score", (HttpRequest req) =>
            {
                var login = req.Headers["x-user-login"].ToString();
                var mine = Ranking(req.Headers["x-app-token"]).FirstOrDefault(r => r.User.Login == login);
                return mine == null ? Results.Json(Array.Empty<Ranked>()) : Results.Json(mine);
            });

            api.MapGet("/ranking/app/score", (HttpRequest req) => Results.Json(Ranking(req.Headers["x-app-token"])));

            api.MapGet("/server/date", () => Results.Json(DateTime.UtcNow));

            List<Ranked> Ranking(string token)
            {
                lock (gate)
                {
                    var scores = users.Values.Where(u => best.ContainsKey((token, u.Login)))
                        .Select(u => new Entry(best[(token, u.Login)], u))
                        .OrderByDescending(e => e.Score).ThenBy(e => e.User.Login, StringComparer.Ordinal).ToList();
                    return scores.Select(e => new Ranked(1 + scores.Count(o => o.Score > e.Score), e.Score, e.User)).ToList();
                }
            }

            return app;
        }

        // Takes the proxy request that opens a tunnel ("CONNECT host:443 HTTP/1.1" and its headers) and answers 200;
        // false, closing the connection, for anything else.
        private static async Task<bool> Tunnel(IDuplexPipe transport)
        {
            while (true)
            {
                var read = await transport.Input.ReadAsync();
                var text = Encoding.ASCII.GetString(read.Buffer);
                var end = text.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (end >= 0)
                {
                    transport.Input.AdvanceTo(read.Buffer.GetPosition(end + 4));
                    if (!text.StartsWith("CONNECT ", StringComparison.Ordinal)) return false;
                    await transport.Output.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n"));
                    return true;
                }
                transport.Input.AdvanceTo(read.Buffer.Start, read.Buffer.End);
                if (read.IsCompleted) return false;
            }
        }

        private static X509Certificate2 SelfSigned(string host)
        {
            using var key = RSA.Create(2048);
            var request = new CertificateRequest("CN=" + host, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            var names = new SubjectAlternativeNameBuilder();
            names.AddDnsName(host);
            request.CertificateExtensions.Add(names.Build());
            using var made = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
            return X509CertificateLoader.LoadPkcs12(made.Export(X509ContentType.Pfx), null);
        }

        // Reads the JSON body whatever its content type says ("application/json;" included); null when it isn't JSON.
        private static async Task<T> Read<T>(HttpRequest req) where T : class
        {
            try
            {
                return await JsonSerializer.DeserializeAsync<T>(req.Body, JsonSerializerOptions.Web);
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}
