/*
 * Pause menu that can leave to the main menu, settings, the journal or the scene warning, or go
 * back to play. Open hides the skip and warning buttons when called from the park and hands out
 * hover sounds to the visible buttons. The fromPark value stored by Open decides whether leaving
 * asks for confirmation.
 */
using NaughtyAttributes;
using UnityEngine;

public class PauseView : UIView
{
    public GameObject journalButton;
    public GameObject warningButton;
    public GameObject skipButton;

    public UnderlineAnimation[] allButtons;

    private bool fromPark = false;

    public void Open(bool fromPark)
    {
        skipButton.SetActive(!fromPark);
        warningButton.SetActive(!fromPark);
        this.fromPark = fromPark;

        EnterView();

        // Hover sounds go round-robin over the active buttons only: with three sounds and five
        // visible buttons, the buttons get sounds 0, 1, 2, 0, 1.
        int hoverID = 0;
        for (int i = 0; i < allButtons.Length; i++)
        {
            if (allButtons[i].gameObject.activeSelf)
            {
                allButtons[i].hoverSound = GameManager.Instance.UI.hoverSounds[hoverID];
                hoverID++;
                if (hoverID >= GameManager.Instance.UI.hoverSounds.Length)
                {
                    hoverID = 0;
                }
            }
        }
    }

    public void ExitToMenu()
    {
        // Leaving from the park, or when GameManager.fromParc is set, asks for confirmation first;
        // otherwise the return to the menu starts at once.
        if (fromPark)
        {
            GameManager.Instance.UI.OpenConfirmPrompt("QuitParkWarning", GameManager.Instance.PrepareReturnToMenu, null);
        }
        else if (GameManager.Instance.fromParc)
        {
            GameManager.Instance.UI.OpenConfirmPrompt("QuitWarning", GameManager.Instance.PrepareReturnToMenu, null);
        }
        else
        {
            GameManager.Instance.PrepareReturnToMenu();
        }

        AudioManager.Instance.PlaySound(GameManager.Instance.UI.clicSFX);
    }

    #region show Windows

    public void OpenSettings()
    {
        GameManager.Instance.UI.OpenSettings();

        AudioManager.Instance.PlaySound(GameManager.Instance.UI.clicSFX);
    }

    public void Skip()
    {
        GameManager.Instance.SkipScene();
        AudioManager.Instance.PlaySound(GameManager.Instance.UI.clicSFX);
    }

    public void OpenJournal()
    {
        GameManager.Instance.UI.OpenJournal(-1);

        AudioManager.Instance.PlaySound(GameManager.Instance.UI.clicSFX);
    }

    public void OpenWarning()
    {
        // The warning shown belongs to the scene given by GameManager.currentScene.
        int sceneID = GameManager.Instance.currentScene;
        SceneData sceneData = GameManager.Instance.GetSceneWithID(sceneID);

        GameManager.Instance.UI.OpenWarningMenu(sceneData.nameKey, sceneData.triggerWarningKey, sceneData.triggerWarningExtendedKey, null);

        AudioManager.Instance.PlaySound(GameManager.Instance.UI.clicSFX);
    }

    public void Resume()
    {
        GameManager.Instance.LockInput();
        ExitView();
        AudioManager.Instance.PlaySound(GameManager.Instance.UI.clicSFX);
    }

    #endregion


    public override void CancelHandler()
    {
        Resume();
    }

    public override void Update()
    {
        base.Update();

        if (!isTopView)
        {
            return;
        }

        // The pause button also closes the menu, but only while this view is on top.
        if (Input.GetButtonDown("TogglePauseMenu"))
        {
            Resume();
        }
    }
}
