/*
 * Wraps a remote leaderboard HTTP API. Each public method picks an HTTP method, a path, optional
 * headers and an optional body, then passes them to the private Query helper. Query sends the
 * request, writing JSON only for POST. It reads the whole response as a string and returns it, or
 * null when the body is empty or exactly "[]". Callers get raw JSON text rather than parsed
 * objects.
 */
using System;
using System.IO;
using System.Net;
using Newtonsoft.Json;

namespace miviria
{
    public static class MiviriaLib
    {
        /// <summary>
        /// Paths below are appended to this base by plain concatenation, so each must start with a
        /// slash.
        /// </summary>
        private static string MIVIRIA_API       = "https://www.leaderboard.example/core/api";
        private static string CREATE_USER_PATH   = "/public/user/create";
        private static string SEND_SCORE_PATH    = "/public/scores/track";
        private static string GET_USER_SCORE_PATH = "/public/ranking/score";
        private static string GET_APP_RANKING_PATH = "/public/ranking/app/score";
        private static string GET_SERVER_DATE_PATH = "/public/server/date";
        private static string POST_METHOD        = "POST";
        private static string GET_METHOD         = "GET";


        
        public static string CreateUser(string pEmail, string pFirstName)
        {
            // Empty token and login mean no headers are sent; login stays unset, so it serializes
            // as null.
            return Query(POST_METHOD, string.Empty, string.Empty, CREATE_USER_PATH, new User { email=pEmail, firstName=pFirstName });
        }

        public static string SendScore (string xAppToken, int pScore, string pLogin)
        {
            return Query(POST_METHOD, xAppToken, string.Empty, SEND_SCORE_PATH, new Score { score=pScore, user= new User { login=pLogin } });
        }

        public static string GetUserScore (string xAppToken, String xUserLogin)
        {
            // GET sends no body, so the empty-string object argument is never serialized.
            return Query(GET_METHOD, xAppToken, xUserLogin, GET_USER_SCORE_PATH, string.Empty);
        }

        public static string GetAppRanking (string xAppToken)
        {
            return Query(GET_METHOD, xAppToken, string.Empty, GET_APP_RANKING_PATH, string.Empty);
        }

        public static string GetServerDate()
        {
            return Query(GET_METHOD, string.Empty, string.Empty, GET_SERVER_DATE_PATH, string.Empty);
        }



        private static string Query(string method, string xAppToken, string xUserLogin, string uri, object obj){
            HttpWebRequest webRequest = (HttpWebRequest) WebRequest.Create(MIVIRIA_API + uri);

            webRequest.ContentType = "application/json;";
            webRequest.Method = method;
            // Timeout is in milliseconds: 10000 gives ten seconds.
            webRequest.Timeout = 10000;
            webRequest.KeepAlive = false;
            
            if (!string.IsNullOrEmpty(xAppToken)) {
                webRequest.Headers.Add("x-app-token", xAppToken);
            }
            
            if (!string.IsNullOrEmpty(xUserLogin)) {
                webRequest.Headers.Add("x-user-login", xUserLogin);
            }

            // Newtonsoft keeps null fields by default, so a score for login "a" becomes
            // {"score":5,"user":{"email":null,"firstName":null,"login":"a"}}.
            if (method == POST_METHOD) {
                // Disposing the writer closes the request stream, which has to happen before
                // GetResponse is called.
                using (StreamWriter sw = new StreamWriter(webRequest.GetRequestStream())) {
                    string json = JsonConvert.SerializeObject(obj);

                    sw.Write(json);
                    sw.Flush();
                }
            }

            string jsonResponse  = string.Empty;
            // Error status codes and timeouts surface as a thrown WebException, not as a null
            // return.
            WebResponse webResponse = webRequest.GetResponse();

            using (StreamReader sr = new StreamReader(webResponse.GetResponseStream())) {
                jsonResponse  = sr.ReadToEnd();
                sr.Close();
            }

            // Only the exact text "[]" counts as empty, so "[ ]" is still returned.
            if (jsonResponse != "[]" && !string.IsNullOrEmpty(jsonResponse)) {
                return jsonResponse;
            } 
            else {
                return null;
            }
        }
    }
}
