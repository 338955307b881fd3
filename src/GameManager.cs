/*
 * Coordinates the story flow. Selecting a chapter loads the scene's ink asset, background and
 * character layers, and the ink story continues after a short wait. Quitting a scene records
 * progress and then picks the follow-up scene, the credits, the interscene or the chapter menu.
 * Scenes and characters are looked up by sceneID and by Name in scenelist. The same object handles
 * pause through Time.timeScale, a brief input lock, the festimode inactivity reset to the main
 * menu, and waiting for ParcManager.Instance before a park day starts. Several steps are delayed
 * with Invoke or StartCoroutine by method name, so those names must stay in sync.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Ink;
using Ink.Runtime;
using System;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// The first GameManager to run Awake keeps this slot; any later copy destroys its own
    /// GameObject.
    /// </summary>
    private static GameManager instance;
    public GUIManager UI;
    public InkManager inkManager;

    public SceneData[] scenelist;
    public SceneData[] sceneListDemo;

    public int currentScene;

    [HideInInspector] public int choiceID = 0;
    /// <summary>
    /// Current image index of each character slot in the current scene, rebuilt by InitStory and
    /// used to pick charaLayers sprites.
    /// </summary>
    [NonSerialized] [HideInInspector]
    public int[] characters_state;

    [NonSerialized][HideInInspector]
    public static bool usingGamepad;
    [NonSerialized][HideInInspector]
    public bool lockInput;

    [NonSerialized][HideInInspector]
    public bool gamePaused;

    [NonSerialized][HideInInspector]
    public bool fromParc;
    [NonSerialized][HideInInspector]
    public bool quitCalled=false;
    [NonSerialized][HideInInspector]
    public bool skipScene;

    [NonSerialized] [HideInInspector]
    public bool lockPulse;

    private float inactivityTime;

    /// <summary>
    /// Does a linear search of scenelist on every access, and yields null if currentScene matches
    /// no sceneID.
    /// </summary>
    public SceneData currentSceneData
    {
        get { return GetSceneWithID(currentScene); }
    }

    public static GameManager Instance
    {
        get {return instance; }
    }

    private void Awake()
    {
        if(instance != null && instance != this)
        {
            Destroy(this.gameObject);
            return;
        }
        instance = this;
    }

    #region ChapterSelection

    public void FadeToChapter(int sceneID)
    {
        // The screen fades to black over 1, then the chapter is set up behind the black screen and
        // faded back in.
        UI.FadeScreen(true, 1, () => {
            SelectChapter(sceneID);
            UI.FadeScreen(false);
        });
    }



    public void SelectChapter(int sceneID)
    {
        // currentScene must be set before StoryStart, because InitStory reads currentSceneData.
        currentScene = sceneID;

        UI.GoToState("vignette");
        StartCoroutine(StoryStart());
    }
    #endregion
    #region storyStart
    public IEnumerator StoryStart()
    {
        InitStory();

        // The wait uses scaled time, so PrepareContinueStory runs one game second after InitStory.
        yield return new WaitForSeconds(1);
        inkManager.PrepareContinueStory();
    }

    public void InitStory()
    {
        Debug.Log("InitStory");
        inkManager.inkAsset = currentSceneData.inkAsset;
        inkManager.InitStory();

        UI.vignetteView.ClearSceneElements();

        UI.vignetteView.backgroundImage.color = Color.white;
        UI.vignetteView.backgroundImage.sprite = currentSceneData.backgroundLayer;

        // The UI needs at least as many character images as the scene has characters. For example,
        // a character with firstImageID 2 starts on charaLayers[2].
        characters_state = new int[currentSceneData.characters.Length];
        for (int i = 0; i < currentSceneData.characters.Length; i++)
        {
            UI.vignetteView.characters[i].color = Color.white;
            characters_state[i] = currentSceneData.characters[i].firstImageID;
            UI.vignetteView.characters[i].sprite = currentSceneData.characters[i].charaLayers[characters_state[i]];
        }

        // scenesSeen is indexed by the scene ID held in currentScene, not by position in
        // scenelist.
        OptionMenu.Instance.gameData.scenesSeen[currentScene] = true;
    }

    public void StopSoundsAndMusic()
    {
        AudioManager.Instance.StopAllCoroutines();
        AudioManager.Instance.BGMSource.loop = true;
        AudioManager.Instance.FadeOut(AudioManager.Instance.BGMSource);
        AudioManager.Instance.StopAllSounds();

        AudioManager.Instance.parcIntroSource.Stop();
        AudioManager.Instance.parcLoopSource.Stop();
    }
    #endregion
    #region EndOfScene
    public void PrepareQuitScene()
    {
        // While quitCalled is true, Update skips the festimode inactivity check; QuitScene clears
        // it.
        quitCalled = true;
        inkManager.CancelEvents();
        // Invoke runs on scaled time, so timeScale is reset first; otherwise a paused game would
        // never reach QuitScene.
        Time.timeScale = 1;
        UI.FadeScreen(true);
        Invoke("QuitScene", OptionMenu.Instance.baseSettings.musicFadingTime);
    }

    public void QuitScene() // LOAD NEXT SCENE
    {
        // Cancelling here stops a pending invoke from running QuitScene a second time when it is
        // called directly.
        CancelInvoke("QuitScene");
        gamePaused = false;
        quitCalled = false;

        OptionMenu.Instance.gameData.scenesFinished[currentScene] = true;
        // When skipping, the follow-up scene is also marked finished, and the branch below does
        // not start it.
        if (skipScene && currentSceneData.followUpScene != -1)
        {
            OptionMenu.Instance.gameData.scenesFinished[currentSceneData.followUpScene] = true;
        } 
        if (currentSceneData.preFinalScene && fromParc)
        {
            OptionMenu.Instance.gameData.parcDestroyed = true;
        }
        // After a final scene outside the park, the overlay is reset and audio stopped, but flow
        // continues to the follow-up or chapter menu below.
        if(currentSceneData.isFinalScene && !fromParc)
        {
            LeanTween.cancel(UI.vignetteView.neilBackgroundImage.gameObject);
            UI.vignetteView.neilBackgroundImage.gameObject.SetActive(false);
            UI.vignetteView.neilBackgroundImage.rectTransform.position = inkManager.neilBasePosition;
            StopSoundsAndMusic();
        }
        // After a final scene reached from the park, credits open, and the method fades in and
        // returns before skipScene is cleared.
        if (currentSceneData.isFinalScene && fromParc)
        {
            LeanTween.cancel(UI.vignetteView.neilBackgroundImage.gameObject);
            UI.vignetteView.neilBackgroundImage.gameObject.SetActive(false);
            UI.vignetteView.neilBackgroundImage.rectTransform.position = inkManager.neilBasePosition;
            UI.OpenCredits(false); // credits
            UI.FadeScreen(false);
            return;
        }
        else if (currentSceneData.followUpScene != -1 && !skipScene)
            SelectChapter(currentSceneData.followUpScene);
        else
        {
            if (fromParc)
                UI.GoToState("interscene");
            else
                UI.GoToState("chapterSelection");
        }

        skipScene = false;
        UI.FadeScreen(false);
    }
    #endregion
    void Update()
    {
        // GUIManager is looked up again whenever the reference is null.
        if (UI == null)
        {
            UI = FindObjectOfType<GUIManager>();
        }
        
        if(OptionMenu.Instance.baseSettings.festimode && quitCalled==false)
        {
            if(UI.IsInState("park") || UI.IsInState("vignette"))
            {
                // inactivityTime uses scaled time, so it does not grow while SetGamePaused holds
                // timeScale at 0.
                inactivityTime += Time.deltaTime;

                if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetAxisRaw("Mouse X") != 0 || Input.GetAxisRaw("Mouse Y") != 0 ||
                   Input.GetAxisRaw("Horizontal") != 0 || Input.GetAxisRaw("Vertical") != 0 || Input.GetButtonDown("Submit") || Input.GetButtonDown("Cancel"))
                    inactivityTime = 0;

                // Pressing R forces the reset. For example, minuteOfInactivity 3 means 180 seconds
                // without input.
                if (Input.GetKeyDown(KeyCode.R) || inactivityTime > (OptionMenu.Instance.baseSettings.minuteOfInactivity * 60))
                {

                    quitCalled = true;
                    // Pending invokes and coroutines on this object, such as QuitScene,
                    // ReleaseInput or a waiting StartDay, are cleared before going to the menu.
                    CancelInvoke();
                    StopAllCoroutines();

                    // Park tutorial, advisor and overlay UI are closed so the park is left in its
                    // HUD state.
                    if (UI.IsInState("park"))
                    {
                        ParcManager.Instance.inTuto = false;
                        ParcManager.Instance.inAdvisorEvent = false;
                        ParcManager.Instance.parcUI.IDCard.gameObject.SetActive(false);
                        if (ParcManager.Instance.state == Parc_State.ADVISOR)
                        {
                            ParcManager.Instance.LastStep();
                            ParcManager.Instance.HideAdvisor();
                        }
                        ParcManager.Instance.parcUI.ReturnToHud();
                        ParcManager.Instance.parcUI.validationUI.gameObject.SetActive(false);

                    }
                    inactivityTime = 0;
                    OptionMenu.Instance.RevertToDefaultSettings();
                    PrepareReturnToMenu();
                }
            }
        }
    }

    public void LockInput()
    {
        // Each call restarts the 0.2 s window, so repeated calls extend the lock from the latest
        // call.
        CancelInvoke("ReleaseInput");
        lockInput = true;
        Invoke("ReleaseInput", 0.2f);
    }

    void ReleaseInput()
    {
        CancelInvoke("ReleaseInput");
        lockInput = false;
    }

    public int GetCharacterSlotIDInScene(string characterName, int sceneID)
    {
        // Returns the index of the first character whose Name matches, or -1 with an error logged.
        int res = -1;
        SceneData s = GetSceneWithID(sceneID);
        for (int i = 0; i < s.characters.Length; i++)
        {
            if (s.characters[i].Name == characterName)
            {
                res = i;
                break;
            }
        }
        if (res < 0)
            Debug.LogError("Retrieving data for a character (" + characterName + ") who is not in the scene (" + sceneID + ")");
        return res;
    }

    public int GetCurrentCharacterSlotID(string characterName)
    {
        return GetCharacterSlotIDInScene(characterName, currentScene);
    }

    public CharacterData GetCurrentCharacterData(string characterName)
    {
        return GetCharacterDataInScene(characterName, currentScene);
    }

    public CharacterData GetCharacterDataInScene(string characterName, int sceneID)
    {
        int id = GetCharacterSlotIDInScene(characterName, sceneID);

        if (id < 0)
            return null;

        return GetSceneWithID(sceneID).characters[id];
    }

    public int GetCurrentCharacterState(string characterName)
    {
        int id = GetCurrentCharacterSlotID(characterName);

        // An unknown character falls back to the state of slot 0.
        if (id < 0)
            return characters_state[0];

        return characters_state[id];
    }

    public SceneData GetSceneWithID(int id)
    {
        // Only scenelist is searched; sceneListDemo is not. The first scene with a matching
        // sceneID wins, otherwise null is returned and an error logged.
        foreach (SceneData s in Instance.scenelist)
        {
            if (s.sceneID == id)
            {
                return s;
            }
        }
        Debug.LogError("Couldn't find a scene with id " + id);
        return null;
    }

    public SceneData GetSceneWithFollowUp(int id)
    {
        // Finds the first scene whose followUpScene equals id, that is, the scene leading into id,
        // or null without logging.
        foreach (SceneData s in Instance.scenelist)
        {
            if (s.followUpScene == id)
            {
                return s;
            }
        }
        return null;
    }

    public void SetGamePaused(bool state)
    {
        //utiliser pour la pause
        gamePaused = state;
        // A timeScale of 0 also freezes scaled-time waits and Invoke calls started elsewhere.
        Time.timeScale = state ? 0 : 1;
    }

    public void OpenPause()
    {
        SetGamePaused(true);

        if (UI.IsInState("park"))
        {

            // In the park, the HUD buttons and custom cursor are hidden while the pause menu is
            // shown.
            UI.parcUI.EnableHUDButton(false);
            UI.parcUI.cursor.gameObject.SetActive(false);
        }
        UI.OpenPauseMenu();
    }

    public void SkipScene()
    {
        inkManager.OnSceneSkipped();
        // skipScene must be set before PrepareQuitScene, so that the delayed QuitScene marks the
        // follow-up finished and does not start it.
        skipScene = true;
        StopSoundsAndMusic();
        PrepareQuitScene();
        LockInput();
    }

    public float GetMessageDuration(string message)
    { 
        float readingSpeed = 0;
        int stringLenght = message.Length;
        Debug.Log("string lenght : " + stringLenght);
        // Duration is the text length multiplied by the auto text speed, raised to a minimum
        // chosen by dialogAutoSpeed. For example, 40 characters at 0.05 gives 2 s, and a minimum
        // of 3 makes it 3 s.
        readingSpeed = stringLenght * OptionMenu.Instance.GetAutoTextSpeed();

        // dialogAutoSpeed values 1 and 2 select entries 1 and 2; any other value keeps entry 0.
        float minTime = OptionMenu.Instance.baseSettings.MinimumSentanceTime[0];
        if (OptionMenu.Instance.gameData.dialogAutoSpeed == 1)
        {
            minTime = OptionMenu.Instance.baseSettings.MinimumSentanceTime[1];
        }
        if (OptionMenu.Instance.gameData.dialogAutoSpeed == 2)
        {
            minTime = OptionMenu.Instance.baseSettings.MinimumSentanceTime[2];
        }
        if (readingSpeed < minTime)
        {
            readingSpeed = minTime;
        }
        return readingSpeed;
    }

    public void PrepareReturnToMenu()
    {
        inkManager.CancelEvents();
        StopSoundsAndMusic();
        Time.timeScale = 1;
        UI.FadeScreen(true);
        // Leaves 1.2 s of scaled time for the fade before ReturnToMenu runs.
        Invoke("ReturnToMenu", 1.0f + 0.2f);
    }

    public void ReturnToMenu()
    {
        UI.GoToState("mainMenu");
        UI.FadeScreen(false);
        gamePaused = false;
        Time.timeScale = 1;
        // quitCalled is only cleared here in festimode.
        if (OptionMenu.Instance.baseSettings.festimode)
        {
            quitCalled = false;
        }
        // Saved data and settings are loaded again after the menu state is set.
        OptionMenu.Instance.Load();
    }

    #region ParcInitialisation
    public void PrepareNewDay()
    {
        StartCoroutine("NewDay");
    }

    public IEnumerator NewDay()
    {
        // Waits one frame at a time until the park scene has created its ParcManager.
        while (ParcManager.Instance==null)
        {
            yield return null;
        }

        ParcManager.Instance.NewDay();
    }

    public void PrepareStartDay()
    {
        StartCoroutine("StartDay");
    }

    public IEnumerator StartDay()
    {
        while (ParcManager.Instance == null)
        {
            yield return null;
        }

        if (UI.orcoParcLoadingView.gameObject.activeSelf)
        {
            yield return new WaitForSeconds(1); //au cas où la scene démarre avant la fin du fade loading.
        }

        UI.orcoParcLoadingView.gameObject.SetActive(false);
        // Marks the loading view as seen before the day starts.
        UI.orcoParcLoadingView.seen = true;
        ParcManager.Instance.StartDay();
    }
    #endregion
}
