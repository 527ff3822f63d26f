/*
 * A class fixture starts the leaderboard server once, routes every default WebRequest through it
 * and limits certificate checks to its own certificate; Dispose undoes both before stopping the
 * server. Tests call MiviriaLib's static methods, which answer JSON text or null, and read it with
 * Newtonsoft into User, Score or JObject. Creating users, sending scores and asking for a user's
 * best or an app's ranking then check the answers against the sent data.
 */
using System;
using System.Linq;
using System.Net;
using Microsoft.AspNetCore.Builder;
using miviria;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

// The leaderboard stand-in (stubs/Leaderboard) hosted in this process on a free loopback port, set as the default proxy;
// its certificate, and no other, is trusted.
public sealed class LeaderboardServer : IDisposable
{
    private readonly WebApplication app;
    /// <summary>
    /// The proxy in place before the fixture is kept so Dispose can put it back.
    /// </summary>
    private readonly IWebProxy previous = WebRequest.DefaultWebProxy;

    public LeaderboardServer()
    {
        // Port 0 lets the system pick a free port; app.Urls gives the real address only after
        // StartAsync.
        app = Leaderboard.Server.Create("--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning");
        app.StartAsync().GetAwaiter().GetResult();
        // The first bound address becomes the default proxy, so every WebRequest without its own
        // proxy reaches this server; an https address is rewritten to http.
        WebRequest.DefaultWebProxy = new WebProxy(app.Urls.First().Replace("https:", "http:"));
        // Validation passes only when the certificate's hash string equals this server's
        // thumbprint, so a certificate from any other host fails.
        ServicePointManager.ServerCertificateValidationCallback = (_, certificate, _, _) =>
            certificate.GetCertHashString() == Leaderboard.Server.Certificate.Thumbprint;
    }

    public void Dispose()
    {
        // The process-wide callback and proxy are reset before the server stops, so later requests
        // no longer rely on it.
        ServicePointManager.ServerCertificateValidationCallback = null;
        WebRequest.DefaultWebProxy = previous;
        // Dispose is synchronous, so stopping the server is awaited by blocking.
        app.StopAsync().GetAwaiter().GetResult();
        ((IDisposable)app).Dispose();
    }
}

// Each test uses its own emails and app token: the server is shared by the class.
public class LeaderboardTests : IClassFixture<LeaderboardServer>
{
    /// <summary>
    /// Taking the fixture as a parameter makes xUnit start the server before the first test of the
    /// class; nothing else is needed from it.
    /// </summary>
    public LeaderboardTests(LeaderboardServer server)
    {
    }

    private static User Create(string email, string firstName)
    {
        // CreateUser answers JSON text, read here into a User.
        return JsonConvert.DeserializeObject<User>(MiviriaLib.CreateUser(email, firstName));
    }

    [Fact]
    public void CreateUserGivesALoginAndTheSameEmailGetsTheStoredUser()
    {
        User ana = Create("ana@create.test", "Ana");
        Assert.Equal(("ana@create.test", "Ana"), (ana.email, ana.firstName));
        Assert.False(string.IsNullOrEmpty(ana.login));
        // The second call with the same email returns the stored user, so the login and the first
        // name "Ana" come back, not "Other".
        User again = Create("ana@create.test", "Other");
        Assert.Equal((ana.login, "Ana"), (again.login, again.firstName));
        Assert.NotEqual(ana.login, Create("bia@create.test", "Bia").login);
    }

    [Fact]
    public void SendScoreAnswersTheScoreWithItsUser()
    {
        User ana = Create("ana@track.test", "Ana");
        Score sent = JsonConvert.DeserializeObject<Score>(MiviriaLib.SendScore("track", 120, ana.login));
        Assert.Equal(120, sent.score);
        Assert.Equal((ana.login, "ana@track.test"), (sent.user.login, sent.user.email));
    }

    [Fact]
    public void SendScoreOfAnUnknownLoginOrWithoutTokenIsRefused()
    {
        User ana = Create("ana@refused.test", "Ana");
        // An unknown login and an empty app token both fail with a WebException.
        Assert.Throws<WebException>(() => MiviriaLib.SendScore("refused", 10, "nobody"));
        Assert.Throws<WebException>(() => MiviriaLib.SendScore("", 10, ana.login));
        // Neither refused send was stored, so the ranking for "refused" is null.
        Assert.Null(MiviriaLib.GetAppRanking("refused"));
    }

    [Fact]
    public void UserScoreIsTheBestOneWithItsRank()
    {
        User ana = Create("ana@user.test", "Ana");
        User bia = Create("bia@user.test", "Bia");
        MiviriaLib.SendScore("user", 120, ana.login);
        MiviriaLib.SendScore("user", 90, ana.login);
        MiviriaLib.SendScore("user", 300, bia.login);
        JObject mine = JObject.Parse(MiviriaLib.GetUserScore("user", ana.login));
        // Ana's best is 120 of her 120 and 90; Bia's 300 is higher, so Ana's rank is 2.
        Assert.Equal((120, 2), ((int)mine["score"], (int)mine["rank"]));
        Assert.Equal(ana.login, mine.ToObject<Score>().user.login);
    }

    [Fact]
    public void AppRankingListsEachUsersBestScoreBestFirst()
    {
        User ana = Create("ana@app.test", "Ana");
        User bia = Create("bia@app.test", "Bia");
        MiviriaLib.SendScore("app", 120, ana.login);
        MiviriaLib.SendScore("app", 300, bia.login);
        // The later 150 replaces 120 as Ana's best, and the 999 sent under "other-app" stays out
        // of this ranking.
        MiviriaLib.SendScore("app", 150, ana.login);
        MiviriaLib.SendScore("other-app", 999, ana.login);
        Score[] ranking = JsonConvert.DeserializeObject<Score[]>(MiviriaLib.GetAppRanking("app"));
        // One entry per user, highest first: Bia with 300, then Ana with 150.
        Assert.Equal(new[] { (bia.login, 300), (ana.login, 150) }, ranking.Select(s => (s.user.login, s.score)));
    }

    [Fact]
    public void EmptyAnswersBecomeNull()
    {
        User ana = Create("ana@empty.test", "Ana");
        // Ana has a score only under "other-app", so both queries for "empty" answer nothing,
        // which becomes null.
        MiviriaLib.SendScore("other-app", 10, ana.login);
        Assert.Null(MiviriaLib.GetUserScore("empty", ana.login));
        Assert.Null(MiviriaLib.GetAppRanking("empty"));
    }

    [Fact]
    public void ServerDateIsTheCurrentTime()
    {
        // Converted to UTC before comparing; a one-minute margin on each side allows for clock and
        // request delay.
        DateTime date = JsonConvert.DeserializeObject<DateTime>(MiviriaLib.GetServerDate()).ToUniversalTime();
        Assert.InRange(date, DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow.AddMinutes(1));
    }
}
