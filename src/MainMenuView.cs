/*
 * Drives the title screen: each entry sets labels, buttons and music from the settings and save
 * data held by OptionMenu. The public methods are button callbacks that hand navigation to
 * GameManager's UI and sounds to AudioManager. The shouldPlayMusic flag is shared between the
 * callbacks and OnEnter. Opening settings or the content warning clears it, so the menu music is
 * not restarted the next time the menu is entered, and OnEnter then sets it back.
 */
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuView : UIView
{
    public GameObject quitButton;
    public AutoLocalizeLabel beginLabel;
    public AutoLocalizeLabel betaLabel;
    public GameObject chapterSelectionButton;
    public GameObject coloredLayer;
    private bool shouldPlayMusic = true;
    public AudioClip BGM;
    public GameObject wishlistButton;
    public GameObject newsletterButton;
    public GameObject demoButtonContainer;

    public override void OnEnter()
    {
        // In festival mode the quit button is hidden and the save is deleted on every entry, so
        // each visit to the menu starts without saved progress.
        if (OptionMenu.Instance.baseSettings.festimode)
        {
            quitButton.SetActive(false);
            OptionMenu.Instance.DeleteSave();
        }

        // A save that already has a park turns the begin button into Continue; otherwise it reads
        // New Game.
        if (OptionMenu.Instance.gameData.parcInited)
        {
            beginLabel.textKey = "ButtonContinue";
        }
        else
        {
            beginLabel.textKey = "ButtonNewGame";
        }
        beginLabel.UpdateLang();

        coloredLayer.gameObject.SetActive(false);
        // This has to run before the demo branch below, which hides the chapter button again in a
        // demo build; in the other order the unlock check could show it again.
        CheckUnlockChapterSelection();

        if (shouldPlayMusic)
        {
            AudioManager.Instance.CancelFadeRoutine();
            AudioManager.Instance.PlayMusic(BGM);
            AudioManager.Instance.FadeIn(AudioManager.Instance.BGMSource);
        }
        // Reset after use, so only the one entry that follows settings or the content warning
        // skips the music restart.
        shouldPlayMusic = true;

        if (!OptionMenu.Instance.baseSettings.isSteamDemo)
        {
            wishlistButton.gameObject.SetActive(false);
            newsletterButton.gameObject.SetActive(false);
            demoButtonContainer.gameObject.SetActive(false);
        }
        else
        {
            betaLabel.textKey = "DemoLine";
            betaLabel.UpdateLang();
            chapterSelectionButton.gameObject.SetActive(false);
        }
    }


    #region Button Callbacks
    public void StartLoadingPark()
    {
        // A save with a park goes straight to the park and prepares the day; a new game goes to
        // the "exergue" state first.
        if (OptionMenu.Instance.gameData.parcInited)
        {
            GameManager.Instance.UI.FadeToState("park");
            GameManager.Instance.PrepareStartDay();
        }
        else
        {
            GameManager.Instance.UI.FadeToState("exergue");
        }

        AudioManager.Instance.FadeOut(AudioManager.Instance.BGMSource);
        AudioManager.Instance.PlaySound(GameManager.Instance.UI.clicSFX);
    }
    

    public void OpenChapterSelection()
    {
        GameManager.Instance.UI.GoToState("chapterSelection");
        AudioManager.Instance.FadeOut(AudioManager.Instance.BGMSource);
        AudioManager.Instance.PlaySound(GameManager.Instance.UI.clicSFX);
    }

    public void OpenSettings()
    {
        coloredLayer.gameObject.SetActive(true);
        GameManager.Instance.UI.OpenSettings();
        AudioManager.Instance.PlaySound(GameManager.Instance.UI.clicSFX);
        shouldPlayMusic = false;
    }

    public void OpenContentWarning()
    {
        coloredLayer.gameObject.SetActive(true);
        GameManager.Instance.UI.OpenWarningMenu("ContentWarningTitle", "ContentWarning", "ContentWarning2", null);
        AudioManager.Instance.PlaySound(GameManager.Instance.UI.clicSFX);
        shouldPlayMusic = false;
    }

    public void OpenCredits()
    {
        GameManager.Instance.UI.OpenCredits(true);
        AudioManager.Instance.PlaySound(GameManager.Instance.UI.clicSFX);
    }

    public void PrepareQuit()
    {
        GameManager.Instance.UI.OpenConfirmPrompt("QuitGameWarning", Quit, null);
        AudioManager.Instance.PlaySound(GameManager.Instance.UI.clicSFX);
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void CheckUnlockChapterSelection()
    {
        // The chapter button shows once the scene at index 1 is finished, when the any-chapter
        // setting is on, or after the game is beaten; scenesFinished must hold at least two
        // entries.
        bool show = OptionMenu.Instance.gameData.scenesFinished[1];
        show |= OptionMenu.Instance.baseSettings.selectAnyChapter;
        if (OptionMenu.Instance.gameData.gameBeaten)
        {
            show = true;
        }
        chapterSelectionButton.SetActive(show);
    }

    public void Wishlist()
    {
        Application.OpenURL("https://store.steampowered.com/app/0000000/");
    }

    public void RegisterToNewsletter()
    {
        Application.OpenURL("https://studio.example/newsletter");
    }

    #endregion
}
