/*
 * Screen shown between days. It plays ambient music and, after 1 s, shows the continue button,
 * whose label key depends on parcDestroyed. A click swaps the sprite, plays the click sound and
 * fades the screen over 1 s. Exit then switches to "park", prepares the new day, fades out the
 * music and fades the screen back.
 */
using UnityEngine;
using UnityEngine.UI;

public class IntersceneView : UIView
{
    public Sprite beforeClickImage;
    public Sprite afterClickImage;
    public Image image;
    public AudioClip computerAmbient;
    public AudioClip computerClickSFX;
    public AutoLocalizeLabel buttonMessage;
    public GameObject continueButton;
    private bool canContinue;

    public override void OnEnter()
    {
        image.sprite = beforeClickImage;
        continueButton.SetActive(false);
        canContinue = false;
        AudioManager.Instance.CancelFadeRoutine();
        AudioManager.Instance.PlayMusic(computerAmbient);
        Invoke("AllowContinue", 1f);
    }

    private void AllowContinue()
    {
        canContinue = true;
        // The default key is set first and replaced when parcDestroyed is set.
        buttonMessage.textKey = "ButtonReturnToPark";
        if (OptionMenu.Instance.gameData.parcDestroyed)
        {
            buttonMessage.textKey = "ButtonReturnToParkLastTime";
        }
        continueButton.gameObject.SetActive(canContinue);
        if (GameManager.usingGamepad)
        {
            ForceSelection(continueButton);
        }
    }

    public void OnContinue()
    {
        // canContinue is cleared on the first click, so the fade starts only once per entry.
        if (!canContinue)
        {
            return;
        }

        canContinue = false;
        continueButton.gameObject.SetActive(canContinue);
        image.sprite = afterClickImage;
        AudioManager.Instance.PlaySound(computerClickSFX);
        // Exit runs as FadeScreen's callback, so the state change waits for this 1 s fade.
        GameManager.Instance.UI.FadeScreen(true, 1f, Exit);
    }

    private void Exit()
    {
        GameManager.Instance.UI.GoToState("park");
        GameManager.Instance.PrepareNewDay();
        AudioManager.Instance.FadeOut(AudioManager.Instance.BGMSource);
        GameManager.Instance.UI.FadeScreen(false, 1f);
    }
}
