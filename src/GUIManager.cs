/*
 * Drives the game's screen flow. Awake registers each named screen with a MenuStateMachine,
 * together with the states it may move to, and Start fades in from black and begins at the splash
 * screen. Other code changes screens through GoToState, or through FadeToState, which hides the
 * switch behind a fade to black and back. A shared CanvasGroup covers the screen during fades and
 * blocks clicks and navigation until it has cleared. The class also converts positions between
 * canvas space and the park camera's world space, and switches the top view between mouse and
 * gamepad controls as input arrives.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GUIManager : MonoBehaviour
{
    MenuStateMachine msm;

    [Header("Views")]
    public UIView parkView;
    public MainMenuView mainMenuView;
    public ChapterSelectionView chapterSelectionView;
    public VignetteView vignetteView;
    public SettingsView settingsView;
    public IntersceneView intersceneView;
    public EndScreenView endScreenView;
    public JournalView journalView;
    public CreditsView creditsView;
    public ContentWarningView contentWarningView;
    public ConfirmPromptView confirmPromptView;
    public ExergueView exergueView;
    public ComputerIntroView computerIntroView;
    public OrcoParcLoadingView orcoParcLoadingView;
    public PauseView pauseView;
    public SplashScreenView splashScreenView;

    [HideInInspector]
    public RectTransform canvasTransform;
    [HideInInspector]
    public Vector2 baseResolution;
    
    


    public CanvasGroup fadePlane;

    public AudioClip clicSFX;
    public AudioClip[] hoverSounds;

    /// <summary>
    /// True whenever the plane is visible at all, including while it stays fully black.
    /// </summary>
    public bool isFading => fadePlane.alpha > 0;


    [Header("Parc UI")]
    public ParcUIManager parcUI;


    private void Awake() 
    {
        msm = GetComponent<MenuStateMachine>();
        

        // The array names the states reachable from this one; "vignette" lists itself so one
        // vignette can lead straight to another.
        msm.AddState(new MSMState("splashScreen", new string[] { "mainMenu" }, splashScreenView));
        msm.AddState(new MSMState("mainMenu", new string[] { "exergue", "chapterSelection", "park", "credits" }, mainMenuView));
        msm.AddState(new MSMState("exergue", new string[] { "computerIntro" }, exergueView));
        msm.AddState(new MSMState("computerIntro", new string[] { "orcoLoading" }, computerIntroView));
        msm.AddState(new MSMState("orcoLoading", new string[] { "park" }, orcoParcLoadingView));
        msm.AddState(new MSMState("chapterSelection", new string[] { "vignette", "mainMenu" }, chapterSelectionView));
        msm.AddState(new MSMState("park", new string[] { "mainMenu", "vignette" }, parkView));
        msm.AddState(new MSMState("vignette", new string[] { "chapterSelection", "interscene", "credits", "mainMenu", "vignette" }, vignetteView));
        msm.AddState(new MSMState("interscene", new string[] { "park" }, intersceneView));
        msm.AddState(new MSMState("credits", new string[] { "mainMenu", "endScreen"}, creditsView));
        msm.AddState(new MSMState("endScreen", new string[] { "mainMenu" }, endScreenView));

        

        // The cast requires this component to sit on a RectTransform, the canvas root.
        canvasTransform = (RectTransform)transform;

        // The CanvasScaler reference resolution is the canvas size that the two coordinate
        // conversions scale against.
        baseResolution = GetComponent<CanvasScaler>().referenceResolution;
        
    }

    private void Start() 
    {
        // Alpha is forced to 1 first so the first frame is black and the fade below tweens from
        // full cover to clear.
        fadePlane.alpha = 1;
        FadeScreen(false, 1);

        if (GameManager.Instance != null)
            GameManager.Instance.UI = this;

        msm.Init("splashScreen");
        
        // In the demo build, the demo scene list replaces the full one.
        if(OptionMenu.Instance.baseSettings.isSteamDemo)
            GameManager.Instance.scenelist = GameManager.Instance.sceneListDemo;    
    }

    public void GoToState(string stateName) 
    {
        msm.Goto(stateName);  
    }
    public void FadeToState(string stateName) 
    {
        // The state changes only once the screen is fully black, then fades back in over another
        // second, so the whole call takes about two seconds.
        FadeScreen(true, 1, ()=> {
            GoToState(stateName);
            FadeScreen(false, 1);
        });  
    }

    public bool IsInState(string stateName) 
    {
        return msm.IsInState(stateName);    
    }

    public void DeselectAll() => EventSystem.current.SetSelectedGameObject(null);

    public void FadeScreen(bool fadeToBlack, float duration = 1, System.Action onComplete = null) 
    {
        float from = fadeToBlack ? 0f : 1;
        float to = fadeToBlack ? 1f : 0;
        
        // Input is cut as soon as a fade to black starts.
        if(fadeToBlack) {
            fadePlane.blocksRaycasts = true;
            EventSystem.current.sendNavigationEvents = false;
        }

        LeanTween.value(fadePlane.gameObject, (float alpha)=> {
            fadePlane.alpha = alpha;
        }, from, to, duration).setOnComplete(()=> {
            // Raycasts and navigation come back only when a fade-out completes, so input stays
            // blocked for the whole fade-out, and onComplete runs after they are restored.
            if(!fadeToBlack) {
                fadePlane.blocksRaycasts = false;
                EventSystem.current.sendNavigationEvents = true;
            }
            if(onComplete != null)
                onComplete();
        });   
    }

    public Vector2 GetMousePos() 
    {
        Vector2 pos = Input.mousePosition;
        // Clamping keeps a cursor outside the window at the nearest screen edge.
        pos.x = Mathf.Clamp(pos.x, 0, Screen.width);
        pos.y = Mathf.Clamp(pos.y, 0, Screen.height);
        return pos;
    }

    public Vector2 CanvasPositionToWorldPosition(Vector2 pos) 
    {
        var pp = ParcCameraManager.Instance.GetComponent<UnityEngine.Experimental.Rendering.Universal.PixelPerfectCamera>();
        // Example: a camera reference of 320x180 against a canvas base of 1920x1080 gives a scale
        // of 1/6, and with 16 assets PPU a canvas x of 960 becomes 960 / 6 / 16 = 10 world units
        // before the camera offset is added.
        var camResolution = new Vector2(pp.refResolutionX / baseResolution.x, pp.refResolutionY / baseResolution.y);
        float assetsPPU = 1.0f / pp.assetsPPU;
        float worldPosX = pos.x * camResolution.x * assetsPPU;
        float worldPosY = pos.y * camResolution.y * assetsPPU;
        return new Vector2(worldPosX, worldPosY) + (Vector2)pp.transform.position;
    }
    public Vector2 WorldPositionToCanvasPosition(Vector2 pos) 
    {
        var pp = ParcCameraManager.Instance.GetComponent<UnityEngine.Experimental.Rendering.Universal.PixelPerfectCamera>();
        float assetsPPU = pp.assetsPPU;
        // Inverse of CanvasPositionToWorldPosition: the camera offset is removed first, then 10
        // world units map back to 10 * 16 * 6 = 960.
        var camResolution = new Vector2(baseResolution.x / pp.refResolutionX, baseResolution.y / pp.refResolutionY);
        pos -= (Vector2)pp.transform.position;
        float cPosX = pos.x * assetsPPU * camResolution.x;
        float cPosY = pos.y * assetsPPU * camResolution.y;
        return new Vector2(cPosX, cPosY);
    }

    public void Update() 
    {
        // Any mouse movement switches to mouse controls, and any axis or arrow-key input switches
        // to gamepad controls; only the view on top of UIView.activeStack is told.
        if(GameManager.usingGamepad) {
            if(Input.GetAxisRaw("Mouse X") != 0 || Input.GetAxisRaw("Mouse Y") != 0) {
                GameManager.usingGamepad = false;

                UIView.activeStack.Peek().SwitchControlScheme(false);
            }    
        }
        else {
            if(Input.GetAxisRaw("Horizontal") != 0 || Input.GetAxisRaw("Vertical") != 0 || Input.GetAxisRaw("KeyboardArrows") != 0) {
                GameManager.usingGamepad = true;

                UIView.activeStack.Peek().SwitchControlScheme(true);
            }   
        }
    }

    public void OpenPauseMenu() {
        // The pause view is told whether it was opened from the park.
        pauseView.Open(msm.IsInState("park"));
    }

    public void OpenConfirmPrompt(string promptKey, System.Action onConfirm = null, System.Action onCancel = null) {
        confirmPromptView.Open(promptKey, onConfirm, onCancel);
    }
    
    public void OpenJournal(int autoChapter = -1) {
        journalView.Open();

        if(msm.IsInState("park")) {
            // A value of -1 means no chapter was given, so the park falls back to the last
            // launched scene.
            if(autoChapter == -1) autoChapter = OptionMenu.Instance.gameData.lastLaunchedScene;
            journalView.OpenChapterWithId(autoChapter, false);
        }
        else if(msm.IsInState("vignette")) {
            // In a vignette, autoChapter is ignored and the current scene opens with the flag set
            // to true; in any other state, only the journal itself opens.
            journalView.OpenChapterWithId(GameManager.Instance.currentScene, true);
        }
    }

    public void OpenSettings() 
    {
        settingsView.Open();
    }

    public void OpenWarningMenu(string titleKey, string contentKey, string extraContentKey, System.Action onClose = null) 
    {
        contentWarningView.Open(titleKey, contentKey, extraContentKey, onClose);
    }

    public void OpenCredits(bool fromMenu) 
    {
        // The state changes before Launch, so the credits view is already the active state when it
        // starts.
        GoToState("credits");
        creditsView.Launch(fromMenu);
    }
}
