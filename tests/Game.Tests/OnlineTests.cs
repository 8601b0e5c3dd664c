/*
 * Covers sign-in, leaderboards, cloud save, the version check and the request library over HTTP.
 * Each test instance starts a GameServer.Server on a free port and routes the game's requests to
 * it through UNITY_HTTP_PROXY, then drives the main menu through GameRun. Player and SignedIn put
 * accounts and the saved player in place before the scene loads, and Rows turns the visible
 * leaderboard rows into short strings for comparison. Dispose clears the environment variables the
 * tests set and stops the server.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;
using ZalsaZa.DataManager;

/// <summary>Jobs 22-26: sign in, leaderboard, cloud save, version check and the request library,
/// against an in-process game server stand-in reached through UNITY_HTTP_PROXY.</summary>
public class OnlineTests : IDisposable
{
    const string Main = Helper.Data.mainMenuNameScene, Table = "ObnezoDig", Board = "Canvas/LeaderBoard/";
    readonly GameServer.Server server = new GameServer.Server();

    public OnlineTests()
    {
        // Port 0 lets the system pick a free port, which server.Port then reports for the proxy
        // address.
        server.Start(0);
        Environment.SetEnvironmentVariable("UNITY_HTTP_PROXY", "http://127.0.0.1:" + server.Port);
        // The version check runs once per process unless reset.
        typeof(ChekVersion).GetField("ChekConnection", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
    }

    public void Dispose()
    {
        // Cleared so a later test does not route requests to a stopped server or read this test's
        // version settings.
        foreach (string v in new[] { "UNITY_HTTP_PROXY", "GAME_SERVER_VERSION", "GAME_SERVER_FORCE" })
            Environment.SetEnvironmentVariable(v, null);
        server.Stop();
    }

    // A player another device registered (password "pw") with a score in the game's table.
    void Player(string name, int score)
    {
        // The payload is the UserIn JSON, base64-encoded with the game's own GameCenter.Base64Code
        // and sent as a Value query. Answering Register and then SetScore with it registers the
        // account and records its score.
        string value = "?Value=" + GameCenter.Base64Code(JsonConvert.SerializeObject(new GameCenter.UserIn
            { UserName = name, Password = "pw", TableName = Table, NameColumn = "Score", Score = score }));
        server.Answer("/api/Register", value);
        server.Answer("/api/SetScore", value);
    }

    // The main menu with "ali" signed in earlier (saved user name) and that many coins earned.
    GameRun SignedIn(string coins)
    {
        // ali exists on the server, and the saved UserName lets the menu skip sign-in.
        // NumberSumCoin, saved as a string, is the score sent when the board opens, for example
        // 1500, shown as 1.5 K.
        Player("ali", 0);
        var g = new GameRun();
        DataManager.SetString("UserName", "ali");
        DataManager.SetString("NumberSumCoin", coins);
        g.Load(Main);
        return g;
    }

    /// <summary>
    /// A path that finds nothing throws here instead of reading as off.
    /// </summary>
    static bool Active(string path) => EngineLoop.Find(path).activeInHierarchy;

    static string Text(GameRun g, string path) => g.Get<UnityEngine.UI.Text>(path).text;

    // The leaderboard's shown rows: "rank name", "*" when highlighted as the player's own.
    static string[] Rows(GameRun g) => g.Get<GameCenter>("Managers/GameCenter").lbUsers.Where(r => r.gameObject.activeSelf)
        .Select(r => r.rankTxt.text + " " + r.userNameTxt.text + (r.backImg.color == r.selectedColor ? "*" : "")).ToArray();

    [Fact]
    public void SignIn_RegisterThroughThePanels_ThenTheSavedNameSkipsThem()
    {
        using var g = new GameRun(Main);
        // With no saved name, the leaderboard button leads to the sign-in choice. Registering
        // ali/123 saves UserName and shows a board of one, with ali first and highlighted.
        g.Run("press Canvas/Menu/LeaderBoard", "press Canvas/Auth/Select/Register",
            "type Canvas/Auth/Register/User ali", "type Canvas/Auth/Register/Pass 123");
        Assert.Contains("Message: با موفقیت ثبت شد", g.Run("press Canvas/Auth/Register/Ok", "wait 2"));
        Assert.Equal("ali", DataManager.GetString("UserName"));
        Assert.False(Active("Canvas/Auth/Register"));
        Assert.Equal(new[] { "1 ali*" }, Rows(g));

        // After closing, reopening skips the auth panels because UserName is now saved.
        g.Run("press Canvas/LeaderBoard/Close", "press Canvas/Menu/LeaderBoard", "wait 2");
        Assert.False(Active("Canvas/Auth/Select"));
        Assert.True(Active("Canvas/LeaderBoard"));
    }

    [Fact]
    public void SignIn_DuplicateUserAndWrongPassword_KeepThePanelOpen()
    {
        // ali is already registered with password pw, so registering the name again gets the
        // duplicate-entry message and the panel stays open.
        Player("ali", 0);
        using var g = new GameRun(Main);
        g.Run("press Canvas/Menu/LeaderBoard", "press Canvas/Auth/Select/Register",
            "type Canvas/Auth/Register/User ali", "type Canvas/Auth/Register/Pass 123");
        Assert.Contains("Message: ورودی تکراری هست", g.Run("press Canvas/Auth/Register/Ok", "wait 1"));
        Assert.True(Active("Canvas/Auth/Register"));

        // Logging in with 123 gets the wrong-password message, saves no name and keeps the board
        // shut. Retyping pw, the password Player registered, then signs in.
        g.Run("press Canvas/Auth/Register/Close", "press Canvas/Menu/LeaderBoard", "press Canvas/Auth/Select/LogIn",
            "type Canvas/Auth/LogIn/User ali", "type Canvas/Auth/LogIn/Pass 123");
        Assert.Contains("Message: رمز اشتباه", g.Run("press Canvas/Auth/LogIn/Ok", "wait 1"));
        Assert.Equal("", DataManager.GetString("UserName"));
        Assert.False(Active("Canvas/LeaderBoard"));

        g.Run("type Canvas/Auth/LogIn/Pass pw");
        Assert.Contains("Message: با موفقیت ثبت شد", g.Run("press Canvas/Auth/LogIn/Ok", "wait 2"));
        Assert.Equal("ali", DataManager.GetString("UserName"));
        Assert.True(Active("Canvas/LeaderBoard"));
    }

    [Fact]
    public void Leaderboard_ShowSendsTheScoreAndShowsTheCategoryBoard()
    {
        // The seeded scores are 5000, 2000 and 500, plus ali's 1500. The first board lists bob,
        // cat and ali as ranks 1 to 3. dan shows only on Category0, where ali has no place, so the
        // own rank reads as dashes.
        Player("bob", 5000);
        Player("cat", 2000);
        Player("dan", 500);
        using var g = SignedIn("1500");
        g.Run("press Canvas/Menu/LeaderBoard", "wait 2");
        Assert.Equal(new[] { "1 bob", "2 cat", "3 ali*" }, Rows(g));
        Assert.Equal("3", Text(g, Board + "Me/Rank"));
        Assert.Equal("1.5 K", Text(g, Board + "Me/Score"));

        Assert.Contains("Message: شما در این جام نیستید", g.Run("press Canvas/LeaderBoard/Category0", "wait 2"));
        Assert.Equal(new[] { "1 dan" }, Rows(g));
        Assert.Equal("-----", Text(g, Board + "Me/Rank"));

        // GetScore reads back 1500 from the server, the score sent when the board opened.
        Assert.StartsWith("1500" + Environment.NewLine, g.Run("call Managers/GameCenter GameCenter.GetScore ali Score"));
    }

    [Fact]
    public void Leaderboard_NoServerSaysSoAndClosesTheLoadingPanel()
    {
        using var g = SignedIn("1500");
        // With the server stopped, opening the board prints the internet-down message exactly
        // twice, counted by splitting the log on it. It still closes the loading panel and shows
        // the page.
        server.Stop();
        string log = g.Run("press Canvas/Menu/LeaderBoard", "wait 2");
        Assert.Equal(2, log.Split("Message: اینترنت قطع است").Length - 1);
        Assert.False(Active("Canvas/Loading"));
        Assert.True(g.Get<GameCenter>("Managers/GameCenter").changePageAnimator.GetBool("Show"));
    }

    [Fact]
    public void Leaderboard_MyRankShowsThePlayersAroundTheOwnRow()
    {
        // a1..a6 score 9000 down to 4000 and b1..b6 score 3300 down to 2300, so ali's 3500 ranks
        // 7th. The first board shows ten rows; MyRank shows the five players above the own row and
        // the five below it.
        for (int i = 1; i <= 6; i++)
        {
            Player("a" + i, 10000 - 1000 * i);
            Player("b" + i, 3500 - 200 * i);
        }
        using var g = SignedIn("3500");
        g.Run("press Canvas/Menu/LeaderBoard", "wait 2");
        Assert.Equal(10, Rows(g).Length);
        g.Run("press Canvas/LeaderBoard/MyRank");
        Assert.Equal(new[] { "2 a2", "3 a3", "4 a4", "5 a5", "6 a6", "7 ali*", "8 b1", "9 b2", "10 b3", "11 b4", "12 b5" }, Rows(g));

        // The player now leads (a score sent from another device): nothing before the own row.
        server.Answer("/api/SetScore", "?Value=" + GameCenter.Base64Code("{\"UserName\":\"ali\",\"TableName\":\"ObnezoDig\",\"NameColumn\":\"Score\",\"Score\":9500}"));
        // The 9500 score, sent with no password, puts ali above a1's 9000. Switching to Category1
        // fetches the board again, and MyRank then starts at the own row followed by the five
        // below it.
        g.Run("press Canvas/LeaderBoard/Category1", "wait 2", "press Canvas/LeaderBoard/MyRank");
        Assert.Equal(new[] { "1 ali*", "2 a1", "3 a2", "4 a3", "5 a4", "6 a5" }, Rows(g));
    }

    [Fact]
    public void Leaderboard_BoardControllerFetchesItsBoard_AndTheTabsSlide()
    {
        // LeaderBordController is initialised and shown by direct calls. It fills ten distinct row
        // objects under parentShow, and its result lists bob and ali as top players, with ali at
        // rank 2.
        Player("bob", 5000);
        using var g = SignedIn("1500");
        g.Run("press Canvas/Menu/LeaderBoard", "wait 2",
            "call Canvas/LeaderBoard/Board LeaderBordController.Init", "call Canvas/LeaderBoard/Board LeaderBordController.Show", "wait 1");
        var board = g.Get<LeaderBordController>(Board + "Board");
        Assert.Equal(10, board.userShow.Distinct().Count(u => u != null && u.transform.parent == board.parentShow));
        Assert.Equal(new[] { "bob", "ali" }, board.resultShow.TopPalyer.Select(p => p.UserName));
        Assert.Equal(2, board.resultShow.Player.Rank);

        // Positions are read before any press so the slides can be measured. Opening Tab1 lowers
        // its panel by 30. Going back to Tab0 returns Tab1's panel, lowers Tab0's panel by 30 and
        // moves Tab1's button down 60.
        Transform tab0 = g.Get<Transform>(Board + "Tabs/Tab0"), tab1 = g.Get<Transform>(Board + "Tabs/Tab1");
        float panel0 = tab0.GetChild(0).localPosition.y, panel1 = tab1.GetChild(0).localPosition.y, button1 = tab1.localPosition.y;
        g.Run("press Canvas/LeaderBoard/Tabs/Tab0/Button", "wait 1", "press Canvas/LeaderBoard/Tabs/Tab1/Button", "wait 1");
        Assert.InRange(tab1.GetChild(0).localPosition.y, panel1 - 30.5f, panel1 - 29.5f);
        g.Run("press Canvas/LeaderBoard/Tabs/Tab0/Button", "wait 1");
        Assert.InRange(tab1.GetChild(0).localPosition.y, panel1 - 0.5f, panel1 + 0.5f);
        Assert.InRange(tab0.GetChild(0).localPosition.y, panel0 - 30.5f, panel0 - 29.5f);
        Assert.InRange(tab1.localPosition.y, button1 - 60.5f, button1 - 59.5f);
    }

    [Fact]
    public void CloudSave_SaveDataSendsTheSave_LoadDataRestoresItAndReloads()
    {
        // The coin count is noted before the upload. Loading must then undo the 700 coins added
        // later, return the long map string unchanged and keep the signed-in name.
        using var g = SignedIn("0");
        int coins = DataManager.GetInt("Currency_COIN");
        string map = string.Concat(Enumerable.Repeat("{\"numberPlace\":0,\"numberReward\":0,\"nowState\":0},", 200));
        DataManager.SetString("LevelData_Mine_01", map); // a played mine's map makes the save long
        Assert.Contains("Message: اطلاعات با موفقیت بارگذاری شد", g.Run("press Canvas/Menu/CloudSave", "wait 1"));

        ScrCurrencyManager.Instance.AddCurrency("COIN", 700);
        // The old GameCenter is kept to show that loading reloads the scene: a new instance
        // replaces it and the HUD shows the restored count. The expected load message ends in a
        // space.
        GameCenter before = GameCenter.instance;
        Assert.Contains("Message: اطلاعات با موفقیت بارگذاری شد ", g.Run("press Canvas/Menu/CloudLoad", "wait 2"));
        Assert.Equal(coins, DataManager.GetInt("Currency_COIN"));
        Assert.Equal(map, DataManager.GetString("LevelData_Mine_01"));
        Assert.Equal("ali", DataManager.GetString("UserName"));
        Assert.NotSame(before, GameCenter.instance);
        Assert.Equal(coins.ToString(), Text(g, "Canvas/HUD/COIN/Count"));
    }

    [Fact]
    public void VersionCheck_NewerVersionOpensTheOptionalUpdatePanel()
    {
        // A server version of 1.1 opens the two-button, optional update panel, and Cancel closes
        // it.
        Environment.SetEnvironmentVariable("GAME_SERVER_VERSION", "1.1");
        using var g = new GameRun(Main);
        g.Run("wait 1");
        Assert.True(Active("Canvas/UpdatePanel/TwoButton"));
        Assert.False(Active("Canvas/UpdatePanel/OneButton"));
        g.Run("press Canvas/UpdatePanel/TwoButton/Cancel");
        Assert.False(Active("Canvas/UpdatePanel"));

        // A three-part version is newer too.
        typeof(ChekVersion).GetField("ChekConnection", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        // Both the static flag and the saved DayChekVersion are reset so the check runs again on
        // this load. A three-part 1.0.1 is also seen as newer.
        DataManager.SetInt("DayChekVersion", 0);
        Environment.SetEnvironmentVariable("GAME_SERVER_VERSION", "1.0.1");
        g.Load(Main);
        g.Run("wait 1");
        Assert.True(Active("Canvas/UpdatePanel/TwoButton"));
    }

    [Fact]
    public void VersionCheck_ForcedUpdateHasOneButton_SameVersionNoPanel()
    {
        // GAME_SERVER_FORCE makes the update required: only the one-button panel shows, and Update
        // prints an OpenURL for the store page.
        Environment.SetEnvironmentVariable("GAME_SERVER_VERSION", "2.0");
        Environment.SetEnvironmentVariable("GAME_SERVER_FORCE", "1");
        using (var g = new GameRun(Main))
        {
            g.Run("wait 1");
            Assert.True(Active("Canvas/UpdatePanel/OneButton"));
            Assert.False(Active("Canvas/UpdatePanel/TwoButton"));
            Assert.Contains("OpenURL https://cafebazaar.ir/app/", g.Run("press Canvas/UpdatePanel/OneButton/Update"));
        }

        // With the check reset and the server also at 1.0, the log holds the server's version
        // answer and no panel opens.
        typeof(ChekVersion).GetField("ChekConnection", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        Environment.SetEnvironmentVariable("GAME_SERVER_VERSION", "1.0");
        using (var g = new GameRun(Main))
        {
            g.Run("wait 1");
            Assert.Contains("{\"version\":\"1.0\"", g.Log);
            Assert.False(Active("Canvas/UpdatePanel"));
        }
    }

    [Fact]
    public void RequestLibrary_SendsJsonContentType_AndAuthorizationOnlyWhenGiven()
    {
        // The proxy is cleared so RequestExample talks straight to the local listener.
        Environment.SetEnvironmentVariable("UNITY_HTTP_PROXY", null);
        // Binding a TcpListener to port 0 and stopping it yields a free port for HttpListener,
        // which needs an explicit port in its prefix.
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        string url = $"http://127.0.0.1:{((IPEndPoint)free.LocalEndpoint).Port}/";
        free.Stop();
        using var listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        // Answers four requests and echoes each one's method, content type, Authorization header
        // and body, joined by bars, so the log shows what every request carried.
        Task.Run(() =>
        {
            for (int i = 0; i < 4; i++)
            {
                HttpListenerContext c = listener.GetContext();
                string body = new StreamReader(c.Request.InputStream).ReadToEnd();
                byte[] answer = Encoding.UTF8.GetBytes($"{c.Request.HttpMethod}|{c.Request.ContentType}|{c.Request.Headers["Authorization"]}|{body}");
                c.Response.OutputStream.Write(answer, 0, answer.Length);
                c.Response.Close();
            }
        });

        using var g = new GameRun();
        // Each Main call sends one GET and one PUT, four requests in all. Only the second call's
        // requests carry the bearer token, and all four use the application/json content type.
        RequestExample.Program.Main(new[] { url });
        RequestExample.Program.Main(new[] { url, "Bearer t" });
        Assert.Contains("Get result: GET|application/json||", g.Log);
        Assert.Contains("Put result: PUT|application/json||{\"GameName\":\"Mine\"}", g.Log);
        Assert.Contains("Get result: GET|application/json|Bearer t|", g.Log);
        Assert.Contains("Put result: PUT|application/json|Bearer t|{\"GameName\":\"Mine\"}", g.Log);
    }
}
