/*
 * Shows the current and upgraded amounts as two bars against the same maximum, so their lengths
 * compare directly.
 */
using UnityEngine;

public class ProgesBarUpgradePanelController : MonoBehaviour
{
    public ItemProgesController nowCount;
    public ItemProgesController upgradeCount;

    public void SetCount(float _nowCount,float _upgradeCount,float _maxCount)
    {
        nowCount.SetValue(_nowCount,_maxCount);
        upgradeCount.SetValue(_upgradeCount,_maxCount);
    }
}
