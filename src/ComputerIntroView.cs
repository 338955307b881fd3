/*
 * Plays a timed computer boot sequence. On entry it shows the first sprite, starts ambient music
 * and reveals the continue button after 1 s. A click swaps to the clicked sprite, the booted
 * sprite and click sound follow 0.5 s later, and 2 s after that the UI fades to "orcoLoading".
 * canContinue makes OnContinue act once per entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComputerIntroView : UIView
{
    public Sprite beforeClickImage;
    public Sprite afterClickImage;
    public Sprite gameBootedImage;
    public Image image;
    public AudioClip computerAmbient;
    public AudioClip computerClickSFX;
    public GameObject continueButton;
    private bool canContinue;

    public override void OnEnter()
    {
        image.sprite = beforeClickImage;
        continueButton.SetActive(false);
        canContinue = false;
        // Any running fade routine is cancelled before the ambient track starts.
        AudioManager.Instance.CancelFadeRoutine();
        AudioManager.Instance.PlayMusic(computerAmbient);
        Invoke("AllowContinue", 1f);
    }

    private void AllowContinue()
    {
        canContinue = true;
        continueButton.gameObject.SetActive(canContinue);
        // Only gamepad users get the button selected automatically.
        if (GameManager.usingGamepad)
        {
            ForceSelection(continueButton);
        }
    }

    public void OnContinue()
    {
        if (!canContinue)
        {
            return;
        }

        // Clearing the flag and hiding the button together block a second click while the Invoke
        // chain runs.
        canContinue = false;
        continueButton.gameObject.SetActive(canContinue);
        image.sprite = afterClickImage;
        Invoke("GameBooted", .5f);
        AudioManager.Instance.PlaySound(GameManager.Instance.UI.clicSFX);
    }

    private void GameBooted()
    {
        image.sprite = gameBootedImage;
        AudioManager.Instance.PlaySound(computerClickSFX);
        Invoke("Exit", 2f);
    }

    private void Exit()
    {
        GameManager.Instance.UI.FadeToState("orcoLoading");
    }
}
