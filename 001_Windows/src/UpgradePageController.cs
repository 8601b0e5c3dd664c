/*
 * Fills a building's upgrade page with its name, icon, level, stat bars and level progress. It
 * then shows either a buy button or an upgrade button, wired to the caller's purchase action and
 * labelled with its formatted price. Of the two Show overloads, the longer one also fills the
 * enable bar and hides the tutorial after a purchase. The shorter one skips that bar, sets the
 * button label in both cases and tolerates a missing mine button. When more mines are needed, both
 * purchase buttons stay hidden and a mine button shows a message instead.
 */
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;

public class UpgradePageController : MonoBehaviour
{
    public ProgesBarUpgradePanelController enable;
    public ProgesBarUpgradePanelController capecity;

    [Foldout("Needed Item", true)]
    public Button chekMine_btn;
    public Text countMine_txt;

    [Foldout("Texts", true)]
    public Text name_txt;
    public Text level_txt;
    public Text btn_text;

    [Foldout("Image", true)]
    public Image progesbarLevel_img;
    public Image iconBuild;

    [Foldout("Buy New Tower", true)]
    public Button buyNewTower_btn;
    public Tutorial tutorial;
    public Text buyPrice_txt;

    [Foldout("Upgrade Tower", true)]
    public Button upgrade_btn;
    public Text upgradePrice_txt;

    /// <summary>
    /// Show the upgrade page
    /// </summary>
    public void Show(string _name, Sprite _spriteTower, int _level, bool _buy, float _speedMakeOn, float _speedMakeUpgradeOn, float _maxOn,
         int _Capecity, int __CapecityUpgrade, int _maxCapecity, int _priceByCoin, UnityAction _funcByCoin, float _countLevels, bool _activeUpgrade = true, bool needMine = false, string _countMine = "")
    {
        gameObject.SetActive(true);

        gameObject.SetActive(true);
        name_txt.text = _name;
        iconBuild.sprite = _spriteTower;
        level_txt.text = _level.ToString();

        print("needMine : " + needMine.ToString());

        // needMine overrides the caller's _activeUpgrade, so a page that needs mines never shows
        // the buy or upgrade button.
        if (needMine)
        {
            // Listeners are cleared before adding so repeated Show calls on this reused page don't
            // stack handlers.
            chekMine_btn.onClick.RemoveAllListeners();
            chekMine_btn.onClick.AddListener(() =>
            {
                ScrMessageMiniController.Instance.ShowMessage("معدن بیشتری باید پیدا کنی", "");
            });
            // _countMine is shown as given, with no formatting.
            countMine_txt.text = _countMine;
            _activeUpgrade = false;
            chekMine_btn.gameObject.SetActive(true);
        }
        else
        {
            chekMine_btn.gameObject.SetActive(false);
        }


        // When false, the stats are still filled but both purchase buttons are hidden.
        if (_activeUpgrade)
        {
            if (_buy)
            {
                // In this overload btn_text changes only for a purchase; otherwise it keeps
                // whatever text it last held.
                btn_text.text = "ﺪﯾﺪﺟ ﻥﺎﻤﺘﺧﺎﺳ";
            }
            enable.SetCount(_speedMakeOn, _speedMakeUpgradeOn, _maxOn);
            capecity.SetCount(_Capecity, __CapecityUpgrade, _maxCapecity);
            progesbarLevel_img.fillAmount = _countLevels;



            if (_buy)
            {
                upgrade_btn.gameObject.SetActive(false);
                buyNewTower_btn.gameObject.SetActive(true);
                buyNewTower_btn.onClick.RemoveAllListeners();
                // The buy click runs the caller's action, then hides the tutorial if one is
                // assigned.
                buyNewTower_btn.onClick.AddListener(() =>
                {
                    _funcByCoin();
                    if (tutorial != null)
                    {
                        tutorial.Hide();
                    }
                });
                // Both price labels use the same money formatting of _priceByCoin.
                buyPrice_txt.text = Convertor.ConvertIntToMoney(_priceByCoin);
            }
            else
            {
                buyNewTower_btn.gameObject.SetActive(false);
                upgrade_btn.gameObject.SetActive(true);

                upgrade_btn.onClick.RemoveAllListeners();
                // The upgrade click runs the caller's action directly, with no tutorial step.
                upgrade_btn.onClick.AddListener(_funcByCoin);
                upgradePrice_txt.text = Convertor.ConvertIntToMoney(_priceByCoin);
            }

        }
        else
        {
            enable.SetCount(_speedMakeOn, _speedMakeUpgradeOn, _maxOn);
            capecity.SetCount(_Capecity, __CapecityUpgrade, _maxCapecity);
            progesbarLevel_img.fillAmount = _countLevels;

            buyNewTower_btn.gameObject.SetActive(false);
            upgrade_btn.gameObject.SetActive(false);

        }

        gameObject.SetActive(true);
    }






    /// <summary>
    /// Same as the longer Show but without the enable bar; here the buy click runs the caller's
    /// action alone and leaves the tutorial untouched.
    /// </summary>
    public void Show(string _name, Sprite _spriteTower, int _level, bool _buy,
                 int _Capecity, int __CapecityUpgrade, int _maxCapecity, int _priceByCoin, UnityAction _funcByCoin, float _countLevels, bool _activeUpgrade = true, bool needMine = false, string _countMine = "")
    {
        name_txt.text = _name;
        gameObject.SetActive(true);

        iconBuild.sprite = _spriteTower;
        level_txt.text = _level.ToString();
        // The mine check is skipped entirely when no mine button is assigned, leaving
        // _activeUpgrade as the caller passed it.
        if(chekMine_btn != null){
        print("needMine : " + needMine.ToString());

        if (needMine)
        {
            chekMine_btn.onClick.RemoveAllListeners();
            chekMine_btn.onClick.AddListener(() =>
            {
                ScrMessageMiniController.Instance.ShowMessage("معدن بیشتری باید پیدا کنی", "");
            });
            countMine_txt.text = _countMine;
            _activeUpgrade = false;
            chekMine_btn.gameObject.SetActive(true);
        }
        else
        {
            chekMine_btn.gameObject.SetActive(false);
        }
        }


        if (_activeUpgrade)
        {
            if (_buy)
            {
                btn_text.text = "ﺪﯾﺪﺟ ﻥﺎﻤﺘﺧﺎﺳ";
            }
            else
            {
                // Unlike the longer overload, the active branch sets the label for upgrades too,
                // so it never keeps text from an earlier purchase view.
                btn_text.text = "ﺎﻘﺗﺭﺍ";
            }
            capecity.SetCount(_Capecity, __CapecityUpgrade, _maxCapecity);
            progesbarLevel_img.fillAmount = _countLevels;

            if (_buy)
            {
                upgrade_btn.gameObject.SetActive(false);
                buyNewTower_btn.gameObject.SetActive(true);
                buyNewTower_btn.onClick.RemoveAllListeners();
                buyNewTower_btn.onClick.AddListener(_funcByCoin);
                buyPrice_txt.text = Convertor.ConvertIntToMoney(_priceByCoin);
            }
            else
            {
                buyNewTower_btn.gameObject.SetActive(false);
                upgrade_btn.gameObject.SetActive(true);

                upgrade_btn.onClick.RemoveAllListeners();
                upgrade_btn.onClick.AddListener(_funcByCoin);
                upgradePrice_txt.text = Convertor.ConvertIntToMoney(_priceByCoin);
            }
        }
        else
        {

            // Only the capacity bar and level fill are updated here; the enable bar keeps its
            // previous values.
            capecity.SetCount(_Capecity, __CapecityUpgrade, _maxCapecity);
            progesbarLevel_img.fillAmount = _countLevels;

            buyNewTower_btn.gameObject.SetActive(false);
            upgrade_btn.gameObject.SetActive(false);

        }

        
    }

    /// <summary>
    /// Hide only deactivates the page; listeners wired by Show stay attached until the next Show
    /// replaces them.
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
