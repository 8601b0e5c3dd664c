using UnityEngine;
using ZalsaZa.DataManager;

/// <summary>
/// One cell of the dig grid. GameManager sets its place, reward and neighbour flags; the cell
/// draws its earth or dug background, its corners, the door, the dynamite mark and the digging mask.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class GraidController : MonoBehaviour
{
    public int Row;
    public int Culomn;
    public bool AllowOn = true;
    public bool dontDestory;
    public int indexReward;
    public bool alloMoveEnemy;
    public bool nardebonExist;
    bool on;
    public bool On
    {
        get { return on; }
        set
        {
            on = value;
            SetAllCprner();
        }
    }

    [Foldout("Sprite Renderer", true)]
    public SpriteRenderer srGraid;
    public SpriteRenderer srReward;
    public SpriteRenderer srOtherType;
    public SpriteRenderer srDoor;
    public SpriteRenderer srDynamit;
    public SpriteRenderer srMusk;
    public GameObject mineObject;

    [Foldout("Corner", true)]
    public SpriteRenderer srUpLeft;
    public SpriteRenderer srUpRigth;
    public SpriteRenderer srDownLeft;
    public SpriteRenderer srDownRigth;

    [Foldout("Neighbour", true)]
    public bool Up;
    public bool Down;
    public bool Left;
    public bool Right;
    public bool UpLeft;
    public bool UpRigth;
    public bool DownLeft;
    public bool DownRigth;

    Sprite spriteGraid;
    Sprite spriteBackGround;

    public void ChekClick()
    {
        GameManager._Instance.Click(Row, Culomn);
    }

    /// <summary>
    /// Earth shows its own sprite, a dug cell the background. A dug cell rounds each corner whose
    /// two sides are earth; earth cuts each corner whose diagonal neighbour is dug.
    /// </summary>
    public void SetAllCprner()
    {
        if (spriteGraid == null)
        {
            spriteGraid = GameManager._Instance.SpriteRandomGraid();
            spriteBackGround = GameManager._Instance.SpriteRandomBackGroundGraid();
        }
        srGraid.sprite = on ? spriteBackGround : spriteGraid;
        SetUpLeft();
        SetUpRigth();
        SetDownLeft();
        SetDownRigth();
    }

    public void SetUpLeft()
    {
        SetCorner(srUpLeft, on ? !Up && !Left : UpLeft);
    }

    public void SetUpRigth()
    {
        SetCorner(srUpRigth, on ? !Up && !Right : UpRigth);
    }

    public void SetDownLeft()
    {
        SetCorner(srDownLeft, on ? !Down && !Left : DownLeft);
    }

    public void SetDownRigth()
    {
        SetCorner(srDownRigth, on ? !Down && !Right : DownRigth);
    }

    void SetCorner(SpriteRenderer _corner, bool _show)
    {
        _corner.sprite = GameManager._Instance.spriteCorner;
        _corner.enabled = _show;
    }

    /// <summary>
    /// While the character digs into the cell the earth stays drawn over it.
    /// </summary>
    public void SetMusk(bool _type)
    {
        srMusk.sprite = spriteGraid;
        srMusk.enabled = _type;
    }

    public void SetDynamit(bool _type)
    {
        srDynamit.enabled = _type;
    }

    public void SetDoor(bool _type)
    {
        srDoor.enabled = _type;
    }

    public void SaveDate(int _indexMine)
    {
        DataManager.SetBool("GraidOn_" + _indexMine + "_" + name, on);
        DataManager.SetInt("GraidReward_" + _indexMine + "_" + name, indexReward);
    }

    public void LoadData(int _indexMine)
    {
        indexReward = DataManager.GetInt("GraidReward_" + _indexMine + "_" + name, indexReward);
        On = DataManager.GetBool("GraidOn_" + _indexMine + "_" + name, false);
    }

    /// <summary>
    /// The cell read from a saved map: its reward, drawn in its dug state.
    /// </summary>
    public void LoadDataNew(int _reward)
    {
        indexReward = _reward;
        SetAllCprner();
    }
}
