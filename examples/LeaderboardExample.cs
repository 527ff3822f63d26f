/*
 * Runs a fixed series of leaderboard calls and prints each call with its answer. It first checks
 * the default web proxy: if there is none, or it bypasses the leaderboard host, it prints the
 * setup steps and returns without any call. It then creates two users, reads their logins from the
 * JSON answers, sends three scores under one app token, and reads back one user's score, the app
 * ranking, the server date and the ranking of an app id that has no scores.
 */
using System;
using System.Net;
using miviria;
using Newtonsoft.Json;

// MiviriaLib against the stand-in (stubs/Leaderboard), reached through https_proxy.
internal static class LeaderboardExample
{
    internal static void Run()
    {
        IWebProxy proxy = WebRequest.DefaultWebProxy;
        if (proxy == null || proxy.IsBypassed(new Uri("https://www.leaderboard.example/")))
        {
            Console.WriteLine("Start stubs/Leaderboard and set https_proxy=http://127.0.0.1:5080 and SSL_CERT_FILE=/tmp/leaderboard.pem first.");
            return;
        }
        const string token = "example-app";
        string ana = Show("CreateUser ana", MiviriaLib.CreateUser("ana@example.com", "Ana"));
        string bia = Show("CreateUser bia", MiviriaLib.CreateUser("bia@example.com", "Bia"));
        // The login taken from the created user's JSON is what the score calls below identify the
        // player by.
        string loginAna = JsonConvert.DeserializeObject<User>(ana).login;
        string loginBia = JsonConvert.DeserializeObject<User>(bia).login;
        Show("SendScore ana 120", MiviriaLib.SendScore(token, 120, loginAna));
        Show("SendScore bia 300", MiviriaLib.SendScore(token, 300, loginBia));
        Show("SendScore ana 90", MiviriaLib.SendScore(token, 90, loginAna));
        Show("GetUserScore ana", MiviriaLib.GetUserScore(token, loginAna));
        Show("GetAppRanking", MiviriaLib.GetAppRanking(token));
        Show("GetServerDate", MiviriaLib.GetServerDate());
        Show("GetAppRanking of an app with no scores", MiviriaLib.GetAppRanking("empty-app"));
    }

    /// <summary>
    /// Prints "null" for a null answer and returns the answer unchanged, so a call can be shown and
    /// used in one step.
    /// </summary>
    private static string Show(string call, string answer)
    {
        Console.WriteLine(call + " -> " + (answer ?? "null"));
        return answer;
    }
}
