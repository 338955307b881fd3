/*
 * Starts the ambient music once, then after two seconds moves the UI to the park state and
 * prepares the day. Reset clears both flags so the sequence can run again.
 */
using NaughtyAttributes;
using UnityEngine;

public class OrcoParcLoadingView : UIView
{
    public AudioClip ambiantMusic;
    [HideInInspector]
    public bool seen = false;
    private bool soundPlayed = false;

    public override void OnEnter()
    {
        if (!gameObject.activeSelf || seen)
        {
            return;
        }

        if (!soundPlayed)
        {
            AudioManager.Instance.CancelFadeRoutine();
            AudioManager.Instance.PlayMusic(ambiantMusic);
            soundPlayed = true;
        }

        Invoke(nameof(OnContinue), 2.0f);
    }

    public void OnContinue()
    {
        // Cancelling here stops the timed call from firing a second time when OnContinue is called
        // directly.
        CancelInvoke(nameof(OnContinue));

        if (!gameObject.activeSelf)
        {
            return;
        }

        GameManager.Instance.UI.GoToState("park");
        GameManager.Instance.PrepareStartDay();
    }

    public void Reset()
    {
        seen = false;
        soundPlayed = false;
    }
}
