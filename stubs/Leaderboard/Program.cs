// Stand-in for the leaderboard web service MiviriaLib calls (002_miviria/src/MiviriaLib.cs), on loopback.
// Run: dotnet run --project stubs/Leaderboard [-- --urls http://127.0.0.1:5080], then point MiviriaLib at it
// with http_proxy=http://127.0.0.1:5080: requests arrive in absolute form and are routed by their path.
// Users and scores live in memory. A new email gets the login "user<n>" (n counts users from 1).
using System.Text.Json;

Leaderboard.Server.Create(args).Run();

namespace Leaderboard
{
    public record User(string Email, string FirstName, string Login);
    public record Entry(int Score, User User);
    public record Ranked(int Rank, int Score, User User);

    public static class Server
    {
        public static WebApplication Create(params string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            if (string.IsNullOrEmpty(builder.Configuration["urls"]))
            {
                builder.WebHost.UseUrls("http://127.0.0.1:5080");
            }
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
