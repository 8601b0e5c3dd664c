/*
 * Fetches leaderboard data from a web endpoint and keeps the parsed reply. Init must run before
 * display: it keeps the first child of parentShow as entry 0 and clones it until there are
 * countShow entries. Show runs a coroutine that sends a UserInLB query as an encoded GET parameter
 * and, on a successful reply with a body, stores it in resultShow and calls ShowMy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZalsaZa.DataManager;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class LeaderBordController : MonoBehaviour
{
    [Serializable]
    public class User
    {
        public string rank;
        public string userName;
        public string score;
    }

    /// <summary>
    /// These are the request parameters; the whole object is serialized to JSON and encoded into
    /// the Value query argument.
    /// </summary>
    [Serializable]
    public class UserInLB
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

    [Serializable]
    public class LeaderBordOut
    {
        public UserOutLB Player;
        public UserOutLB[] TopPalyer;
        public UserOutLB[] UpPlayer;
        public UserOutLB[] DownPlayer;

        public CallBack CallBack;
    }

    [Serializable]
    public class CallBack
    {
        public int Status;
        public string Message;

        /// <summary>
        /// Builds and returns a new CallBack instead of changing this one. Codes 0 to 4 get fixed
        /// Persian messages, and any other code leaves Message null.
        /// </summary>
        public CallBack StatusFunc(int i)
        {
            var cb = new CallBack();

            cb.Status = i;
            switch (i)
            {
                case 0:
                    cb.Message = "عملیات با موفقیعت انجام شد";
                    break;
                case 1:
                    cb.Message = " ورودی تکراری است ";
                    break;
                case 2:
                    cb.Message = "سرور دچار مشکل شده است یا ورودی مشکل دارد ";
                    break;
                case 3:
                    cb.Message = "کاربر گرامی شما بن شده اید به دلیل تخلف";
                    break;
                case 4:
                    cb.Message = "رمز ورودی اشتباه می باشد";
                    break;
            }

            return cb;
        }
    }

    [Serializable]
    public class UserOutLB
    {
        public string UserName;
        public int Score;
        public int Rank;
        public string Detail;
    }

    private const string url = "http://leaderboard.example/api/LeaderBordLimit?Value={0}";
    public Transform parentShow;
    public UserShowLBController[] userShow;
    public int countShow = 10;

    public LeaderBordOut resultShow;


    [Header("------> Log In")] public InputField ifLogIn;


    public void LogIn()
    {
    }

    public void Init()
    {
        // Precondition: parentShow has at least one child and countShow is at least 1; otherwise
        // the indexing throws.
        GameObject child0 = parentShow.GetChild(0).gameObject;
        userShow = new UserShowLBController[countShow];
        userShow[0] = new UserShowLBController();
        userShow[0] = child0.GetComponent<UserShowLBController>();
        // The loop starts at 1 because slot 0 reuses the template child, so a countShow of 10
        // yields the template plus 9 clones.
        for (int i = 1; i < countShow; i++)
        {
            userShow[i] = new UserShowLBController();
            userShow[i] = Instantiate(child0, parentShow).GetComponent<UserShowLBController>();
        }
    }

    public void Show()
    {
        StartCoroutine(show());
    }

    private IEnumerator show()
    {

        var userLB = new UserInLB();
        userLB.UserName = DataManager.GetString("UserName", "");
        userLB.TableName = "ObnezoDig";
        userLB.StartTop = 1;
        userLB.NameColumn = "Score";
        userLB.MinScore = 0;
        userLB.MaxScore = 999999999;
        // With countShow at 10, EndTop is 10 and LimitPlayer is 5; integer division makes 11 give
        // 5 as well.
        userLB.EndTop = countShow;
        userLB.LimitPlayer = countShow/2;

        var request = UnityWebRequest.Get(string.Format(url, GameCenter.Base64Code(Newtonsoft.Json.JsonConvert.SerializeObject(userLB))));
        yield return request.SendWebRequest();

        // On a network error or an empty body, resultShow keeps its previous value and ShowMy is
        // not called.
        if (request.error == null && request.downloadHandler.text != string.Empty)
        {
            resultShow = Newtonsoft.Json.JsonConvert.DeserializeObject<LeaderBordOut>(request.downloadHandler.text);
            ShowMy();
        }
        // The request is disposed on both paths, which releases its native resources.
        request.Dispose();
    }

    void ShowMy()
    {
    }

    void ShowBest()
    {
    }
}
