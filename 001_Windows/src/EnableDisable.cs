/*
 * Plays an optional sound effect and fires a configurable event each time this object is enabled
 * or disabled. Sounds go through the shared sound controller instance.
 */
using UnityEngine;

public class EnableDisable : MonoBehaviour
{
    public bool playSoundEnable = true;
    public ScrSoundController.NameClip enableSfx;
    public UnityEngine.Events.UnityEvent enableEvent;
    public bool playSoundDisable = true;
    public ScrSoundController.NameClip disableSfx;
    public UnityEngine.Events.UnityEvent disableEvent;

    private void OnEnable()
    {
        if (playSoundEnable)
        {
            ScrSoundController.Instance.Play(enableSfx);
        }

        // The event fires even when the sound flag is off.
        enableEvent.Invoke();
    }

    private void OnDisable()
    {
        if (playSoundDisable)
        {
            ScrSoundController.Instance.Play(disableSfx);
        }

        disableEvent.Invoke();
    }
}
