/*
 * A notification window shows a gold or diamond amount decoded from a packed Vector4 and removes
 * itself once it has risen high enough. ShowRewardAdd chooses which panel to show, fills the
 * texts, sets the amount color and then runs an optional callback. Update destroys the object once
 * its local y reaches 500, and UnLoadWindow clears the amount text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ZalsaZa.Consts;
using ZalsaZa.DataManager;

namespace IGP_UI.Windows
{
    public class UIWindow_00_Notification : UIControllerIGP
    {
        public Text UITxt_ValueAdd;
        public Image UITxtImg_TypeReward;
        public GameObject PanelDiamond_show;
        public GameObject PanelGold_show;
        public Text UITxt_ValueAdd_Crystal;

        public RectTransform rt_elements;

        //Call this function in All time to show Reward
        public void ShowRewardAdd( Vector4 _dataIn, System.Action _eventCall = null)
        {
            // The Vector4 packs x as the resource type, y as the amount, z as the crystal amount
            // and w as the sign flag. The casts truncate toward zero, so y = 12.9 becomes 12.
            int typeAdd = (int)_dataIn.x;
            int valueAdd = (int)_dataIn.y;
            int valueAddCrystal = (int)_dataIn.z;
            int dataIsNegative = (int)_dataIn.w;
            switch ((E_TypeResourche)typeAdd)
            {
                case E_TypeResourche.Gold:
                    {
                        // For gold, a non-zero z switches to the diamond panel; for example, z = 3
                        // shows the diamond panel and writes 3 to the crystal text.
                        PanelGold_show.SetActive(_dataIn.z == 0);
                        PanelDiamond_show.SetActive(_dataIn.z != 0);
                        UITxt_ValueAdd.text = valueAdd.ToString();
                        UITxt_ValueAdd_Crystal.text = valueAddCrystal.ToString();
                        // Any w other than -1 or 1, such as 0, leaves the text's current color
                        // unchanged.
                        if (dataIsNegative == -1)
                        {
                            UITxt_ValueAdd.color = DataManager.GetColor(ConstSaves.PanelGold_Color, new Color(0.8f, 0, 0, 1));
                        }
                        else if (dataIsNegative == 1)
                        {
                            UITxt_ValueAdd.color = DataManager.GetColor(ConstSaves.PanelGold_Color, new Color(0, 0.5f, 0, 1));
                        }
                    }
                    break;
                case E_TypeResourche.Diamond:
                    {
                        PanelGold_show.SetActive(false);
                        PanelDiamond_show.SetActive(true);
                        UITxt_ValueAdd.text = valueAdd.ToString();
                        if (dataIsNegative == -1)
                        {
                            UITxt_ValueAdd.color = DataManager.GetColor(ConstSaves.PanelDiamond_Color, new Color(0.8f, 0, 0, 1));
                        }
                        else if (dataIsNegative == 1)
                        {
                            UITxt_ValueAdd.color = DataManager.GetColor(ConstSaves.PanelDiamond_Color, new Color(0, 0.5f, 0, 1));
                        }
                        
                    }
                    break;
            }
            // The callback runs even when typeAdd matches neither case; in that case no panel or
            // text changes.
            if (_eventCall != null)
            {
                _eventCall();
            }
        }

        public override void UnLoadWindow()
        {
            base.UnLoadWindow();

            UITxt_ValueAdd.text = "";
        }
        void Update() 
        {
            if (this.transform.localPosition.y >= 500) Destroy(gameObject);
        }
    }
}
