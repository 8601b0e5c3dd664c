// Stand-in for the game's web servers (www.game-api.example: accounts, scores, leaderboards and
// cloud save; leaderboard.example; updates.example: version check). Everything is kept in memory.
// Requests may come in origin form or proxy-style absolute form; only the path and query count.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;

namespace GameServer
{
    /// <summary>
    /// Answers the game's HTTP calls from memory. HandleAsync hands the path and raw query to
    /// Answer, which matches the path case-insensitively without trailing slashes, decodes the
    /// Base64 JSON "Value" parameter into a request object, runs the matching handler and
    /// serializes its reply. For an unknown path it returns null, which becomes a 404. Passwords,
    /// details and scores live in three dictionaries keyed by table name plus user or column, read
    /// and written under the gate lock because Kestrel may serve requests concurrently. Each
    /// reply's CallBack Status indexes messages: 0 success, 1 duplicate, 2 missing or bad input, 4
    /// wrong password. A missing or unreadable Value reaches the user handlers as null and gets
    /// status 2.
    /// </summary>
    public class Server
    {
        static readonly JsonSerializerOptions json = new JsonSerializerOptions
        {
            IncludeFields = true,
            PropertyNameCaseInsensitive = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };

        // Status messages as the game's own CallBack.StatusFunc names them.
        static readonly string[] messages =
        {
            "عملیات با موفقیعت انجام شد",
            " ورودی تکراری است ",
            "سرور دچار مشکل شده است یا ورودی مشکل دارد ",
            "کاربر گرامی شما بن شده اید به دلیل تخلف",
            "رمز ورودی اشتباه می باشد",
        };

        readonly object gate = new object();
        readonly Dictionary<(string table, string user), string> passwords = new Dictionary<(string, string), string>();
        readonly Dictionary<(string table, string user), string> details = new Dictionary<(string, string), string>();
        readonly Dictionary<(string table, string column), Dictionary<string, int>> scores = new Dictionary<(string, string), Dictionary<string, int>>();

        WebApplication app;

        // The port listened on (the one chosen by the system when Start was given 0).
        public int Port { get; private set; }

        // When set, one line per request is written here.
        public TextWriter Log { get; set; }

        public void Start(int port)
        {
            var builder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions());
            builder.WebHost.UseKestrelCore().ConfigureKestrel(o =>
            {
                o.Listen(IPAddress.Loopback, port);
                // The cloud save travels Base64 in the query: allow request lines longer than the 8 KB default.
                o.Limits.MaxRequestLineSize = o.Limits.MaxRequestHeadersTotalSize = 1 << 20;
            });
            app = builder.Build();
            app.Run(HandleAsync);
            app.StartAsync().GetAwaiter().GetResult();
            var address = app.Services.GetService(typeof(Microsoft.AspNetCore.Hosting.Server.IServer)) is Microsoft.AspNetCore.Hosting.Server.IServer server
                ? server.Features.Get<IServerAddressesFeature>()?.Addresses.FirstOrDefault() : null;
            Port = address != null ? new Uri(address).Port : port;
        }

        public void Stop()
        {
            if (app == null)
                return;
            app.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)app).Dispose();
            app = null;
        }

        async Task HandleAsync(HttpContext context)
        {
            string path = context.Request.Path.Value ?? "/";
            string answer = Answer(path, context.Request.QueryString.Value ?? "");
            Log?.WriteLine($"{context.Request.Method} {path} -> {answer ?? "404"}");
            if (answer == null)
            {
                context.Response.StatusCode = 404;
                return;
            }
            context.Response.ContentType = "application/json; charset=utf-8";
            await context.Response.WriteAsync(answer, Encoding.UTF8);
        }

        // The answer to a request for this path and raw query ("?Value=..."), as the HTTP server sends it;
        // null for an unknown path (404).
        public string Answer(string path, string query)
        {
            switch (path.TrimEnd('/').ToLowerInvariant())
            {
                case "/api/register": return Json(Register(Value<UserIn>(query)));
                case "/api/login": return Json(LogIn(Value<UserIn>(query)));
                case "/api/setscore": return Json(SetScore(Value<UserIn>(query)));
                case "/api/getscore": return Json(GetScore(Value<UserIn>(query)));
                case "/api/setdetail": return Json(SetDetail(Value<UserIn>(query)));
                case "/api/getdetail": return Json(GetDetail(Value<UserIn>(query)));
                case "/api/leaderbordlimit": return Json(LeaderBord(Value<UserInLB>(query)));
                case "/api/chekversion": return Json(ChekVersion());
                default: return null;
            }
        }

        CallBack Register(UserIn u)
        {
            if (u == null || string.IsNullOrEmpty(u.UserName) || string.IsNullOrEmpty(u.Password))
                return Status(2);
            lock (gate)
            {
                if (passwords.ContainsKey((u.TableName, u.UserName)))
                    return Status(1);
                passwords[(u.TableName, u.UserName)] = u.Password;
                return Status(0);
            }
        }

        UserOut LogIn(UserIn u)
        {
            if (u == null || string.IsNullOrEmpty(u.UserName))
                return new UserOut { CallBack = Status(2) };
            lock (gate)
            {
                if (!passwords.TryGetValue((u.TableName, u.UserName), out var password))
                    return new UserOut { CallBack = Status(2) };
                if (password != u.Password)
                    return new UserOut { CallBack = Status(4) };
                details.TryGetValue((u.TableName, u.UserName), out var detail);
                return new UserOut { Detail = detail, CallBack = Status(0) };
            }
        }

        CallBack SetScore(UserIn u)
        {
            if (u == null || string.IsNullOrEmpty(u.NameColumn))
                return Status(2);
            lock (gate)
            {
                if (u.UserName == null || !passwords.ContainsKey((u.TableName, u.UserName)))
                    return Status(2);
                if (!scores.TryGetValue((u.TableName, u.NameColumn), out var column))
                    scores[(u.TableName, u.NameColumn)] = column = new Dictionary<string, int>();
                column[u.UserName] = u.Score;
                return Status(0);
            }
        }

        UserOut GetScore(UserIn u)
        {
            if (u == null || string.IsNullOrEmpty(u.NameColumn))
                return new UserOut { CallBack = Status(2) };
            lock (gate)
            {
                if (u.UserName == null || !passwords.ContainsKey((u.TableName, u.UserName)))
                    return new UserOut { CallBack = Status(2) };
                int score = 0;
                if (scores.TryGetValue((u.TableName, u.NameColumn), out var column))
                    column.TryGetValue(u.UserName, out score);
                return new UserOut { Score = score, CallBack = Status(0) };
            }
        }

        CallBack SetDetail(UserIn u)
        {
            if (u == null || string.IsNullOrEmpty(u.UserName) || u.Detail == null)
                return Status(2);
            lock (gate)
                details[(u.TableName, u.UserName)] = u.Detail;
            return Status(0);
        }

        UserOut GetDetail(UserIn u)
        {
            if (u == null || string.IsNullOrEmpty(u.UserName))
                return new UserOut { CallBack = Status(2) };
            lock (gate)
            {
                if (!details.TryGetValue((u.TableName, u.UserName), out var detail))
                    return new UserOut { CallBack = Status(2) };
                return new UserOut { Detail = detail, CallBack = Status(0) };
            }
        }

        // Players of the table's column whose score is in [MinScore, MaxScore),
        // ranked by score, highest first. TopPalyer: ranks StartTop..EndTop. Player: the asking user.
        // DownPlayer: up to LimitPlayer players ranked just before the user, UpPlayer: just after,
        // each in rank order, so DownPlayer, Player, UpPlayer read as one stretch of the board.
        LeaderboardOut LeaderBord(UserInLB q)
        {
            var empty = new UserOutLB[0];
            if (q == null || string.IsNullOrEmpty(q.NameColumn))
                return new LeaderboardOut { TopPalyer = empty, UpPlayer = empty, DownPlayer = empty, CallBack = Status(2) };
            List<UserOutLB> board;
            lock (gate)
            {
                scores.TryGetValue((q.TableName, q.NameColumn), out var column);
                board = (column ?? new Dictionary<string, int>())
                    .Where(p => p.Value >= q.MinScore && p.Value < q.MaxScore)
                    .OrderByDescending(p => p.Value).ThenBy(p => p.Key, StringComparer.Ordinal)
                    .Select((p, i) => new UserOutLB { UserName = p.Key, Score = p.Value, Rank = i + 1 })
                    .ToList();
            }
            var result = new LeaderboardOut
            {
                TopPalyer = board.Where(p => p.Rank >= q.StartTop && p.Rank <= q.EndTop).ToArray(),
                Player = board.FirstOrDefault(p => p.UserName == q.UserName),
                UpPlayer = empty,
                DownPlayer = empty,
                CallBack = Status(0),
            };
            if (result.Player != null)
            {
                // With five players ranked 1 to 5, the user at rank 4 and LimitPlayer 2, i is 3
                // and before is min(2, 3) = 2. DownPlayer then takes ranks 2 and 3, and UpPlayer
                // takes only rank 5 because no more remain. A negative LimitPlayer counts as 0,
                // and equal scores rank by user name in ordinal order.
                int i = result.Player.Rank - 1;
                int before = Math.Min(Math.Max(q.LimitPlayer, 0), i);
                result.DownPlayer = board.GetRange(i - before, before).ToArray();
                result.UpPlayer = board.Skip(i + 1).Take(Math.Max(q.LimitPlayer, 0)).ToArray();
            }
            return result;
        }

        static VersionDetail ChekVersion()
        {
            return new VersionDetail
            {
                version = Environment.GetEnvironmentVariable("GAME_SERVER_VERSION") is string v && v != "" ? v : "1.0",
                forceUpdate = Environment.GetEnvironmentVariable("GAME_SERVER_FORCE") == "1",
            };
        }

        // The "Value" query parameter: Base64 of UTF-8 JSON. Null when missing or unreadable.
        static T Value<T>(string query) where T : class
        {
            foreach (var pair in query.TrimStart('?').Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq < 0 || !pair.Substring(0, eq).Equals("Value", StringComparison.OrdinalIgnoreCase))
                    continue;
                try
                {
                    string base64 = Uri.UnescapeDataString(pair.Substring(eq + 1)).Replace(' ', '+');
                    return JsonSerializer.Deserialize<T>(Encoding.UTF8.GetString(Convert.FromBase64String(base64)), json);
                }
                catch (Exception e) when (e is FormatException || e is JsonException)
                {
                    return null;
                }
            }
            return null;
        }

        static CallBack Status(int status) => new CallBack { Status = status, Message = messages[status] };

        static string Json(object value) => JsonSerializer.Serialize(value, value.GetType(), json);

        class UserIn
        {
            public string UserName;
            public string Password;
            public string TableName;
            public string NameColumn;
            public string Detail;
            public int Score;
        }

        class UserInLB
        {
            public string UserName;
            public string TableName;
            public string NameColumn;
            public int StartTop;
            public int EndTop;
            public int LimitPlayer;
            public int MinScore;
            public int MaxScore;
        }

        class CallBack
        {
            public int Status;
            public string Message;
        }

        class UserOut
        {
            public string Detail;
            public int Score;
            public CallBack CallBack;
        }

        class UserOutLB
        {
            public string UserName;
            public int Score;
            public int Rank;
            public string Detail;
        }

        class LeaderboardOut
        {
            public UserOutLB Player;
            public UserOutLB[] TopPalyer;
            public UserOutLB[] UpPlayer;
            public UserOutLB[] DownPlayer;
            public CallBack CallBack;
        }

        class VersionDetail
        {
            public string version;
            public bool forceUpdate;
        }
    }
}
