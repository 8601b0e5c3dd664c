/*
 * Shows a popup with a sprite at its native size, shrunk to fit maxSize with its aspect ratio
 * kept, and closes when its button is clicked. Awake caches the image's RectTransform, which Show
 * relies on.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UnlockNewItemController : MonoBehaviour
{

    [Foldout("Item", true)]
    private RectTransform rtr;

    public Image img;
    public Button btn;

    public Vector2Int maxSize;
    private Vector2 targetSize;
    void Awake()
    {

        // Clearing first keeps Hide as the button's only listener.
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(Hide);
        rtr = img.GetComponent<RectTransform>();

    }

    public void Show(Sprite _sprite)
    {
        gameObject.SetActive(true);
        img.sprite = _sprite;

        img.SetNativeSize();
        targetSize = rtr.sizeDelta;
        ScrSoundController.Instance.Play(ScrSoundController.NameClip.Mind_find);


        // Example: a 400x200 sprite with maxSize 300x300 is wider than the limit and further over
        // it in width than in height, so the height becomes 200*300/400 = 150 and the width 300.
        if (targetSize.x > maxSize.x)
        {
            if (targetSize.x / maxSize.x > targetSize.y / maxSize.y)
            {
                targetSize.y = (targetSize.y * maxSize.x) / targetSize.x;
                targetSize.x = maxSize.x;
            }
            else
            {
                targetSize.x = (targetSize.x * maxSize.y) / targetSize.y;
                targetSize.y = maxSize.y;
            }
        }
        else if (targetSize.y > maxSize.y)
        {
            targetSize.x = (targetSize.x * maxSize.y) / targetSize.y;
            targetSize.y = maxSize.y;
        }
        rtr.sizeDelta = targetSize;

    }

    void Hide()
    {
        gameObject.SetActive(false);
    }
}
