/*
 * Drives the delivery car widget. Value maps a trip fraction from 0 to 1 onto an outbound half and
 * a return half: the bar grows and then shrinks, the mini car flips direction and the car sprite
 * swaps. SetTime shows the remaining time and prices the speed-up. FastTravel pays that price and
 * tells CarController to finish the trip. AddCoint splits earned coins into pooled flying coins,
 * and each coin credits its share when its callback runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ProgessBarCar : MonoBehaviour
{
    public bool tutorail;

    public Transform progesBar;
    private Vector2 progesBarScale;
    public Transform miniCar;
    public Transform miniCarTargetPos;
    private Vector2 miniCarScale;
    public GameObject showReward;
    public Button showSellPage_btn;
    public Text timeShow_txt;
    public GameObject showCountItem;
    public Text showCoin_txt;
    public Text showCoin2_txt;
    public AudioSource coinSfx;

    [Header("-> Coin")]
    public Transform targetCoin;
    public ObjectPoolController coins;

    [Foldout("Car",true)]
    bool goCar;
    public Image car_img;
    public Sprite goCarSprite;
    public Sprite backCarSprite;

    [Foldout("Fast Travel Car", true)]
    public ScrCurrencyManager.CurrencyNeeded typeCurrency;
    public Button fastTravel_btn;
    public Text priceFastTravel_txt;

    private void Start()
    {
        // The tutorial state holds until "CarTou" is stored as 1, which FastTravel does after a
        // speed-up succeeds.
        tutorail = ZalsaZa.DataManager.DataManager.GetInt("CarTou",0) == 1 ? false : true;

        progesBarScale = progesBar.localScale;
        miniCarScale = miniCar.localScale;
        // Y is forced to 1 so that only the x sign flips the car and the item counter.
        miniCarScale.y = 1;

        SetShowReward(false);


        showSellPage_btn.onClick.AddListener(OpenPage);
        fastTravel_btn.onClick.AddListener(FastTravel);
    }

    public void OpenPage()
    {
        ScrMainMenuController.Instance.nowmap.car.ShowSellPage();
    }

    public float Value
    {
        set
        {
            // A value of 0.25 scales the bar to 0.5 on the way out, and 0.75 scales it back to 0.5
            // on the return. A value of 1 or more changes nothing, so the last scales stay.
            if (value < 0.5f)
            {
                miniCarScale.x = -1;
                progesBarScale.x = value * 2;

                if (!goCar)
                {
                    goCar = true;
                    car_img.sprite = goCarSprite;
                }
            }
            else if(value < 1)
            {
                miniCarScale.x = 1;
                progesBarScale.x = 1 - (value - 0.5f) * 2;

                if (goCar)
                {
                    goCar = false;
                    car_img.sprite = backCarSprite;
                }
            }

            // The car is snapped to the target transform on every set, so it follows the moving
            // end of the bar.
            miniCar.position = miniCarTargetPos.position;
            progesBar.localScale = progesBarScale;
            miniCar.localScale = miniCarScale;
            showCountItem.transform.localScale = miniCarScale;
        }
    }

    public void SetShowReward(bool _type)
    {
        // The old scale is applied first; the -1 takes effect when Value = 0 below re-applies the
        // scales on hide.
        miniCar.localScale = miniCarScale;
        miniCarScale.x = -1;
       
        showReward.SetActive(_type);

        if (!_type)
            Value = 0;
    }

    public void AddCoint(ScrCurrencyManager.CurrencyName _type,int _count) 
    {
        // The coroutine runs on the main menu controller, so it belongs to that object and not to
        // this one.
        ScrMainMenuController.Instance.StartCoroutine(addCoint(_type,_count));

        // The running total is stored as a string and parsed as a double; an empty value is seeded
        // with "0" so the parse does not fail.
        if(ZalsaZa.DataManager.DataManager.GetString("NumberSumCoin","") == "")
        {
            ZalsaZa.DataManager.DataManager.SetString("NumberSumCoin","0");
        }
        ZalsaZa.DataManager.DataManager.SetString("NumberSumCoin",
        (double.Parse(ZalsaZa.DataManager.DataManager.GetString("NumberSumCoin",""))+_count).ToString());
    
        print(ZalsaZa.DataManager.DataManager.GetString("NumberSumCoin",""));
    }

    IEnumerator addCoint(ScrCurrencyManager.CurrencyName _type,int _count)
    {
        int step;

        // With 2300 coins the step is 250, giving nine coins of 250 and a last coin of 50.
        if(_count < 100)
            step = 10;
        else if(_count < 1000)
            step = 50;
        else if(_count < 10000)
            step = 250;
        else if(_count < 100000)
            step = 1250;
        else if(_count < 1000000)
            step = 6250;
        else if(_count < 10000000)
            step = 31250;
        else
            step = 156250;

        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        
        while(_count > 0)
        {
            if(_count >= step)
            {
                _count -= step;
                // The currency is added inside the callback handed to the coin, not at this point,
                // so the wallet rises coin by coin.
                coins.EmpetyObj.GetComponent<MoveMentController>().Init(transform.position,targetCoin.position, ()=>{

                    ScrCurrencyManager.Instance.AddCurrency(_type, step);
                    coinSfx.Play();
                    
                },null);
            }
            else
            {
                // The remainder is copied because the lambda captures _count, which is set to 0
                // below and would credit nothing.
                int rest = _count;
                coins.EmpetyObj.GetComponent<MoveMentController>().Init(transform.position,targetCoin.position, ()=>{

                    ScrCurrencyManager.Instance.AddCurrency(_type, rest);
                    coinSfx.Play();

                },null);

                _count = 0;
            }
            
            // Two end-of-frame waits space the coins two frames apart.
            yield return wait;
            yield return wait;
        }
    }

    public void SetTime(int _time)
    {
        // The division is on integers, so 125 seconds shows "02:05".
        timeShow_txt.text = Mathf.Floor(_time/60).ToString("00") + ":" + (_time%60).ToString("00");

        if(tutorail)
        {
            priceFastTravel_txt.text = Fa.faConvert("رایگان");
            // During the tutorial the speed-up price is set to zero.
            typeCurrency.count = 0;
        }
        else
        {
            if(typeCurrency.count != ((_time/60)+1)*Helper.Data.PriceOneMin)
            {
                typeCurrency.count = ((_time/60)+1)*Helper.Data.PriceOneMin;
                priceFastTravel_txt.text = typeCurrency.count.ToString();
            }
        }
    }

    public void ShowFastTravel(bool _type)
    {
        fastTravel_btn.gameObject.SetActive(_type);
        showCountItem.SetActive(_type);
    }

    void FastTravel()
    {
        // On success, the tutorial flag is stored and cleared before paying, so later SetTime calls
        // price normally. The car then finishes, the button hides and both analytics events are sent.
        if(ScrCurrencyManager.Instance.ChekCount(typeCurrency, true)) 
        {
            ZalsaZa.DataManager.DataManager.SetInt("CarTou",1);
            tutorail = false;
            ScrCurrencyManager.Instance.UseCurrency(typeCurrency);

            ScrMainMenuController.Instance.nowmap.car.FastTravel();
            ShowFastTravel(false);

            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SpeedUp:Car", 1f);
            ir.metrix.unity.Metrix.NewEvent("SpeedUp:Car");
        }
        else
        {
            // If the player cannot pay, a message appears whose button calls noCurrency on the
            // "GEM" currency.
            ScrMessageMiniController.Instance.ShowMessage("الماس کافی نداری", "خرید سکه", ()=>{

                ScrCurrencyManager.Instance.GetCurrency("GEM").noCurrency();

            });
        }
    }

    
}
