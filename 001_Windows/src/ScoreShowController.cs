/*
 * Fills one leaderboard row with rank, name and score, and highlights it when the row belongs to
 * the local player.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreShowController : MonoBehaviour
{
    public Text rankTxt, userNameTxt,scoreTxt;
    public Image backImg;
    public Color defaultColor, selectedColor;
    public void Init(int _rank, string _userName, int _score,string _myUserName)
    {
        gameObject.SetActive(true);
        // A value of -1 marks an empty rank or score, and an empty name marks an empty row. Each
        // shows dashes.
        rankTxt.text = _rank == -1 ? "-----" : _rank.ToString();
        userNameTxt.text = _userName == "" ? "------" : _userName;
        scoreTxt.text = _score == -1 ? "-----" : Convertor.ConvertIntToMoney(_score); 
        // Plain string equality picks the color, so matching is exact and case-sensitive.
        backImg.color = _myUserName == _userName ? selectedColor : defaultColor;

    }

}
