/*
 * Auto-scrolls the credits while this is the top view. It moves slowly downward, faster in
 * whichever direction the vertical axis is held. Submit or a click toggles pause, the mouse wheel
 * pauses, and after a pause the speed ramps back up over speedupDuration. Launch resets the
 * position. For end-of-game credits it also marks the game beaten, resets save data and saves.
 * Cancel closes at once unless end-of-game credits haven't reached the bottom, in which case it
 * asks first.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CreditsView : UIView
{
    public ScrollRect scrollRect;
    /// <summary>
    /// Normalized units per second, where 1 is the whole content: 0.005 takes 200 s to scroll
    /// everything, while activeSpeed 0.032 takes about 31 s.
    /// </summary>
    private float speed = .005f;
    private float activeSpeed = 0.032f;
    /// <summary>
    /// DOWN is +1 because the step is subtracted from the normalized position, and lower values are
    /// further down.
    /// </summary>
    private const int DOWN = 1;
    private const int UP = -1;
    private int direction = DOWN;
    private float speedMultiplier = 1f;
    private bool paused;
    public float speedupDuration;
    private bool finalCredits;
    public GameObject quitButton;
    private bool fullyScrolled;

    /// <summary>
    /// base.Update handles cursor, Cancel and selection first, then this returns unless the view is
    /// on top.
    /// </summary>
    public void Update() 
    {
        base.Update();

        if (!isTopView)
        {
            return;
        }

        // Near zero means the bottom. There the quit button is selected; elsewhere the default
        // selection is forced every frame.
        if (scrollRect.verticalNormalizedPosition < float.Epsilon)
        {
            if (EventSystem.current.currentSelectedGameObject != quitButton)
            {
                ForceSelection(quitButton);
            }
            // fullyScrolled latches true and is reset only by Launch.
            if (!fullyScrolled)
            {
                fullyScrolled = true;
            }
        }
        else
        {
            ForceSelection(defaultSelection);
        }

        if (Input.GetButtonDown("Submit") || Input.GetMouseButtonDown(0))
        {
            TogglePause();
        }

        bool input = false;
        if (Input.GetAxisRaw("Vertical") != 0f)
        {
            // A negative (down) axis scrolls down and a positive one scrolls up.
            direction = Input.GetAxisRaw("Vertical") < 0 ? DOWN : UP;
            input = true;
            // Holding the axis resumes even when paused. Pause zeroed the multiplier, so the speed
            // still ramps up.
            Resume();
        }

        if (Input.GetAxis("Mouse ScrollWheel") != 0)
        {
            Pause();
        }

        if (Input.GetButtonDown("TogglePauseMenu"))
        {
            CancelHandler();
        }

        if (!paused)
        {
            if (speedMultiplier < 1f)
            {
                // With speedupDuration 2, the multiplier gains 0.5 per second and reaches 1 after
                // 2 s. A duration of 0 yields infinity, which Min caps to 1.
                speedMultiplier = Mathf.Min(speedMultiplier + Time.deltaTime / speedupDuration, 1);
            }
            // Holding up gives 0.032 × -1 × multiplier × deltaTime, so the position rises toward
            // the top.
            scrollRect.verticalNormalizedPosition -=
                (input ? activeSpeed : speed) * direction * speedMultiplier * Time.deltaTime;
        }

        // The position is clamped to the 0 to 1 range after scrolling.
        if (scrollRect.verticalNormalizedPosition <= 0f)
        {
            scrollRect.verticalNormalizedPosition = 0f;
        }

        if (scrollRect.verticalNormalizedPosition >= 1f)
        {
            scrollRect.verticalNormalizedPosition = 1f;
        }
    }

    public void TogglePause()
    {
        if (paused)
        {
            Resume();
        }
        else
        {
            Pause();
        }
    }

    public void Resume()
    {
        paused = false;
    }

    public void Pause()
    {
        paused = true;
        // Zeroing the multiplier makes every resume start from a standstill.
        speedMultiplier = 0f;
    }

    public void Launch(bool fromMenu)
    {
        scrollRect.verticalNormalizedPosition = 1;
        speedMultiplier = 1f;
        paused = false;

        if (fromMenu)
        {
            finalCredits = false;
            // Credits opened from the menu count as fully scrolled, so Cancel closes without a
            // prompt.
            fullyScrolled = true;
            quitButton.gameObject.SetActive(true);
        }
        else
        {
            finalCredits = true;
            fullyScrolled = false;
            quitButton.gameObject.SetActive(true);

            OptionMenu.Instance.gameData.gameBeaten = true;

            GameManager.Instance.UI.orcoParcLoadingView.Reset();
            OptionMenu.Instance.ResetSaveData();

            OptionMenu.Instance.Save();
        }

        // Rebuilds the content layout so its height is current before scrolling starts.
        LayoutRebuilder.ForceRebuildLayoutImmediate(scrollRect.content);
    }

    public void PrepareQuit()
    {
        // Close runs only if the prompt is confirmed.
        GameManager.Instance.UI.OpenConfirmPrompt("QuitCredits", Close);
    }

    public void Close()
    {
        // Both branches return to the main menu; only end-of-game credits also fade out the
        // background music.
        if (finalCredits)
        {
            GameManager.Instance.UI.GoToState("mainMenu");
            AudioManager.Instance.FadeOut(AudioManager.Instance.BGMSource);
        }
        else
        {
            GameManager.Instance.UI.GoToState("mainMenu");
        }
    }

    public override void CancelHandler()
    {
        // Pausing first stops scrolling and resets the ramp before the prompt or close.
        Pause();
        if (finalCredits && !fullyScrolled)
        {
            PrepareQuit();
        }
        else
        {
            Close();
        }
    }
}
