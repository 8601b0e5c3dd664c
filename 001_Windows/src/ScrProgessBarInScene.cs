/*
 * A bar drawn in the scene (the store room's fill): SetCount takes the filled fraction.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrProgessBarInScene : MonoBehaviour
{
    public Image fill_img;

    public void SetCount(float _count)
    {
        fill_img.fillAmount = _count;
    }
}
