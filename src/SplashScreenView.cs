/*
 * Runs the startup sequence of panels. Each panel advances after its own delay or on a button
 * press, with a one-second fade between panels. currentPanel is the shared cursor: it is -1 before
 * the first panel, and each step moves it forward and skips panels whose flags match the save data
 * or settings. Past the last panel, an optional demo panel appears once, then Close marks setup as
 * done and goes to the main menu. The language and fullscreen buttons write the save data and then
 * advance.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Wednesday.Localization;

public class SplashScreenView : UIView
{
    public SplashScreenPanel[] panels;
    public GameObject[] panelDefaultSelection;
    public GameObject demoPanel;
    public Image toggle;
    public Image fullscreenToggle;
    public Sprite checktoggle;
    public Sprite unchecktoggle;
    public GameObject coloredLayer;

    private int currentPanel = -1;
    private bool demoPanelShown = false;

    public VideoPlayer videoSylaRa;
    public VideoPlayer videoDalledor;
    public VideoPlayer[] videoCNC;

    private bool lockSkip = false;


    public override void OnEnter()
    {
        // Only the first entry starts the sequence; later entries, such as the return from
        // settings, just hide the colored layer.
        if (currentPanel == -1)
        {
            TryShowNextPanel();
        }
        else
        {
            coloredLayer.gameObject.SetActive(false);
        }

        // With the splash disabled, Close runs after the first panel has already been shown; it
        // cancels that panel's pending advance and hides every panel.
        if(OptionMenu.Instance.baseSettings.hideSplashScreen)
        {
            Close();
        }

        if (OptionMenu.Instance.gameData.fullscreen)
        {
            fullscreenToggle.sprite = checktoggle;
        }
        else
        {
            fullscreenToggle.sprite = unchecktoggle;
        }

        // The video audio tracks follow the music volume and are set again on each entry, so a
        // volume change made in settings applies on return.
        for (int i = 0; i < videoSylaRa.audioTrackCount; i++)
        {
            videoSylaRa.SetDirectAudioVolume((ushort)i, OptionMenu.Instance.gameData.musicVolume);
        }

        for (int i = 0; i < videoDalledor.audioTrackCount; i++)
        {
            videoDalledor.SetDirectAudioVolume((ushort)i, OptionMenu.Instance.gameData.musicVolume);
        }

        //Selecting already available languages for video
        videoCNC[OptionMenu.Instance.gameData.language].gameObject.SetActive(true);
        // The language value indexes videoCNC directly, so each language needs a video at its
        // position; the chosen video is activated and its tracks take the music volume.
        for (int i = 0; i < videoCNC[OptionMenu.Instance.gameData.language].audioTrackCount; i++)
        {
            videoCNC[OptionMenu.Instance.gameData.language].SetDirectAudioVolume((ushort)i, OptionMenu.Instance.gameData.musicVolume);
        }
    }

    public void BeforeNextPanel()
    {
        // Cancels any pending timed advance so a skip or button press does not advance twice; the
        // next panel appears after the one-second fade.
        CancelInvoke();

        GameManager.Instance.UI.FadeScreen(true, 1.0f, null);
        Invoke(nameof(TryShowNextPanel), 1.0f);
    }

    public void TryShowNextPanel()
    {
        currentPanel++;

        if (currentPanel < panels.Length)
        {
            if (currentPanel > 0)
            {
                panels[currentPanel - 1].gameObject.SetActive(false);
            }

            // A panel is skipped when it is first-launch only and setup is done, or when the
            // reminder was turned off. It is also skipped when it asks for fullscreen that is
            // already on, or when it is an isArtePanel panel and hideArte is set. Skipping
            // recurses, and each call hides the previous panel: with panel 1 skipped, leaving
            // panel 0 hides 0, then hides 1 and shows 2.
            if (( panels[currentPanel].onlyShowOnFirstLaunch && OptionMenu.Instance.gameData.configInit ) || ( panels[currentPanel].onlyShowUntoggled && OptionMenu.Instance.gameData.dontshowreminder ) || ( panels[currentPanel].fullscreenOnly && OptionMenu.Instance.gameData.fullscreen ) || (panels[currentPanel].isArtePanel && OptionMenu.Instance.baseSettings.hideArte))
            {
                TryShowNextPanel();
            }
            else
            {
                panels[currentPanel].gameObject.SetActive(true);
                GameManager.Instance.UI.FadeScreen(false, 1.0f, null);

                if (panelDefaultSelection[currentPanel] != null)
                {
                    ForceSelection(panelDefaultSelection[currentPanel]);
                }

                // Panels that wait for input advance only through a button callback; the others
                // schedule their own advance after panelTime seconds.
                if (!panels[currentPanel].waitForInput)
                {
                    Invoke(nameof(BeforeNextPanel), panels[currentPanel].panelTime);
                }

                // Skipping is allowed again only once the next panel shows, so repeated presses
                // during the fade cannot skip several panels.
                lockSkip = false;
            }
        }
        else
        {
            // demoPanelShown makes the demo panel appear only once; the next advance after it
            // reaches Close.
            if (OptionMenu.Instance.baseSettings.isSteamDemo && !demoPanelShown)
            {
                demoPanel.gameObject.SetActive(true);
                demoPanelShown = true;
                GameManager.Instance.UI.FadeScreen(false, 1.0f, null);
                ForceSelection(demoPanel);
            }
            else
            {
                Close();
            }
        }
    }

    public void Close()
    {
        CancelInvoke();
        GameManager.Instance.UI.FadeScreen(false, 1.0f, null);

        for (int i = 0; i < panels.Length; i++)
        {
            panels[i].gameObject.SetActive(false);
        }
        demoPanel.gameObject.SetActive(false);

        // Setting configInit makes first-launch-only panels be skipped on later starts.
        OptionMenu.Instance.gameData.configInit = true;

        GameManager.Instance.UI.GoToState("mainMenu");
    }

    #region Setup language button OnCLick

    public void SetFullScreen()
    {
        OptionMenu.Instance.gameData.fullscreen = true;
        OptionMenu.Instance.SetFullScreen();
        BeforeNextPanel();
        AudioManager.Instance.PlaySound(GameManager.Instance.UI.clicSFX);
    }

    public void ContinueToNextPanel()
    {
        BeforeNextPanel();
        AudioManager.Instance.PlaySound(GameManager.Instance.UI.clicSFX);
    }

    public void OpenSettings()
    {
        coloredLayer.gameObject.SetActive(true);
        GameManager.Instance.UI.OpenSettings();
        AudioManager.Instance.PlaySound(GameManager.Instance.UI.clicSFX);
    }

    public void ToggleNotShowAnymore()
    {
        OptionMenu.Instance.gameData.dontshowreminder = !OptionMenu.Instance.gameData.dontshowreminder;

        if (OptionMenu.Instance.gameData.dontshowreminder)
        {
            toggle.sprite = checktoggle;
        }
        else
        {
            toggle.sprite = unchecktoggle;
        }

        AudioManager.Instance.PlaySound(GameManager.Instance.UI.clicSFX);
    }

    public override void Update()
    {
        if (!gameObject.activeSelf || !isTopView)
        {
            return;
        }

        base.Update();

        // The index check turns the skip test off once the sequence is past the last panel, for
        // example while the demo panel shows.
        if (currentPanel < panels.Length && panels[currentPanel].canSkip && !lockSkip)
        {
            if (Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(0) || Input.GetButtonDown("Submit") || Input.GetButtonDown("Cancel"))
            {
                BeforeNextPanel();
                lockSkip = true;
            }
        }

        if (Input.GetButtonDown("Cancel") || Input.GetButtonDown("TogglePauseMenu"))
        {
            // Cancel or pause opens settings only on the demo panel or on a panel that waits for
            // input, and only when settings are not already open.
            if (demoPanel.gameObject.activeSelf || panels[currentPanel].waitForInput)
            {
                if (!GameManager.Instance.UI.settingsView.gameObject.activeSelf)
                {
                    OpenSettings();
                }
            }
        }
    }

    public void SetFrench()
    {
        // The language is stored as the enum's int value, the same value that indexes videoCNC on
        // entry.
        OptionMenu.Instance.gameData.language = (int)LANGUAGE.FR;
        OptionMenu.Instance.ChangeOptionFromOutside();
        BeforeNextPanel();
        AudioManager.Instance.PlaySound(GameManager.Instance.UI.clicSFX);
    }

    public void SetEnglish()
    {
        OptionMenu.Instance.gameData.language = (int)LANGUAGE.EN;
        OptionMenu.Instance.ChangeOptionFromOutside();
        BeforeNextPanel();
        AudioManager.Instance.PlaySound(GameManager.Instance.UI.clicSFX);
    }

    public void SetGerman()
    {
        OptionMenu.Instance.gameData.language = (int)LANGUAGE.DE;
        OptionMenu.Instance.ChangeOptionFromOutside();
        BeforeNextPanel();
        AudioManager.Instance.PlaySound(GameManager.Instance.UI.clicSFX);
    }

    public void SetSpanish()
    {
        OptionMenu.Instance.gameData.language = (int)LANGUAGE.ES;
        OptionMenu.Instance.ChangeOptionFromOutside();
        BeforeNextPanel();
        AudioManager.Instance.PlaySound(GameManager.Instance.UI.clicSFX);
    }

    public void SetPortuguese()
    {
        OptionMenu.Instance.gameData.language = (int)LANGUAGE.PT;
        OptionMenu.Instance.ChangeOptionFromOutside();
        BeforeNextPanel();
        AudioManager.Instance.PlaySound(GameManager.Instance.UI.clicSFX);
    }

    public void ToggleFullScreen()
    {
        OptionMenu.Instance.ToggleFullScreen();

        if (OptionMenu.Instance.gameData.fullscreen)
        {
            fullscreenToggle.sprite = checktoggle;
        }
        else
        {
            fullscreenToggle.sprite = unchecktoggle;
        }

        AudioManager.Instance.PlaySound(GameManager.Instance.UI.clicSFX);
    }

    #endregion
}
