/*
 * Base of the IGP_UI windows: UnLoadWindow closes the window by destroying it.
 */
using UnityEngine;

namespace IGP_UI
{
    public class UIControllerIGP : MonoBehaviour
    {
        public virtual void UnLoadWindow()
        {
            Destroy(gameObject);
        }
    }
}
