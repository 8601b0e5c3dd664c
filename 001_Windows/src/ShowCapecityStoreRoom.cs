/*
 * Keeps a store-room capacity bar over a world object. While working is set, Update moves this UI
 * element to the target's screen position each frame. The three-argument SetValue sets the target,
 * fills the bar and shows it; the two-argument SetValue only refreshes the bar. Enable and Disable
 * switch the animator's Show flag and the tracking together.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowCapecityStoreRoom : MonoBehaviour
{
    private bool working = false;

    public Animator anim;
    public ProgesBarUpgradePanelController progesBar;
    public Transform target;
    private Camera _camera;

    void Awake()
    {
        _camera = Camera.main;

    }

    public void Update()
    {
        if (working)
        {
            transform.position = _camera.WorldToScreenPoint(target.position);
        }
    }

    public void SetValue(Transform _target, int _current, int _fullCount)
    {
        target = _target;
        // The full count is passed for both maximum arguments of SetCount.
        progesBar.SetCount(_current, _fullCount, _fullCount);

        Enable();
    }

    public void SetValue(int _current, int _fullCount)
    {
        progesBar.SetCount(_current, _fullCount, _fullCount);
    }


    public void ShowUpgradePanel()
    {
        ScrMainMenuController.Instance.nowmap.storeRoom.ShowUpgradePanel();
    }


    public void Enable()
    {
        anim.SetBool("Show", true);
        working = true;
    }


    public void Disable()
    {
        anim.SetBool("Show", false);
        working = false;
    }

}
