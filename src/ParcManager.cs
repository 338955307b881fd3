/*
 * Runs the island park between story chapters. A single scene-wide instance loads the saved layout
 * into attraction and decoration slots. Each day it opens with advisor dialogue, debris, visitors
 * and timed sky, water and weather events, and it routes mouse or gamepad input to HUD buttons or
 * world objects according to the current Parc_State. Dialogue goes through ShowAdvisor and the
 * static OnAdvisorFinish event, whose handlers chain tutorial steps, unlock windows and the memory
 * screen. Building an attraction leads through the camera, advisor lines and the memory screen to
 * StartMemory; NewDay then pays income, unlocks content, saves and calls StartDay.
 */
using Pathfinding;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using System;
using System.Collections.Generic;
using Wednesday.Localization;
using UnityEngine.Rendering.Universal;
using UnityEngine.Tilemaps;

public class ParcManager : MonoBehaviour
{
    public delegate void Pause();
    /// <summary>
    /// Raised when ParcAnimationPause switches the park animation off; OnResume is the matching
    /// event raised when it switches back on.
    /// </summary>
    public event Pause OnPaused;

    public delegate void Resume();
    public event Resume OnResume;

    public delegate void AdvisorCallBack();
    /// <summary>
    /// Static, so one handler list is shared by every dialogue. Most handlers clear it with = null
    /// before subscribing the next step, which stops an earlier step from firing again when the
    /// next dialogue ends. StartDay also clears it so nothing from the previous day runs.
    /// </summary>
    public static event AdvisorCallBack OnAdvisorFinish;

    /// <summary>
    /// Chooses which input branch Update takes. ChangeState also shows or hides empty slots on the
    /// way, while many methods assign the field directly and skip that side effect.
    /// </summary>
    public Parc_State state;

    /// <summary>
    /// Read on day 0: when false, the intro dialogue goes straight back to the HUD instead of
    /// starting the build tutorial. FinishTuto clears it.
    /// </summary>
    public bool showTuto = true;

    public TilePainter tileManager;
    public GameObject[] clicFXs;
    public GameObject attractionBuiltFX;
    public GameObject decoBuiltFX;
    public GameObject confettiFX;
    /// <summary>
    /// Set by the first Awake; any later copy destroys itself in Awake.
    /// </summary>
    private static ParcManager instance;

    //camera
    public Vector3 tutoCamPos = Vector3.zero;

    //slot
    public ParcSlot[] slots;
    /// <summary>
    /// The array position of each ParcSlot is its slot ID in slotSave. InitSlots walks the saved
    /// array's length, so slots needs at least that many entries.
    /// </summary>
    public DecoSlot[] decoSlots;

    //cursor
    public Vector2 mousePos;
    /// <summary>
    /// Cursor position in the UI canvas's local space. Update moves it with the mouse or gamepad
    /// and converts it to the world point mousePos, which raycasts and tile clicks use.
    /// </summary>
    public Vector2 mousePosUI;

    //tuto
    [HideInInspector] public bool inTuto = false;
    /// <summary>
    /// These flags gate input. Update refuses world clicks while inTutoCam or inTutoDeco is set,
    /// and ParcAnimationPause does nothing while any tutorial flag or advisorInBackground is set.
    /// </summary>
    [HideInInspector] public bool inTutoDeco = false;
    [HideInInspector] public bool inTutoCam = false;
    [HideInInspector] public bool inTutoWarning = false;
    [HideInInspector] public bool advisorInBackground = false;
    /// <summary>
    /// Set by GetDailyEvent on the final day. CheckUnlocks turns it into inOrcoFinal2 when it
    /// starts the second part of the ending dialogue. While inOrcoFinal2 is set, ChangeState keeps
    /// the empty slots visible after placement ends.
    /// </summary>
    [HideInInspector] public bool inOrcoFinal = false;
    [HideInInspector] public bool inOrcoFinal2 = false;

    //advisor 
    public AdvisorData advisorData; // contient toutes les tirades et regles de affichages de l'advisor 

    /// <summary>
    /// Progress through whichever tutorial is running. The build tutorial moves through 1 to 5, and
    /// its step methods return early unless the previous value is set, so a repeated UI call cannot
    /// skip ahead. The deco tutorial reuses it from 0.
    /// </summary>
    private int tutoStep = 0;
    /// <summary>
    /// Held only on this instance and never saved, so the trigger-warning tutorial runs at most
    /// once while this park is loaded.
    /// </summary>
    private bool tutoWarningDone = false;
    public Transform tutoParcPos;
    public Transform tutoBuildCamPos;

    /// <summary>
    /// Set during the day-0 intro so that each advisor line shows the mouse hint after 2 s.
    /// TutoStep1 clears it.
    /// </summary>
    [HideInInspector] public bool inTutoMouse = false;
    [HideInInspector] public bool inAdvisorEvent = false;


    //settings
    [Header("Parc variable")]
    public AttractionData[] attractionDatas;
    [Header("Parc variable")]
    public AttractionData[] attractionDatasDemo;
    /// <summary>
    /// Unlocked attractions that are not yet placed in a slot, rebuilt by GenerateAttractionList.
    /// currentChoice indexes into this list.
    /// </summary>
    public List<AttractionData> attractionsAvailable;

    public DecoData[] decorationDatas;
    /// <summary>
    /// Rebuilt from decoUnlockSave by GenerateDecorationList, and appended to by NewDay.
    /// currentDecoChoice indexes into this list.
    /// </summary>
    public List<DecoData> decorationDatasAvailable;

    //values
    [HideInInspector] public int currentChoice = 0;
    /// <summary>
    /// Slot of the most recently built attraction. OnCameraLookSlot and PrepareMemoryScreen read it
    /// after the build.
    /// </summary>
    [HideInInspector] public int currentSlot = 0;
    [HideInInspector] public int currentDecoChoice = 0;

    /// <summary>
    /// Kept within 0..100 by UpdateSatisfactionVisitors, or fixed at 95 once the park is destroyed.
    /// </summary>
    [HideInInspector] public int satisfactionValue = 0;
    /// <summary>
    /// Sum of the penalties of waste debris on the beach, recomputed by UpdateDebrisMalusValue and
    /// subtracted from satisfaction.
    /// </summary>
    [HideInInspector] public int satisfactionModifier = 0;
    /// <summary>
    /// True only while an advisor line is displayed. It is cleared as soon as the bubble hides, so
    /// a click during the 0.5 s gap before the next line cannot advance twice.
    /// </summary>
    private bool canSkipAdvisor = false;
    private bool advisorAppearedLeft = false;

    /// <summary>
    /// While set, right click or Cancel during placement or the focus window does not return to the
    /// HUD.
    /// </summary>
    [HideInInspector] public bool lockOtherSlotClic = false;
    /// <summary>
    /// Set when the memory screen opens after a build and cleared by StartMemory. While it is set,
    /// Update routes clicks to the memory button and skips the other HUD buttons.
    /// </summary>
    [HideInInspector] public bool memoryMenuOpen = false;

    //UI
    public ParcUIManager parcUI;
    /// <summary>
    /// Localization keys of the dialogue in progress. currentAdvisorState is the index of the shown
    /// line and starts at -1 before the first one.
    /// </summary>
    public List<string> currentAdvisorLines;
    private int currentAdvisorState;

    /// <summary>
    /// Counts the lines shown during the trigger-warning tutorial. CheckNextAdvisorDialog uses it
    /// to change the selection page in step with the dialogue.
    /// </summary>
    private int tutoWarningStep;

    public GameObject ponton;

    /// <summary>
    /// Queues for the unlock windows, filled by NewDay or GetDailyEvent. CheckUnlocks takes one
    /// entry from the front of a queue per call.
    /// </summary>
    [HideInInspector] public List<AttractionData> unlockedAttraction;
    [HideInInspector] public List<DecoData> unlockedDecoration;


    //anims
    public RuntimeAnimatorController finalConstructionAnim;

    //AUDIO
    [Header("Audio")]
    public AudioClip[] parcMusics;
    public AudioClip[] clicWaterSounds;
    public AudioClip[] clicUISounds;
    public AudioClip[] clicSandSounds;
    public AudioClip[] arrowSounds;
    public AudioClip[] advisorVoice;
    public AudioClip[] hoverSounds;
    public AudioClip advisorAppearSound;
    public AudioClip advisorDisapearSound;
    public AudioClip mistakeSound;
    public AudioClip attractionBuiltSound;
    public AudioClip moneySound;
    public AudioClip yesSound;
    public AudioClip drumrollSound;

    //DEBRIS
    public GameObject debrisPrefab;
    public DebrisData[] allDebris;
    /// <summary>
    /// Debris currently on the beach. Its tile positions keep new debris off occupied cells, and
    /// SaveDebris writes it to the save.
    /// </summary>
    [HideInInspector] public List<InteractiveObject> debrisInstances;
    /// <summary>
    /// Set after an attraction is built, so clicks on debris are ignored until the next StartDay
    /// clears it.
    /// </summary>
    [HideInInspector] public bool lockDebris = false;
    /// <summary>
    /// Weighted bag from GenerateDebrisPercentageList: entries repeat in proportion to their spawn
    /// percentage, so a uniform draw favours common debris.
    /// </summary>
    private List<DebrisData> randomDebrisList;
    /// <summary>
    /// Beach debris, visitors and events are generated only on days from beginingDay up to, but not
    /// including, endingDay.
    /// </summary>
    [Header("Debris")] public int beginingDay = 1;

    /// <summary>
    /// At most one sky event and one water event exist at a time. HandleEvent reads these fields to
    /// skip a kind that is already present.
    /// </summary>
    [HideInInspector] public InteractiveObject skyEventInstance;
    [HideInInspector] public InteractiveObject waterEventInstance;
    /// <summary>
    /// Hidden from the Inspector, so the default of 100 set here applies. Reaching this day runs
    /// the final-day branch of GetDailyEvent, and EraseIsland moves currentDay straight to it.
    /// </summary>
    [HideInInspector] public int endingDay = 100;
    public DebrisData[] skyEvents;
    public DebrisData[] waterEvents;
    public DebrisData[] meteoEvents;
    private List<DebrisData> randomEventWaterlist;
    private List<DebrisData> randomEventSkyList;
    private List<DebrisData> randomEventMeteoList;
    /// <summary>
    /// Kind of the last spawned event. HandleEvent avoids spawning the same kind twice in a row.
    /// </summary>
    private EventType lastEventType = EventType.NONE;
    public List<InteractiveObject> meteoEventInstances;
    /// <summary>
    /// -1 means no slot is locked. Otherwise the slot is the newly built one, which GetRandomSlot
    /// leaves out until GenerateVisitors resets it.
    /// </summary>
    private int lockedSlotID = -1;

    //visitors
    [Header("Visitors")]
    public GameObject visitorPrefab;
    public List<Visitor> visitorInstances;

    /// <summary>
    /// Flipped by ParcAnimationPause. HandleEvent spawns nothing while it is true.
    /// </summary>
    [HideInInspector] public bool parcAnimationPaused;

    public static ParcManager Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// A second ParcManager destroys its whole GameObject, not just the component, and returns
    /// before it can replace the stored instance.
    /// </summary>
    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
    }

    private void Start()
    {
        parcUI = GameManager.Instance.UI.parcUI;
        parcUI.InitUI();
        parcUI.tutoCamArrow.gameObject.SetActive(false);
        parcUI.tutoBuildArrow.gameObject.SetActive(false);
        parcUI.tutoDecoArrow.gameObject.SetActive(false);
        parcUI.tutoWarningArrow.gameObject.SetActive(false);

        //set demo attractions
        if (OptionMenu.Instance.baseSettings.isSteamDemo)
        {
            // Swapped before InitSave, so a new save is built from the demo attraction set and
            // every later lookup uses the same array.
            attractionDatas = attractionDatasDemo;
        }

        // Runs only for a fresh save. It resets the day to 0 and writes the slot and unlock arrays
        // that InitSlots reads next.
        if (!OptionMenu.Instance.gameData.parcInited)
        {
            InitSave(false);
        }

        InitSlots();
        parcUI.memoryButton.gameObject.SetActive(false);
        // These lists are created here and not in StartDay, so StartDay relies on Start having run
        // first.
        debrisInstances = new List<InteractiveObject>();
        meteoEventInstances = new List<InteractiveObject>();
    }

    public void StartDay()
    {
        // Drops advisor callbacks left from the previous day before GetDailyEvent subscribes new
        // ones.
        OnAdvisorFinish = null;
        lockDebris = false;
        currentSlot = 0;

        // Day 0 builds the island tiles from the occupied slots and saves them; every later day
        // reloads the saved map.
        if (OptionMenu.Instance.gameData.currentDay == 0)
        {
            GenerateLand();
        }
        else
        {
            tileManager.LoadIslandMap();
        }

        tileManager.GetSeaPosition();


        DisplayEmptySlots(false);
        DisplayDecoEmptySlots(false);

        // LoadDebris also rebuilds the weighted debris and event lists that GenerateDailyItems and
        // HandleEvent draw from, which is why it runs before GetDailyEvent.
        LoadDebris();
        GetDailyEvent();
        // The advisor's first line is formatted with attractionsAvailable.Count only after a tween
        // or an Invoke, so this list is rebuilt before that line reads it.
        GenerateAttractionList();
        GenerateDecorationList();
        AudioManager.Instance.StopAllCoroutines();
        // Music starts 0.1 s later, after AudioManager's coroutines are stopped. The satisfaction
        // refresh and its gauge effect follow at 0.5 s.
        Invoke("InitParcMusic", 0.1f);
        Invoke("DelayValue", 0.5f);
        parcUI.ReturnToHud();
    }

    public void ParcAnimationPause()
    {
        // Ignored while any tutorial or a background advisor is active, so the tutorial flow
        // cannot be paused halfway.
        if (inTuto || inTutoCam || advisorInBackground || inTutoDeco || inTutoWarning || inTutoWarning || inTutoMouse)
        {
            return;
        }

        parcAnimationPaused = !parcAnimationPaused;

        if (parcAnimationPaused)
        {
            OnPaused();
        }
        else
        {
            OnResume();
        }

        // Stops or restarts the pier animator in step with the pause flag.
        ponton.GetComponent<Animator>().enabled = !parcAnimationPaused;

        Debug.Log("pause");
        // The first pause on a save shows an explanation. The flag is stored in gameData, so the
        // explanation does not repeat.
        if (!OptionMenu.Instance.gameData.tutoPauseSeen)
        {
            ParcManager.Instance.ShowAdvisor(advisorData.tutoPause, "");
            OptionMenu.Instance.gameData.tutoPauseSeen = true;
        }

        // Timed events exist from day 3. Pausing cancels the pending HandleEvent, and resuming
        // schedules a new one 5 to 10 s later through OnEventEnd.
        if (OptionMenu.Instance.gameData.currentDay >= 3)
        {
            if (parcAnimationPaused)
            {
                CancelInvoke("HandleEvent");
            }
            else
            {
                OnEventEnd();
            }
        }

        parcUI.PressEffectOnPauseButton();
    }

    public void InitParcMusic()
    {
        AudioManager.Instance.StopMusic();
        AudioManager.Instance.parcIntroSource.Stop();
        AudioManager.Instance.parcLoopSource.Stop();

        AudioManager.Instance.parcIntroSource.clip = parcMusics[0];
        AudioManager.Instance.parcLoopSource.clip = parcMusics[1];

        AudioManager.Instance.parcIntroSource.volume = OptionMenu.Instance.gameData.musicVolume;
        AudioManager.Instance.parcLoopSource.volume = OptionMenu.Instance.gameData.musicVolume;

        // Intro length in seconds is samples divided by sample rate; for example, 441000 samples
        // at 44100 Hz gives 10 s. The loop is scheduled on the audio DSP clock at that offset so
        // it starts exactly when the intro ends. parcMusics must hold the intro at index 0 and the
        // loop at index 1.
        float introDuration = (float)parcMusics[0].samples / (float)parcMusics[0].frequency;
        AudioManager.Instance.parcLoopSource.PlayScheduled(AudioSettings.dspTime + introDuration);
        AudioManager.Instance.parcIntroSource.Play();
    }

    public void GetDailyEvent()
    {
        // Each day value picks one dialogue plus the OnAdvisorFinish handler that runs when it
        // ends. Days 5 to 20 speak only if their line set exists. Any day left without a handler
        // falls through to the direct CheckUnlocks call further down.
        int day = OptionMenu.Instance.gameData.currentDay;

        // Day 0 hides the pause and journal buttons. The intro then either returns to the HUD or,
        // with showTuto set, starts the build tutorial with the mouse hint.
        if (day == 0)
        {
            ShowAdvisor(advisorData.introTutoSteps, "");
            if (!showTuto)
            {
                OnAdvisorFinish += CallBackUI;
            }
            else
            {
                inTutoMouse = true;
                OnAdvisorFinish += TutoStep1;
            }
            parcUI.pauseButton.gameObject.SetActive(false);
            parcUI.journalButton.gameObject.SetActive(false);

            // Starts the camera on slot 0, the only slot open for building on an empty island.
            ParcCameraManager.Instance.transform.position = slots[0].transform.position;
        }
        if (day == 1)
        {
            ShowAdvisor(advisorData.backToParcTutoSteps, "");
            OnAdvisorFinish += CheckUnlocks;
            parcUI.pauseButton.gameObject.SetActive(true);
            parcUI.journalButton.gameObject.SetActive(true);
        }
        if (day == 2)
        {
            ShowAdvisor(advisorData.attractionBuilt2, "");
            OnAdvisorFinish += TutoCamStep1;
            Debug.Log("tuto camera day");
            // The camera tutorial day moves the camera to tutoParcPos. Update ends the tutorial
            // once the camera has been moved down to tutoCamPos.y.
            ParcCameraManager.Instance.transform.position = tutoParcPos.position;
            inTutoCam = true;
        }
        if (day == 3)
        {
            ShowAdvisor(advisorData.attractionBuilt3, "");
            OnAdvisorFinish += CheckUnlocks;
        }
        if (day == 4)
        {
            // On the demo build, day 4 shows the closing text and EndDemo then deletes the save.
            if (OptionMenu.Instance.baseSettings.isSteamDemo)
            {
                ShowAdvisor(advisorData.endDemoTxt, "");
                OnAdvisorFinish += EndDemo;
            }
            else
            {
                ShowAdvisor(advisorData.attractionBuilt4, "");
                OnAdvisorFinish += CheckUnlocks;
                Debug.Log("day of deco tuto");
                // Replaces the queue NewDay filled, so the deco tutorial day shows exactly the
                // first two decorations in its unlock windows.
                unlockedDecoration = new List<DecoData>();
                unlockedDecoration.Add(decorationDatas[0]);
                unlockedDecoration.Add(decorationDatas[1]);

                inTutoDeco = true;
                // tutoStep restarts for the deco tutorial, which CheckUnlocks starts once the
                // unlock windows are done.
                tutoStep = 0;
            }
        }
        if (day == 5)
        {
            if (advisorData.attractionBuilt5 != null)
            {
                ShowAdvisor(advisorData.attractionBuilt5, "");
                OnAdvisorFinish += CheckUnlocks;
            }
        }
        if (day == 6)
        {
            if (advisorData.attractionBuilt6 != null)
            {
                ShowAdvisor(advisorData.attractionBuilt6, "");
                OnAdvisorFinish += CheckUnlocks;
            }
        }
        if (day == 7)
        {
            if (advisorData.attractionBuilt7 != null)
            {
                ShowAdvisor(advisorData.attractionBuilt7, "");
                OnAdvisorFinish += CheckUnlocks;
            }
        }
        if (day == 8)
        {
            if (advisorData.attractionBuilt8 != null)
            {
                ShowAdvisor(advisorData.attractionBuilt8, "");
                OnAdvisorFinish += CheckUnlocks;
            }
        }
        if (day == 9)
        {
            if (advisorData.attractionBuilt9 != null)
            {
                ShowAdvisor(advisorData.attractionBuilt9, "");
                OnAdvisorFinish += CheckUnlocks;
            }
        }
        if (day == 10)
        {
            if (advisorData.attractionBuilt10 != null)
            {
                ShowAdvisor(advisorData.attractionBuilt10, "");
                OnAdvisorFinish += CheckUnlocks;
            }
        }
        if (day == 11)
        {
            if (advisorData.attractionBuilt11 != null)
            {
                ShowAdvisor(advisorData.attractionBuilt11, "");
                OnAdvisorFinish += CheckUnlocks;
            }
        }
        if (day == 12)
        {
            if (advisorData.attractionBuilt12 != null)
            {
                ShowAdvisor(advisorData.attractionBuilt12, "");
                OnAdvisorFinish += CheckUnlocks;
            }
        }
        if (day == 13)
        {
            if (advisorData.attractionBuilt13 != null)
            {
                ShowAdvisor(advisorData.attractionBuilt13, "");
                OnAdvisorFinish += CheckUnlocks;
            }
        }
        if (day == 14)
        {
            if (advisorData.attractionBuilt14 != null)
            {
                ShowAdvisor(advisorData.attractionBuilt14, "");
                OnAdvisorFinish += CheckUnlocks;
            }
        }
        if (day == 15)
        {
            if (advisorData.attractionBuilt15 != null)
            {
                ShowAdvisor(advisorData.attractionBuilt15, "");
                OnAdvisorFinish += CheckUnlocks;
            }
        }
        if (day == 16)
        {
            if (advisorData.attractionBuilt16 != null)
            {
                ShowAdvisor(advisorData.attractionBuilt16, "");
                OnAdvisorFinish += CheckUnlocks;
            }
        }
        if (day == 17)
        {
            if (advisorData.attractionBuilt17 != null)
            {
                ShowAdvisor(advisorData.attractionBuilt17, "");
                OnAdvisorFinish += CheckUnlocks;
            }
        }
        if (day == 18)
        {
            if (advisorData.attractionBuilt18 != null)
            {
                ShowAdvisor(advisorData.attractionBuilt18, "");
                OnAdvisorFinish += CheckUnlocks;
            }
        }
        if (day == 19)
        {
            if (advisorData.attractionBuilt19 != null)
            {
                ShowAdvisor(advisorData.attractionBuilt19, "");
                OnAdvisorFinish += CheckUnlocks;
            }
        }
        if (day == 20)
        {
            if (advisorData.attractionBuilt20 != null)
            {
                ShowAdvisor(advisorData.attractionBuilt20, "");
                OnAdvisorFinish += CheckUnlocks;
            }
        }
        if (day >= endingDay)
        {
            // From endingDay on, the pier is removed and slot 0's hitbox takes slot 1's size with
            // an offset of (0, 1). The decoration slots are hidden, and attractionDatas[17]
            // becomes the only queued unlock.
            ShowAdvisor(advisorData.beforeEndingScene, "");
            //end of the game 
            inOrcoFinal = true;
            OnAdvisorFinish += CheckUnlocks;
            Debug.Log("final day");
            ponton.gameObject.SetActive(false);
            slots[0].hitbox.offset = new Vector2(0, 1);
            slots[0].hitbox.size = new Vector2(slots[1].hitbox.size.x, slots[1].hitbox.size.y);
            parcUI.DisableDeco();
            unlockedAttraction = new List<AttractionData>();
            unlockedAttraction.Add(attractionDatas[17]);
            for (int i = 0; i < decoSlots.Length; i++)
            {
                decoSlots[i].gameObject.SetActive(false);
            }
        }

        // The decoration button stays hidden before day 5. On the day 4 tutorial, DecoTutoStep1
        // turns it on.
        if (day < 5)
        {
            parcUI.decoButton.gameObject.SetActive(false);
        }


        // Reached when no dialogue handler was attached, for example on a day past 20 and before
        // endingDay; unlocks are then shown straight away.
        if (OnAdvisorFinish == null)
        {
            CheckUnlocks();
        }
        // The system cursor is hidden because Update draws and moves parcUI.cursor instead.
        Cursor.visible = false;

        // Only days in [beginingDay, endingDay) get beach debris, visitors and events.
        if (day >= beginingDay && day < endingDay)
        {
            tileManager.GenerateBeachTileList();
            GenerateDailyItems();
            GenerateVisitors();

            if (day >= 3)
            {
                // Clears yesterday's events and starts the event timer again, from day 3 on.
                ResetEvent();
            }


            for (int i = 0; i < decoSlots.Length; i++)
            {
                decoSlots[i].DisplaySlot(true);
            }

            // FailSafeDebris runs once the debris is placed and lets each decoration slot remove
            // debris lying under it. The A* graph is rescanned half a second later so paths match
            // what now stands on the island.
            Invoke("FailSafeDebris", 0.1f);
            Invoke("UpdateAStar", 0.5f);

        }



    }

    public void FailSafeDebris()
    {
        for (int i = 0; i < decoSlots.Length; i++)
        {
            decoSlots[i].DestroyUnderDebris();
        }
    }

    public void UpdateAStar()
    {
        AstarPath.active.Scan();
    }


    public void InitSave(bool toReset = false)
    {
        // Resets progress to day 0 with no attractions or decorations, and clears saved debris.
        OptionMenu.Instance.gameData.currentDay = 0;
        OptionMenu.Instance.gameData.numberOfAttraction = 0;
        OptionMenu.Instance.gameData.numberOfDecoration = 0;

        int[] slotSaveArray = new int[slots.Length];
        for (int i = 0; i < slotSaveArray.Length; i++)
        {
            slotSaveArray[i] = -1;
        }

        // Unlock flags are indexed by attraction ID, so the array is sized from the highest ID:
        // IDs 0 to 17 give 18 entries even if some IDs are missing.
        int lastID = 0;
        foreach (AttractionData attraction in attractionDatas)
        {
            if (attraction.attractionID > lastID)
            {
                lastID = attraction.attractionID;
            }
        }

        bool[] tmpAttracionSave = new bool[lastID + 1];

        foreach (AttractionData attraction in attractionDatas)
        {
            tmpAttracionSave[attraction.attractionID] = false;

            // Attractions whose data names a slot start out built there and count toward
            // numberOfAttraction. Every attraction starts locked except the three set below.
            if (attraction.slodId != -1)
            {
                slotSaveArray[attraction.slodId] = attraction.attractionID;
                OptionMenu.Instance.gameData.numberOfAttraction++;
            }
        }
        OptionMenu.Instance.gameData.debrisID = null;
        OptionMenu.Instance.gameData.debrisPosition = null;

        // IDs 0, 1 and 3 start unlocked, so the highest attraction ID must be at least 3.
        tmpAttracionSave[0] = true;
        tmpAttracionSave[1] = true;
        tmpAttracionSave[3] = true;
        OptionMenu.Instance.gameData.slotSave = slotSaveArray;
        OptionMenu.Instance.gameData.attractionUnlockSave = tmpAttracionSave;

        OptionMenu.Instance.gameData.parcInited = true;

        // All decoration slots start empty (-1), and every decoration starts locked.
        OptionMenu.Instance.gameData.decoSlotSave = new int[decoSlots.Length];

        for (int i = 0; i < decoSlots.Length; i++)
        {
            OptionMenu.Instance.gameData.decoSlotSave[i] = -1;
        }


        OptionMenu.Instance.gameData.decoUnlockSave = new bool[decorationDatas.Length];


        for (int i = 0; i < decorationDatas.Length; i++)
        {
            OptionMenu.Instance.gameData.decoUnlockSave[i] = false;
        }

        OptionMenu.Instance.Save();

    }

    public void GenerateAttractionList()
    {
        // The list shrinks after an attraction is slotted, so currentChoice goes back to 0 rather
        // than risk pointing past the end.
        currentChoice = 0;
        attractionsAvailable = new List<AttractionData>();

        foreach (AttractionData attraction in attractionDatas)
        {
            if (OptionMenu.Instance.IsAttractionUnlocked(attraction.attractionID)
                && !OptionMenu.Instance.IsAttractionSlotted(attraction.attractionID))
            {
                attractionsAvailable.Add(attraction);
            }
        }
    }

    public void GenerateDecorationList()
    {
        decorationDatasAvailable = new List<DecoData>();

        // Index i of decoUnlockSave is the same index in decorationDatas, so both arrays must keep
        // the same length and order.
        for (int i = 0; i < OptionMenu.Instance.gameData.decoUnlockSave.Length; i++)
        {
            if (OptionMenu.Instance.gameData.decoUnlockSave[i])
            {
                decorationDatasAvailable.Add(decorationDatas[i]);
            }
        }

    }


    public void GenerateLand(ParcSlot slot = null)
    {
        // Only occupied slots add land. The map is then saved so later days can reload it through
        // LoadIslandMap.
        for (int i = 0; i < slots.Length; i++)
        {
            if (slots[i].currentAttraction != null)
            {
                tileManager.GetTilesUnderSlot(slots[i]);

                if (slots[i].currentAttraction.attractionID == 0)
                {
                    //main always has a base
                    tileManager.SecurePonton();
                }
            }
        }

        tileManager.SaveIslandMap();
        tileManager.GetSeaPosition();
    }

    public void InitSlots()
    {
        // Slot IDs come from array positions. In slotSave, -1 means empty; any other value is an
        // attraction ID looked up with GetAttractionWithID.
        for (int i = 0; i < OptionMenu.Instance.gameData.slotSave.Length; i++)
        {
            slots[i].slotID = i;
            slots[i].GetSlotPosition();
            int loadedID = OptionMenu.Instance.gameData.slotSave[i];

            if (loadedID != -1)
            {
                slots[i].SetAttraction(GetAttractionWithID(loadedID));
            }
            else
            {
                slots[i].InitSlot();
            }
        }

        for (int i = 0; i < OptionMenu.Instance.gameData.decoSlotSave.Length; i++)
        {
            decoSlots[i].slotID = i;
            int loadedID = OptionMenu.Instance.gameData.decoSlotSave[i];

            if (loadedID != -1)
            {
                // The saved value is used directly as an index into decorationDatas, while
                // OnDecoBuilt saves decoID. Each DecoData's decoID must therefore equal its
                // position in that array.
                decoSlots[i].currentDeco = decorationDatas[loadedID];
            }

            decoSlots[i].InitSlot();
        }
    }

    public void CheckUnlocks()
    {
        // Clearing first stops a handler that led here from firing again when the next dialogue
        // ends.
        OnAdvisorFinish = null;

        // Shows at most one unlock window per call, attractions before decorations, and removes
        // the shown entry from the front of its queue. Play returns to the HUD only when both
        // queues are empty.
        if (unlockedAttraction != null && unlockedAttraction.Count > 0)
        {
            parcUI.ShowUnlockWindow(unlockedAttraction[0]);
            unlockedAttraction.RemoveAt(0);

            return;
        }
        else if (unlockedDecoration != null && unlockedDecoration.Count > 0)
        {
            parcUI.ShowUnlockWindow(null, unlockedDecoration[0]);
            unlockedDecoration.RemoveAt(0);

            return;
        }

        state = Parc_State.NONE;
        parcUI.ReturnToHud();

        // After the deco tutorial day's unlock windows, the deco tutorial starts and DecoTutoStep1
        // highlights the button.
        if (inTutoDeco)
        {
            ShowAdvisor(advisorData.tutoDecoBegin, "");
            OnAdvisorFinish += DecoTutoStep1;
        }

        // Flipping inOrcoFinal to inOrcoFinal2 makes this second ending dialogue run only once.
        // Its handler, FinalBuildBlink, opens the final build.
        if (inOrcoFinal)
        {
            ShowAdvisor(advisorData.beforeEndingScenePart2, "");
            OnAdvisorFinish += FinalBuildBlink;
            inOrcoFinal = false;
            inOrcoFinal2 = true;
        }

    }

    public void CallBackUI()
    {
        OnAdvisorFinish = null;
        parcUI.ReturnToHud();
    }

    public void DisplayEmptySlots(bool enable)
    {
        // Every empty slot is hidden first. With enable, occupied slots come back together with
        // their unlockSlots, so an empty slot shows only when a built neighbour lists it.
        for (int i = 0; i < slots.Length; i++)
        {
            if (slots[i].currentAttraction == null)
            {
                slots[i].gameObject.SetActive(false);

            }
        }

        // With nothing built yet, slot 0 is the only candidate and simply follows enable.
        if (OptionMenu.Instance.gameData.numberOfAttraction == 0)
        {
            slots[0].gameObject.SetActive(enable);

            return;
        }

        if (enable)
        {
            for (int i = 0; i < slots.Length; i++)
            {
                if (slots[i].currentAttraction != null)
                {
                    slots[i].gameObject.SetActive(true);

                    for (int j = 0; j < slots[i].unlockSlots.Length; j++)
                    {
                        slots[i].unlockSlots[j].gameObject.SetActive(true);
                    }
                }
            }
        }
    }

    public void DisplayDecoEmptySlots(bool enable)
    {
        // Toggles only the sprite renderer and leaves the GameObject active. Slots that were
        // hidden as GameObjects, such as on the final day, are skipped when showing.
        for (int i = 0; i < decoSlots.Length; i++)
        {
            if (decoSlots[i].currentDeco == null)
            {
                decoSlots[i]._sRenderer.enabled = false;

            }
        }

        if (enable)
        {
            for (int i = 0; i < decoSlots.Length; i++)
            {
                if (decoSlots[i].currentDeco == null && decoSlots[i].gameObject.activeSelf)
                {
                    decoSlots[i]._sRenderer.enabled = true;
                }
            }
        }
    }

    public void ChangeState(Parc_State newState)
    {
        // Leaving PLACEMENT hides the empty slots, with two exceptions: moving to VALIDATION keeps
        // them for the confirmation step, and the final build (inOrcoFinal2) keeps them too.
        if (state == Parc_State.PLACEMENT && newState != Parc_State.PLACEMENT && newState != Parc_State.VALIDATION && !inOrcoFinal2)
        {
            DisplayEmptySlots(false);
        }

        if (state == Parc_State.DECOPLACEMENT && newState != Parc_State.DECOPLACEMENT && newState != Parc_State.VALIDATION)
        {
            DisplayDecoEmptySlots(false);
        }

        // Entering a placement state shows the matching candidate slots after the old ones have
        // been hidden.
        state = newState;

        if (state == Parc_State.PLACEMENT)
        {
            DisplayEmptySlots(true);
        }

        if (state == Parc_State.DECOPLACEMENT)
        {
            DisplayDecoEmptySlots(true);
        }

    }

    private void Update()
    {
        // Nothing is read while the park, the game or the loading view is paused, so the cursor
        // and clicks freeze in place.
        if (state == Parc_State.PAUSE || GameManager.Instance.gamePaused || GameManager.Instance.UI.orcoParcLoadingView.gameObject.activeSelf)
        {
            return;
        }
        // With a mouse, the cursor follows the pointer mapped into the UI canvas. Passing a null
        // camera maps the point as for a screen-space overlay canvas.
        if (!GameManager.usingGamepad)
        {
            Vector2 newMousePositionUI;

            RectTransformUtility.ScreenPointToLocalPointInRectangle(GameManager.Instance.UI.canvasTransform, Input.mousePosition, null, out newMousePositionUI);
            mousePosUI = newMousePositionUI;

            if (!parcUI.cursor.enabled)
            {
                parcUI.cursor.enabled = true;
            }

        }
        else
        {
            // With a gamepad, the stick axes give the direction, and a pressed d-pad button
            // overrides its axis with a full -1 or 1.
            float x = Input.GetAxisRaw("Horizontal");
            float y = Input.GetAxisRaw("Vertical");

            if (Gamepad.current != null)
            {
                if (Gamepad.current.dpad.down.isPressed)
                {
                    y = -1;
                }
                if (Gamepad.current.dpad.up.isPressed)
                {
                    y = 1;
                }

                if (Gamepad.current.dpad.left.isPressed)
                {
                    x = -1;
                }

                if (Gamepad.current.dpad.right.isPressed)
                {
                    x = 1;
                }
            }

            // Moves the drawn cursor by speed times frame time, so it covers the same distance per
            // second at any frame rate.
            mousePosUI = (Vector2)parcUI.cursor.transform.localPosition + new Vector2(x * OptionMenu.Instance.gameData.ParcCursorSpeed * Time.deltaTime, y * OptionMenu.Instance.gameData.ParcCursorSpeed * Time.deltaTime);

            // Clamped to the base resolution plus a 64-unit margin on each side. With a 1920 by
            // 1080 base, x stays within -1024..1024 and y within -604..604.
            Vector2 cursorSize = new Vector2(64, 64);
            mousePosUI = new Vector2(Mathf.Clamp(mousePosUI.x, -(GameManager.Instance.UI.baseResolution.x / 2) - cursorSize.x, (GameManager.Instance.UI.baseResolution.x / 2) + cursorSize.x),
                Mathf.Clamp(mousePosUI.y, -(GameManager.Instance.UI.baseResolution.y / 2) - cursorSize.y, (GameManager.Instance.UI.baseResolution.y / 2) + cursorSize.y));

        }

        mousePos = GameManager.Instance.UI.CanvasPositionToWorldPosition(mousePosUI);

        if (state == Parc_State.NONE || state == Parc_State.PLACEMENT || state == Parc_State.DECOPLACEMENT)
        {

            // Pause requires the pause button to be visible, so it does nothing on day 0 before
            // the tutorial shows it.
            if (Input.GetButtonDown("Pause") && !GameManager.Instance.lockInput && parcUI.pauseButton.gameObject.activeSelf)
            {
                ParcAnimationPause();
                return;
            }


            // Left clicks act on release (or a Submit press). Requiring no right-button press in
            // the same frame keeps a simultaneous right click from also counting.
            if (Input.GetMouseButtonUp(0) || Input.GetButtonDown("Submit"))
            {

                if (!GameManager.Instance.lockInput && !Input.GetMouseButtonDown(1) && ParcCameraManager.Instance.canClick)
                {

                    // HUD buttons are handled only in free play with no memory menu open. Each
                    // match ends the frame with return, so the world behind the button is not
                    // clicked as well.
                    if (!memoryMenuOpen && state != Parc_State.PLACEMENT && state != Parc_State.DECOPLACEMENT)
                    {
                        // While the focus window is open, only its OK and journal buttons, or
                        // Submit outside it, are handled here. The raycast below is skipped
                        // because it also requires the window to be closed.
                        if (parcUI.focusUI.gameObject.activeSelf)
                        {
                            if (parcUI.hoverFocusOk && parcUI.focusValidateButton.gameObject.activeSelf && parcUI.focusUI.gameObject.activeSelf)
                            {
                                parcUI.ReturnToHud();
                                parcUI.hoverFocusOk = false;
                                AudioManager.Instance.PlaySound(AudioManager.Instance.PickRandomSound(ParcManager.Instance.clicUISounds));
                                return;
                            }

                            if (parcUI.hoverFocusJournal && parcUI.focusHistoryButton.gameObject.activeSelf && parcUI.focusUI.gameObject.activeSelf)
                            {
                                parcUI.ReturnToHud();
                                parcUI.OpenJournal(parcUI.focusAttraction.sceneID);
                                parcUI.hoverFocusJournal = false;
                                return;
                            }

                            if (parcUI.focusUI.gameObject.activeInHierarchy && !parcUI.hoverFocusWindow && Input.GetButtonDown("Submit") && !GameManager.Instance.UI.contentWarningView.isTopView)
                            {
                                parcUI.ReturnToHud();
                                return;
                            }

                        }
                        else
                        {
                            // During the camera or deco tutorial, the build button only gives
                            // advice, and the click continues to the raycast below.
                            if (parcUI.hoverBuild)
                            {
                                if (inTutoCam)
                                {
                                    ParcManager.Instance.ShowAdvisor(advisorData.tutoCamFail, "");
                                }
                                else if (inTutoDeco)
                                {
                                    ShowAdvisor(advisorData.tutoDecoClick, "");
                                }
                                else
                                {
                                    parcUI.OpenBuildUI();
                                    parcUI.hoverBuild = false;
                                    return;
                                }
                            }

                            if (parcUI.hoverDeco)
                            {
                                parcUI.OpenDecoUI();
                                parcUI.hoverDeco = false;
                                return;
                            }


                            if (parcUI.pauseButton.gameObject.activeSelf && parcUI.hoverPause)
                            {
                                ParcAnimationPause();
                                parcUI.hoverPause = false;
                                return;
                            }

                            if (parcUI.hoverJournal)
                            {
                                parcUI.OpenJournal(-1);
                                parcUI.hoverJournal = false;
                                return;
                            }

                            if (parcUI.hoverSettings)
                            {
                                parcUI.OpenSettings();
                                parcUI.hoverSettings = false;
                                return;
                            }

                            // The memory button reacts only while memoryMenuOpen is set.
                            if (parcUI.hoverMemory && parcUI.memoryButton.gameObject.activeSelf && memoryMenuOpen)
                            {
                                parcUI.SelectMemory();
                                parcUI.hoverMemory = false;
                                return;
                            }
                        }

                    }

                    // A 2D raycast with a zero direction returns a collider overlapping the cursor
                    // point. Several component types on that one collider can each receive the
                    // same click.
                    RaycastHit2D raycast = Physics2D.Raycast(mousePos, Vector2.zero);

                    if (raycast.collider != null && !inTutoCam && !inTutoDeco && !parcUI.focusUI.gameObject.activeSelf)
                    {
                        ParcSlot clickedSlot = raycast.collider.gameObject.GetComponent<ParcSlot>();

                        if (clickedSlot != null)
                        {
                            clickedSlot.OnClic();
                        }

                        // Debris and other interactive objects react only in free play, and not
                        // between a build and the next StartDay.
                        if (state == Parc_State.NONE && !lockDebris)
                        {
                            InteractiveObject io = raycast.collider.gameObject.GetComponent<InteractiveObject>();
                            if (io != null)
                            {
                                io.OnClic();
                            }
                        }

                        if (state == Parc_State.NONE)
                        {
                            Visitor v = raycast.collider.gameObject.GetComponent<Visitor>();
                            if (v != null)
                            {
                                v.OnClic();
                            }
                        }

                        // A decoration slot takes the click only during decoration placement.
                        // Otherwise the click goes to the tile under it, provided no UI is hovered
                        // and no menu is open.
                        DecoSlot decoClicked = raycast.collider.gameObject.GetComponent<DecoSlot>();

                        if (decoClicked != null)
                        {
                            if (state == Parc_State.DECOPLACEMENT)
                            {
                                decoClicked.OnClic();
                            }
                            else
                            {
                                if (!parcUI.IsHovering() && !IsInMenu())
                                {
                                    tileManager.GetTileClic(mousePos);
                                }
                            }
                        }


                    }
                    else
                    {

                        // A click on empty ground goes to the tile handler under the same UI and
                        // menu conditions.
                        if (!parcUI.IsHovering() && !IsInMenu())
                        {
                            tileManager.GetTileClic(mousePos);
                        }
                    }
                }
            }

            if (Input.GetMouseButtonDown(1) || Input.GetButtonDown("Cancel"))
            {
                // Right click or Cancel backs out of placement or the focus window. Input is
                // locked before returning to the HUD, and this is refused while lockOtherSlotClic
                // is set.
                if (state == Parc_State.PLACEMENT || state == Parc_State.DECOPLACEMENT || parcUI.focusUI.gameObject.activeSelf)
                {
                    if (!GameManager.Instance.lockInput && !lockOtherSlotClic && !Input.GetMouseButtonDown(0))
                    {
                        GameManager.Instance.LockInput();
                        parcUI.ReturnToHud();
                    }
                }
            }



            // The camera tutorial ends once the camera has been moved down to or below
            // tutoCamPos.y.
            if (inTutoCam && ParcCameraManager.Instance.transform.position.y <= tutoCamPos.y)
            {
                TutoCamEnding();
            }


        }
        else if (state == Parc_State.ADVISOR)
        {
            // A line can be advanced only while one is displayed, no bubble transition is running
            // and no ID card event is active.
            if (canSkipAdvisor && !parcUI.inAdvisorBubbleTransition && !inAdvisorEvent)
            {
                if (Input.GetMouseButtonDown(0) || Input.GetButtonDown("Submit"))
                {
                    // The settings button stays usable during dialogue unless the build or deco
                    // window is open.
                    if (parcUI.hoverSettings && !parcUI.buildUI.gameObject.activeSelf && !parcUI.decoUI.gameObject.activeSelf)
                    {
                        parcUI.OpenSettings();
                        parcUI.hoverSettings = false;
                        return;
                    }
                    HideBubble();
                    canSkipAdvisor = false;
                }
                if (Input.GetButtonDown("Skip"))
                {
                    // The Skip button ends the whole dialogue only when the base settings allow
                    // it.
                    if (OptionMenu.Instance.baseSettings.allowSkipOrco)
                    {
                        SkipAdvisor();
                        canSkipAdvisor = false;
                        return;
                    }
                }
            }
        }
        else if (state == Parc_State.VALIDATION)
        {
            if (Input.GetMouseButtonDown(0) || Input.GetButtonDown("Submit"))
            {
                if (!GameManager.Instance.lockInput)
                {
                    if (parcUI.hoverYesBuild)
                    {
                        parcUI.YesBuild();
                        parcUI.hoverYesBuild = false;
                        return;
                    }

                    if (parcUI.hoverNoBuild)
                    {
                        parcUI.NoBuild();
                        parcUI.hoverNoBuild = false;
                        return;
                    }
                }
            }

            // Cancel in validation acts like the No button, but only while the validation window
            // is shown.
            if (Input.GetMouseButtonDown(1) || Input.GetButtonDown("Cancel"))
            {
                if (parcUI.validationUI.gameObject.activeSelf && !GameManager.Instance.lockInput)
                {
                    parcUI.NoBuild();
                    return;
                }
            }

        }
        else if (state == Parc_State.UNLOCK && parcUI.canSkipUnlock)
        {
            // Any click or cancel closes the unlock window once canSkipUnlock allows it.
            if ((Input.GetMouseButtonDown(0) || Input.GetButtonDown("Submit") || Input.GetMouseButtonDown(1) || Input.GetButtonDown("Cancel")) && !GameManager.Instance.lockInput && parcUI.canSkipUnlock)
            {
                parcUI.QuitUnlockWindow();
                return;
            }


        }
        else
        {
            // In the trigger-warning tutorial, paging and starting a build are refused, so the
            // tutorial alone decides which page is shown.
            if (state == Parc_State.SELECTION && !GameManager.Instance.lockInput)
            {
                if (Input.GetMouseButtonDown(0) || Input.GetButtonDown("Submit"))
                {
                    if (parcUI.hoverPrevious && !inTutoWarning)
                    {
                        parcUI.PreviousPage();
                        return;
                    }

                    if (parcUI.hoverNext && !inTutoWarning)
                    {
                        parcUI.NextPage();
                        return;
                    }

                    if (parcUI.hoverCrossAttraction)
                    {
                        parcUI.ReturnToHud();
                        return;
                    }

                    if (parcUI.hoverStartBuild && !inTutoWarning)
                    {
                        GameManager.Instance.LockInput();
                        parcUI.StartBuilding();
                        parcUI.hoverStartBuild = false;
                        return;
                    }


                    if (parcUI.hoverTriggerWarningButton)
                    {
                        GameManager.Instance.LockInput();
                        parcUI.OpenTriggerWarningUI();
                        parcUI.hoverTriggerWarningButton = false;
                        return;
                    }

                    if (parcUI.hoverPreviousDeco)
                    {
                        parcUI.PreviousPageDeco();
                        return;
                    }

                    if (parcUI.hoverNextDeco)
                    {
                        parcUI.NextPageDeco();
                        return;
                    }

                    if (parcUI.hoverCrossDeco)
                    {
                        parcUI.ReturnToHud();
                        return;
                    }

                    if (parcUI.hoverStartBuildDeco)
                    {
                        GameManager.Instance.LockInput();
                        parcUI.StartBuildingDecoration();
                        parcUI.hoverStartBuildDeco = false;
                        return;
                    }

                    // Submit outside the selection window closes it, unless the content-warning
                    // view is on top or the trigger-warning tutorial is running.
                    if (parcUI.buildUI.gameObject.activeInHierarchy && !parcUI.hoverSelectionWindow && Input.GetButtonDown("Submit") && !GameManager.Instance.UI.contentWarningView.isTopView && !inTutoWarning)
                    {
                        parcUI.ReturnToHud();
                        return;
                    }

                    if (parcUI.decoUI.gameObject.activeInHierarchy && !parcUI.hoverDecoWindow && Input.GetButtonDown("Submit") && !GameManager.Instance.UI.contentWarningView.isTopView)
                    {
                        parcUI.ReturnToHud();
                        return;
                    }
                }

            }

            if (Input.GetMouseButtonDown(1) || Input.GetButtonDown("Cancel"))
            {
                // Cancel from any other state returns to the HUD, except during a tutorial or
                // while a content-warning or confirmation view is on top.
                if (!inTuto && !GameManager.Instance.UI.contentWarningView.isTopView && !GameManager.Instance.UI.confirmPromptView.isTopView)
                {
                    if (state == Parc_State.VALIDATION)
                    {
                        parcUI.NoBuild();
                        return;
                    }

                    if (GameManager.Instance.UI.contentWarningView.isTopView)
                    {
                        parcUI.CloseTriggerWarningUI();
                        return;
                    }

                    parcUI.ReturnToHud();
                }
            }

        }
    }

    public void OnDecoBuilt(int slotID)
    {
        // Reads the chosen decoration through currentDecoChoice, so it must run before
        // decorationDatasAvailable changes. Satisfaction is recounted afterwards because a new
        // distinct decoration lowers loneliness.
        OptionMenu.Instance.gameData.decoSlotSave[slotID] = decorationDatasAvailable[currentDecoChoice].decoID;
        OptionMenu.Instance.gameData.numberOfDecoration++;

        ChangeState(Parc_State.NONE);
        parcUI.ReturnToHud();
        DisplayDecoEmptySlots(false);
        UpdateSatisfactionVisitors();
    }

    public void OnAttractionBuilt(int slotID)
    {
        AudioManager.Instance.PlaySound(attractionBuiltSound);

        currentSlot = slotID;

        // Reads attractionsAvailable[currentChoice] before GenerateAttractionList rebuilds the
        // list without it and resets currentChoice. Swapping these steps would save the wrong
        // attraction.
        OptionMenu.Instance.gameData.slotSave[currentSlot] = attractionsAvailable[currentChoice].attractionID;
        OptionMenu.Instance.gameData.numberOfAttraction++;
        parcUI.cursorPreview.gameObject.SetActive(false);
        DisplayEmptySlots(false);
        GenerateAttractionList();

        // Once the park is destroyed, the slot gets the final construction animation instead of
        // new land.
        if (OptionMenu.Instance.gameData.parcDestroyed)
        {
            slots[slotID]._attractionAnimator.runtimeAnimatorController = null;
            slots[slotID]._attractionRenderer.sprite = null;
            slots[slotID]._attractionAnimator.runtimeAnimatorController = finalConstructionAnim;
        }
        else
        {
            GenerateLand(slots[slotID]);

            // Slots 1 and 2, like the main attraction, secure the pier tiles.
            if (slotID == 1 || slotID == 2)
            {
                tileManager.SecurePonton();
            }
        }

        // Debris clicks are blocked and visitors stop choosing this slot. StartDay clears
        // lockDebris, and GenerateVisitors clears lockedSlotID.
        lockDebris = true;
        lockedSlotID = slotID;

        // The camera calls OnCameraLookSlot by name on this GameObject once it reaches the slot.
        ParcCameraManager.LookTarget(slots[slotID].transform);
        ParcCameraManager.SetCallBack("OnCameraLookSlot", gameObject);
    }

    public void OnCameraLookSlot()
    {
        if (inTuto)
        {
            ParcManager.Instance.ShowAdvisor(ParcManager.Instance.advisorData.buildEndsTutoSteps, "");
        }
        else
        {
            var randomLines = advisorData.attractionBuilt;

            // Random.Range with ints excludes the upper bound, so rand runs from 0 to 8 and each
            // of the nine line sets is equally likely. A missing set falls back to
            // attractionBuilt.
            var rand = UnityEngine.Random.Range(0, 9);

            if (rand == 0)
            {
                randomLines = advisorData.attractionBuilt;
            }
            if (rand == 1)
            {
                randomLines = advisorData.attractionBuiltAlt;
            }
            if (rand == 2)
            {
                randomLines = advisorData.attractionBuiltAlt2;
            }
            if (rand == 3)
            {
                randomLines = advisorData.attractionBuiltAlt3;
            }
            if (rand == 4)
            {
                randomLines = advisorData.attractionBuiltAlt4;
            }
            if (rand == 5)
            {
                randomLines = advisorData.attractionBuiltAlt5;
            }
            if (rand == 6)
            {
                randomLines = advisorData.attractionBuiltAlt6;
            }
            if (rand == 7)
            {
                randomLines = advisorData.attractionBuiltAlt7;
            }
            if (rand == 8)
            {
                randomLines = advisorData.attractionBuiltAlt8;
            }

            //Default
            if (randomLines == null)
            {
                randomLines = advisorData.attractionBuilt;
            }

            // These overrides are applied in order: a destroyed park replaces the random pick, and
            // attraction ID 17 replaces both.
            if (OptionMenu.Instance.gameData.parcDestroyed)
            {
                randomLines = advisorData.OrcoLastWords;
            }

            if (slots[currentSlot].currentAttraction.attractionID == 17)
            {
                randomLines = advisorData.beforeGiovanniLines;
            }

            ShowAdvisor(randomLines, "");
        }
        // Subscribed in both branches, so the memory screen follows whatever was said.
        OnAdvisorFinish += PrepareMemoryScreen;
    }

    public void PrepareMemoryScreen()
    {
        OnAdvisorFinish = null;

        CancelInvoke("ParcMusicLoop");
        AudioManager.Instance.FadeOut(AudioManager.Instance.parcIntroSource);
        AudioManager.Instance.FadeOut(AudioManager.Instance.parcLoopSource);

        // Opens the chapter linked to the built attraction. memoryMenuOpen then lets Update route
        // clicks to the memory button.
        parcUI.OpenMemoryScreen(slots[currentSlot].currentAttraction.sceneID);

        memoryMenuOpen = true;
    }

    public bool CanPurchase(int price)
    {
        // Exact money is enough: a price of 20 with 20 money returns true.
        if (price <= OptionMenu.Instance.gameData.money)
        {
            return true;
        }

        return false;


    }

    public bool CanPurchaseDeco(int price)
    {
        // True only if the money left after this decoration still covers at least one available
        // attraction. For example, 50 money, a decoration at 10 and an attraction at 30 give a
        // remainder of 40 and true; with only a 45 attraction the answer is false. With no
        // available attractions the answer is always false.
        if (price > OptionMenu.Instance.gameData.money)
        {
            return false;
        }

        int remainder = OptionMenu.Instance.gameData.money - price;

        bool canBuyMore = false;

        for (int i = 0; i < attractionsAvailable.Count; i++)
        {
            if (remainder >= attractionsAvailable[i].price)
            {
                canBuyMore = true;
            }
        }

        return canBuyMore;
    }

    public void Purchase(int price)
    {
        Debug.Log($"purchase : {price}");

        OptionMenu.Instance.gameData.money -= price;

        // Money never goes below 0, even when the price exceeds it.
        if (OptionMenu.Instance.gameData.money < 0)
        {
            OptionMenu.Instance.gameData.money = 0;
        }

        parcUI.RefreshHUDValues();
        parcUI.PlayUIFX(false, parcUI.moneygaugeFXtransform);
    }

    public void CatchTreasure(int money)
    {
        // The demo build never adds treasure money. A negative amount is still added outside the
        // demo but plays no gain effect.
        if (OptionMenu.Instance.baseSettings.isSteamDemo)
        {
            return;
        }

        OptionMenu.Instance.gameData.money += money;
        parcUI.RefreshHUDValues();

        if (money > 0)
        {
            parcUI.PlayUIFX(true, parcUI.moneygaugeFXtransform);
        }

    }

    public void StartMemory()
    {
        // PAUSE makes Update ignore all input while the chapter fades in.
        state = Parc_State.PAUSE;
        AudioManager.Instance.parcIntroSource.Stop();
        AudioManager.Instance.parcLoopSource.Stop();
        parcUI.gameObject.SetActive(false);

        GameManager.Instance.fromParc = true;
        // NewDay reads lastLaunchedScene to decide which attractions this chapter unlocks.
        OptionMenu.Instance.gameData.lastLaunchedScene = GameManager.Instance.currentScene;

        GameManager.Instance.FadeToChapter(GameManager.Instance.currentScene);
        Cursor.visible = true;

        // A pre-final chapter wipes the island before it plays, which moves the save to endingDay.
        if (GameManager.Instance.currentSceneData.preFinalScene)
        {
            //reset island 
            EraseIsland();
        }
        memoryMenuOpen = false;

        if (inTuto)
        {
            FinishTuto();
        }

        for (int i = 0; i < visitorInstances.Count; i++)
        {
            if (visitorInstances[i] != null)
            {
                visitorInstances[i].Pause(false);
            }
        }
    }

    public void NewDay()
    {
        OptionMenu.Instance.gameData.currentDay++;
        GameManager.Instance.fromParc = false;

        // Daily income is 10 per attraction beyond the first, plus 1, 3 or 5 for each placed
        // common, medium or luxury decoration, plus a flat 15. For example, 4 attractions with one
        // common and one luxury decoration give 30 + 1 + 5 + 15 = 51.
        OptionMenu.Instance.gameData.money += (OptionMenu.Instance.gameData.numberOfAttraction - 1) * 10;

        for (int i = 0; i < OptionMenu.Instance.gameData.decoSlotSave.Length; i++)
        {
            int decoIndex = OptionMenu.Instance.gameData.decoSlotSave[i];

            if (decoIndex > -1)
            {
                DecoData deco = decorationDatas[decoIndex];

                if (deco.rarity == Rarity.COMMON)
                {
                    OptionMenu.Instance.gameData.money += 1;
                }

                if (deco.rarity == Rarity.MEDIUM)
                {
                    OptionMenu.Instance.gameData.money += 3;
                }

                if (deco.rarity == Rarity.LUXURY)
                {
                    OptionMenu.Instance.gameData.money += 5;
                }
            }
        }

        OptionMenu.Instance.gameData.money += 15;

        AudioManager.Instance.PlaySound(moneySound);

        unlockedDecoration = new List<DecoData>();

        // Decorations whose dayUnlockID equals the new day are unlocked, added to the available
        // list and queued for an unlock window.
        for (int i = 0; i < decorationDatas.Length; i++)
        {
            if (decorationDatas[i].dayUnlockID == OptionMenu.Instance.gameData.currentDay)
            {
                OptionMenu.Instance.gameData.decoUnlockSave[i] = true;
                decorationDatasAvailable.Add(decorationDatas[i]);
                unlockedDecoration.Add(decorationDatas[i]);
            }
        }

        //attraction link to scene to unlock (tuto is day -1) 

        unlockedAttraction = new List<AttractionData>();

        int lastLaunchedScene = OptionMenu.Instance.gameData.lastLaunchedScene;

        // -1 means no chapter was recorded, so no attraction is unlocked from scenes.
        if (lastLaunchedScene != -1)
        {
            // Each scene listed as unlocked after the last chapter unlocks every still-locked
            // attraction tied to it, and each one is queued for CheckUnlocks.
            foreach (int sceneIDToUnlockAttractionFor in GameManager.Instance.GetSceneWithID(lastLaunchedScene).sceneUnlockedAfter)
            {
                foreach (AttractionData attraction in attractionDatas)
                {
                    if (attraction.sceneID == sceneIDToUnlockAttractionFor && !OptionMenu.Instance.IsAttractionUnlocked(attraction.attractionID))
                    {
                        OptionMenu.Instance.UnlockAttraction(attraction.attractionID);
                        unlockedAttraction.Add(attraction);
                    }
                }
            }
        }
        //unlock giovanni
        //15 scene qui base excavator 
        //16 scene qui reconnait tardis 
        //17 scene ilium
        //17 giovanni
        int sceneToCheckB = 15;
        int sceneToCheckC = 16;
        int sceneToCheckD = 17;
        int attractionUnlock = 17;

        // Outside the demo, attraction ID 17 unlocks once scenes 15 and 16 are seen, scene 17 is
        // not seen, and endingDay has not been reached.
        if (!OptionMenu.Instance.baseSettings.isSteamDemo)
        {
            if (!OptionMenu.Instance.IsAttractionUnlocked(attractionUnlock) &&
            !OptionMenu.Instance.IsSceneSeen(sceneToCheckD) && OptionMenu.Instance.gameData.currentDay < endingDay &&
            OptionMenu.Instance.IsSceneSeen(sceneToCheckC) && OptionMenu.Instance.IsSceneSeen(sceneToCheckB))
            {
                Debug.Log("add giovanni");
                OptionMenu.Instance.UnlockAttraction(attractionUnlock);
                unlockedAttraction.Add(attractionDatas[16]);
            }
        }

        // Saved before StartDay, which rebuilds the park for the new day.
        OptionMenu.Instance.Save();
        StartDay();
    }

    void DelayValue()
    {
        // Runs 0.5 s after StartDay to refresh satisfaction and play the money gauge effect.
        UpdateSatisfactionVisitors();
        parcUI.PlayUIFX(true, parcUI.moneygaugeFXtransform);
    }

    //debris
    public void GenerateDebrisPercentageList()
    {
        // Builds weighted bags: each entry is copied about percentageSpawn / 10 times. A 30
        // percent debris is copied 3 times, so a uniform draw picks it three times as often as a
        // 10 percent one. An entry that rounds to zero copies is never drawn.
        randomDebrisList = new List<DebrisData>();

        for (int i = 0; i < allDebris.Length; i++)
        {
            int numberOfLoop = Mathf.RoundToInt(allDebris[i].percentageSpawn / 10);

            for (int j = 0; j < numberOfLoop; j++)
            {
                randomDebrisList.Add(allDebris[i]);
            }
        }

        //EVENTS
        randomEventSkyList = new List<DebrisData>();

        for (int i = 0; i < skyEvents.Length; i++)
        {
            int numberOfLoop = Mathf.RoundToInt(skyEvents[i].percentageSpawn / 10);

            for (int j = 0; j < numberOfLoop; j++)
            {
                randomEventSkyList.Add(skyEvents[i]);
            }
        }

        randomEventWaterlist = new List<DebrisData>();

        for (int i = 0; i < waterEvents.Length; i++)
        {
            int numberOfLoop = Mathf.RoundToInt(waterEvents[i].percentageSpawn / 10);

            for (int j = 0; j < numberOfLoop; j++)
            {
                randomEventWaterlist.Add(waterEvents[i]);
            }
        }

        randomEventMeteoList = new List<DebrisData>();

        for (int i = 0; i < meteoEvents.Length; i++)
        {
            int numberOfLoop = Mathf.RoundToInt(meteoEvents[i].percentageSpawn / 10);

            for (int j = 0; j < numberOfLoop; j++)
            {
                randomEventMeteoList.Add(meteoEvents[i]);
            }
        }
    }

    public void GenerateDailyItems()
    {
        // With 4 attractions, 6 items are tried and the cap is 12. The cap is checked with >
        // before each spawn, so the total can reach 13.
        int maxDebris = 3 * OptionMenu.Instance.gameData.numberOfAttraction;
        int items = Mathf.RoundToInt(1.5f * OptionMenu.Instance.gameData.numberOfAttraction);
        bool firstDebrisOnTuto = false;

        // On day 3 the first debris is always allDebris[5] rather than a random one.
        if (OptionMenu.Instance.gameData.currentDay == 3)
        {
            firstDebrisOnTuto = true;
        }

        for (int i = 0; i < items; i++)
        {
            if (debrisInstances.Count > maxDebris)
            {
                break;
            }

            InteractiveObject newDebris = Instantiate(debrisPrefab, transform).GetComponent<InteractiveObject>();

            DebrisData randomDebris = randomDebrisList[UnityEngine.Random.Range(0, randomDebrisList.Count)];

            if (firstDebrisOnTuto)
            {
                randomDebris = allDebris[5];
                firstDebrisOnTuto = false;
            }
            newDebris.InitDebris(randomDebris);

            bool positionFound = false;

            //find tile
            Vector3Int randomTilePosition = tileManager.beachPositions[UnityEngine.Random.Range(0, tileManager.beachPositions.Count)];

            // Draws beach tiles until one is not already used by existing debris.
            while (!positionFound)
            {
                bool alreadyExist = false;

                for (int j = 0; j < debrisInstances.Count; j++)
                {
                    if (randomTilePosition == debrisInstances[j].tilePosition)
                    {
                        alreadyExist = true;
                    }
                }


                if (!alreadyExist)
                {
                    positionFound = true;
                }
                else
                {
                    randomTilePosition = tileManager.beachPositions[UnityEngine.Random.Range(0, tileManager.beachPositions.Count)];
                }
            }

            newDebris.tilePosition = randomTilePosition;
            newDebris.transform.position = tileManager.tilemap.CellToWorld(randomTilePosition);
            debrisInstances.Add(newDebris);
        }

        SaveDebris();
        UpdateDebrisMalusValue();
    }

    public void SaveDebris()
    {
        // Saved as parallel arrays of asset name and cell position. LoadDebris matches names
        // against allDebris, so those names must stay stable between saves.
        OptionMenu.Instance.gameData.debrisID = new string[debrisInstances.Count];
        OptionMenu.Instance.gameData.debrisPosition = new Vector3Int[debrisInstances.Count];


        for (int i = 0; i < debrisInstances.Count; i++)
        {
            OptionMenu.Instance.gameData.debrisID[i] = debrisInstances[i].data.name;
            OptionMenu.Instance.gameData.debrisPosition[i] = debrisInstances[i].tilePosition;
        }

    }

    public void LoadDebris()
    {
        // Runs before the null checks so the weighted lists exist even with no saved debris.
        // InitSave and EraseIsland leave both arrays null.
        GenerateDebrisPercentageList();


        if (OptionMenu.Instance.gameData.debrisID == null)
        {
            return;
        }

        if (OptionMenu.Instance.gameData.debrisPosition == null)
        {
            return;
        }

        for (int i = 0; i < OptionMenu.Instance.gameData.debrisID.Length; i++)
        {
            InteractiveObject newDebris = Instantiate(debrisPrefab, transform).GetComponent<InteractiveObject>();

            DebrisData dataDebris = null;

            for (int j = 0; j < allDebris.Length; j++)
            {
                if (allDebris[j].name == OptionMenu.Instance.gameData.debrisID[i])
                {
                    dataDebris = allDebris[j];
                }
            }

            newDebris.InitDebris(dataDebris);
            newDebris.tilePosition = OptionMenu.Instance.gameData.debrisPosition[i];
            newDebris.transform.position = tileManager.tilemap.CellToWorld(newDebris.tilePosition);
            debrisInstances.Add(newDebris);
        }

    }

    public void UpdateDebrisMalusValue()
    {
        // Only debris of type DECHET lowers satisfaction, and each adds its own satisfactionValue
        // to the modifier.
        satisfactionModifier = 0;

        for (int i = 0; i < debrisInstances.Count; i++)
        {
            if (debrisInstances[i].data.type == DebrisType.DECHET)
            {
                satisfactionModifier += debrisInstances[i].data.satisfactionValue;
            }
        }

        UpdateSatisfactionVisitors();
    }

    public void UpdateSatisfactionVisitors()
    {
        // The old value is kept so that the gauge plays a gain or loss effect only when the number
        // changes.
        int initialValue = satisfactionValue;

        int attractionNumberWithoutPonton = OptionMenu.Instance.gameData.numberOfAttraction - 1;

        int bonusSatisfaction = 0;

        if (attractionNumberWithoutPonton > 0)
        {
            bonusSatisfaction = 20;
        }

        // Two distinct decorations offset one attraction's loneliness. For example, with
        // numberOfAttraction 5 (4 without the pier), 1 distinct decoration and a modifier of 6:
        // loneliness is (4 - 2) * 2 = 4, and satisfaction is 20 - 4 - 6 + 20 = 30.
        int loneliness = (attractionNumberWithoutPonton - (2 * GetNumberOfDifferentDecoration())) * 2;

        if (loneliness < 0)
        {
            loneliness = 0;
        }

        satisfactionValue = bonusSatisfaction - loneliness
        - satisfactionModifier + (5 * attractionNumberWithoutPonton);

        satisfactionValue = Mathf.Clamp(satisfactionValue, 0, 100);
        // A destroyed park always shows 95, whatever the formula gives.
        if (OptionMenu.Instance.gameData.parcDestroyed)
        {
            satisfactionValue = 95;
        }

        if (satisfactionValue > initialValue)
        {
            parcUI.PlayUIFX(true, parcUI.visitorgaugeFXtransform);
        }

        if (satisfactionValue < initialValue)
        {
            parcUI.PlayUIFX(false, parcUI.visitorgaugeFXtransform);
        }

        parcUI.RefreshHUDValues();
    }

    //Advisor 
    public void ShowAdvisor(string[] lines, string oneLine, bool fromleft = false)
    {
        // Switches Update into advisor input. currentAdvisorState starts at -1 because
        // CheckNextAdvisorDialog increments before reading, which gives index 0 for the first
        // line.
        state = Parc_State.ADVISOR;
        canSkipAdvisor = false;
        parcUI.advisor.gameObject.SetActive(true);
        parcUI.advisor.sprite = advisorData.emotions[0];
        currentAdvisorState = -1;

        //load lines in list
        currentAdvisorLines = new List<string>();

        advisorAppearedLeft = fromleft;

        // When lines is null, the single oneLine is shown, as TutoStep5 does.
        if (lines == null)
        {
            currentAdvisorLines.Add(oneLine);
        }
        else
        {
            for (int i = 0; i < lines.Length; i++)
            {
                currentAdvisorLines.Add(lines[i]);
            }
        }

        // A bubble left in the background by a bgbubble command is reused: the advisor is already
        // on screen, so the slide-in is skipped and the first line follows after the usual 0.25 s.
        if (advisorInBackground)
        {
            advisorInBackground = false;
            parcUI.DisplayAdvisorBubble(false, "");
            AfterAppear();
            return;
        }

        int moveValue = 1;

        // Appearing from the left mirrors the sprite, negates the start and end x, and places the
        // bubble at -550 instead of 550.
        if (fromleft)
        {
            moveValue = -1;

            parcUI.advisor.rectTransform.localScale = new Vector3(-1, 1, 1);

            parcUI.advisorBubbleParent.localPosition = new Vector3(-550, 41, 0);

        }
        else
        {
            parcUI.advisor.rectTransform.localScale = new Vector3(1, 1, 1);

            parcUI.advisorBubbleParent.localPosition = new Vector3(550, 41, 0);
        }

        parcUI.advisor.rectTransform.localPosition = new Vector3(parcUI.advisorStartPos.x * moveValue, parcUI.advisorStartPos.y);
        // The slide takes 0.5 s and AfterAppear adds 0.25 s, so the first line appears about 0.75
        // s after the call.
        LeanTween.moveLocalX(parcUI.advisor.gameObject, parcUI.advisorFinalPos.x * moveValue, 0.5f).setOnComplete(AfterAppear);

        AudioManager.Instance.PlaySound(advisorAppearSound);
    }

    void AfterAppear()
    {
        Invoke("CheckNextAdvisorDialog", 0.25f);
    }

    public void CheckNextAdvisorDialog()
    {
        // Cancels any other pending call so two scheduled calls cannot skip a line.
        CancelInvoke("CheckNextAdvisorDialog");
        currentAdvisorState++;

        if (currentAdvisorState < currentAdvisorLines.Count)
        {
            canSkipAdvisor = true;
            // The localized text is split on '#'. Part 0 is the line itself, with {0} filled by
            // money, {1} by satisfaction and {2} by the number of available attractions; later
            // parts are commands such as sound_2 or mood_1 for AdvisorEventTree.
            string[] talkingParams = Localization_Manager.Get_Text(currentAdvisorLines[currentAdvisorState]).Split('#');
            string line = string.Format(talkingParams[0], OptionMenu.Instance.gameData.money, satisfactionValue, attractionsAvailable.Count);
            parcUI.DisplayAdvisorBubble(true, line);

            // With automatic dialogue, the bubble hides itself after a duration computed from the
            // line's text.
            if (OptionMenu.Instance.gameData.dialogAuto)
            {
                float duration = GameManager.Instance.GetMessageDuration(line);
                Invoke("HideBubble", duration);
            }

            if (inTutoMouse)
            {
                Invoke("ShowTutoMouse", 2);
            }
            AdvisorEventTree(talkingParams);


            // During the trigger-warning tutorial, the lines shown at counts 2 to 5 each switch
            // the selection page, keeping the window in step with what the advisor describes.
            if (inTutoWarning)
            {
                if (tutoWarningStep == 2)
                {
                    TutoWarningStep2();
                }

                if (tutoWarningStep == 3)
                {
                    TutoWarningStep3();
                }

                if (tutoWarningStep == 4)
                {
                    TutoWarningStep4();
                }

                if (tutoWarningStep == 5)
                {
                    TutoWarningStep5();
                }


                tutoWarningStep++;
            }
        }
        else
        {
            // Once every line is used, the advisor slides back out to the side it came from, and
            // HideAdvisor runs when the slide ends.
            float moveValue = 1;

            if (advisorAppearedLeft)
            {
                moveValue = -1;
            }

            AudioManager.Instance.PlaySound(advisorDisapearSound);
            LeanTween.moveLocalX(parcUI.advisor.gameObject, parcUI.advisorStartPos.x * moveValue, 0.5f).setOnComplete(HideAdvisor);
        }
    }

    public void ShowTutoMouse()
    {
        if (!inTutoMouse)
        {
            return;
        }

        parcUI.DisplayTutoAction(true);
    }

    public void SkipAdvisor()
    {
        // Moving the index to the end makes the next CheckNextAdvisorDialog, scheduled by
        // HideBubble, take the slide-out branch.
        currentAdvisorState = currentAdvisorLines.Count;
        HideBubble();
    }

    public void AdvisorEventTree(string[] param)
    {
        int mood = 0;

        // Index 0 is the text, so only the later parts are commands. Each command is split on '_'
        // into a name and a number.
        for (int i = 1; i < param.Length; i++)
        {
            string[] splitedLine = param[i].Split("_");
            if (splitedLine[0] == "sound")
            {
                AudioManager.Instance.PlaySound(advisorData.sounds[int.Parse(splitedLine[1])]);
            }
            if (splitedLine[0] == "mood" && splitedLine.Length > 1)
            {
                mood = int.Parse(splitedLine[1]);
            }

            // The ID card shows for 4 s. inAdvisorEvent blocks skipping, and the automatic hide
            // and mouse hint are cancelled until EndIDCardEvent hides the bubble.
            if (splitedLine[0] == "card")
            {
                Debug.Log("start event card");
                CancelInvoke("HideBubble");
                CancelInvoke("ShowTutoMouse");
                inAdvisorEvent = true;
                parcUI.IDCard.gameObject.SetActive(true);
                if (advisorData.IDCardSound != null)
                {
                    AudioManager.Instance.PlaySound(advisorData.IDCardSound);
                }
                Invoke("EndIDCardEvent", 4);

            }
            // Leaves the bubble on screen and ends the dialogue through HideAdvisor, which fires
            // OnAdvisorFinish. The next ShowAdvisor picks the bubble up without a slide-in.
            if (splitedLine[0] == "bgbubble")
            {
                CancelInvoke("HideBubble");
                advisorInBackground = true;
                HideAdvisor();

                Debug.Log("leave bubble in bg");
            }


        }

        // Applied after all commands, so the last mood command wins, and a line without one goes
        // back to emotion 0.
        parcUI.advisor.sprite = advisorData.emotions[mood];

    }

    public void EndIDCardEvent()
    {
        inAdvisorEvent = false;
        parcUI.IDCard.gameObject.SetActive(false);
        HideBubble();
    }

    public void HideBubble()
    {
        // Every way of leaving a line comes through here. The next line is requested 0.5 s later,
        // after the bubble has closed.
        CancelInvoke("HideBubble");
        canSkipAdvisor = false;
        CancelInvoke("ShowTutoMouse");

        if (inTutoMouse)
        {
            parcUI.DisplayTutoAction(false);
        }

        parcUI.DisplayAdvisorBubble(false);
        Invoke("CheckNextAdvisorDialog", 0.5f);

    }
    public void HideAdvisor()
    {

        // Called when the slide-out finishes or by a bgbubble command. It always returns to NONE
        // and then fires OnAdvisorFinish, whose handler may show another dialogue at once.
        state = Parc_State.NONE;

        if (!advisorInBackground)
        {
            parcUI.advisor.gameObject.SetActive(false);
            parcUI.DisplayAdvisorBubble(false);
        }

        //callback stuff to do
        if (OnAdvisorFinish != null)
        {
            OnAdvisorFinish();
        }
    }

    public void ResumePlacement()
    {
        state = Parc_State.PLACEMENT;
    }
    public void ResumeDecoPlacement()
    {
        state = Parc_State.DECOPLACEMENT;
    }

    #region tutorial

    //start tuto
    public void TutoStep1()
    {
        // Entered from the day-0 intro. It marks the build tutorial as running, points the player
        // to the build button and ends the mouse hint.
        inTuto = true;
        OnAdvisorFinish = null;
        parcUI.HUD.gameObject.SetActive(true);
        parcUI.buildButton.GetComponent<Button>().interactable = true;
        parcUI.BlinkBuildButton();
        parcUI.tutoBuildArrow.gameObject.SetActive(true);
        parcUI.BlinkBuildArrowButton();
        tutoStep = 1;

        inTutoMouse = false;
        parcUI.DisplayTutoAction(false);
    }
    public void TutoStep2()
    {
        // Runs only from step 1. The page buttons stay hidden until the explanation ends, so the
        // player cannot page ahead during it.
        if (tutoStep != 1)
        {
            return;
        }

        parcUI.tutoBuildArrow.gameObject.SetActive(false);
        parcUI.StopBlinkButton();
        ParcManager.Instance.ShowAdvisor(advisorData.buildTutoSteps, "");
        OnAdvisorFinish += UpdateTutoStep;
        parcUI.previousButton.gameObject.SetActive(false);
        parcUI.nextButton.gameObject.SetActive(false);
    }
    void UpdateTutoStep()
    {
        OnAdvisorFinish = null;
        tutoStep = 2;
        parcUI.previousButton.gameObject.SetActive(true);
        parcUI.nextButton.gameObject.SetActive(true);
        parcUI.BlinkPreviousNextButton();
        // Hands control back to the selection window with paging allowed and the page buttons
        // blinking.
        state = Parc_State.SELECTION;
    }

    public void TutoStep3()
    {
        // Runs only from step 2. TutoStep4 then shows the validate button once the second
        // explanation ends.
        if (tutoStep != 2)
        {
            return;
        }
        parcUI.StopBlinkButton();
        tutoStep = 3;

        ParcManager.Instance.ShowAdvisor(ParcManager.Instance.advisorData.buildTutoSteps2, "");
        OnAdvisorFinish += TutoStep4;
    }

    public void TutoStep4()
    {
        OnAdvisorFinish = null;
        parcUI.validateSelectionButton.gameObject.SetActive(true);
        tutoStep = 4;
        parcUI.BlinkYesBuildButton();
        state = Parc_State.SELECTION;
    }

    public void TutoStep5()
    {
        // Runs only from step 4. The camera moves to tutoBuildCamPos, and ReleaseCamTuto returns
        // it to cursor-follow mode when it arrives.
        if (tutoStep != 4)
        {
            return;
        }
        parcUI.StopBlinkButton();
        tutoStep = 5;
        ParcManager.Instance.ShowAdvisor(null, ParcManager.Instance.advisorData.whereToBuild);
        OnAdvisorFinish += LastStep;
        ParcCameraManager.LookTarget(tutoBuildCamPos);
        ParcCameraManager.SetCallBack("ReleaseCamTuto", gameObject);

    }

    public void LastStep()
    {
        OnAdvisorFinish = null;
        // Placement starts once the explanation of where to build ends.
        state = Parc_State.PLACEMENT;
        Debug.Log("last step");
    }

    public void ReleaseCamTuto()
    {
        ParcCameraManager.Instance.type = CameraType.FOLLOW_CURSOR;
    }

    //end tuto

    public void FinishTuto()
    {
        // Run from StartMemory when the first chapter starts from the tutorial. It shows the
        // decoration and pause buttons again.
        inTuto = false;
        showTuto = false;
        parcUI.decoButton.gameObject.SetActive(true);
        parcUI.pauseButton.gameObject.SetActive(true);
    }

    public void TutoTriggerWarning()
    {
        // Runs once per loaded park, and the advisor enters from the left for this tutorial.
        if (tutoWarningDone)
        {
            return;
        }
        else
        {
            inTuto = true;
            inTutoWarning = true;
            tutoWarningStep = 0;
        }
        ParcManager.Instance.ShowAdvisor(ParcManager.Instance.advisorData.triggerWarningTutoSteps, "", true);
        OnAdvisorFinish += TutoTriggerWarningEnd;
        parcUI.BlinkTriggerWarningButton();

        parcUI.tutoWarningArrow.gameObject.SetActive(true);
        parcUI.BlinkWarningArrowButton();
    }

    /// <summary>
    /// The four TutoWarningStep methods show choice 2, then 0, 1 and 0 again as the tutorial lines
    /// advance, each redrawing the page.
    /// </summary>
    public void TutoWarningStep2()
    {
        currentChoice = 2;
        parcUI.DisplayPage();
    }

    public void TutoWarningStep3()
    {
        currentChoice = 0;
        parcUI.DisplayPage();
    }

    public void TutoWarningStep4()
    {
        currentChoice = 1;
        parcUI.DisplayPage();
    }
    public void TutoWarningStep5()
    {
        currentChoice = 0;
        parcUI.DisplayPage();
    }

    public void TutoTriggerWarningEnd()
    {
        // inTutoWarning stays set, so paging and starting a build remain blocked until
        // TutoTriggerWarningPart2 clears it.
        inTuto = false;
        tutoWarningDone = true;
        OnAdvisorFinish = null;
        state = Parc_State.SELECTION;
    }

    public void TutoTriggerWarningPart2()
    {
        inTutoWarning = false;
        ParcManager.Instance.ShowAdvisor(ParcManager.Instance.advisorData.triggerWarningTutoPart2, "", true);
        OnAdvisorFinish += TutoTriggerWarningEnd;
    }

    public void ReturnToSelection()
    {
        OnAdvisorFinish = null;
        state = Parc_State.SELECTION;
    }

    #endregion

    public bool IsInMenu()
    {
        // True while any selection, stats, mystery, validation, memory, focus or unlock view is
        // up, the UI is hovered or the game is paused. Update refuses tile clicks in these cases.
        if (state == Parc_State.SELECTION || state == Parc_State.STATS || state == Parc_State.MYSTERY || parcUI.validationUI.gameObject.activeSelf
            || parcUI.memoryUI.gameObject.activeSelf || parcUI.IsHovering() || GameManager.Instance.gamePaused || state == Parc_State.UNLOCK
            || parcUI.focusUI.gameObject.activeSelf || parcUI.unlockUIRoot.gameObject.activeSelf)
        {
            return true;
        }

        return false;
    }

    public void EraseIsland()
    {
        Debug.Log("erase island");
        // Jumping to endingDay sends the next GetDailyEvent into the final-day branch.
        OptionMenu.Instance.gameData.currentDay = endingDay;
        OptionMenu.Instance.gameData.numberOfAttraction = 0;

        ponton.gameObject.SetActive(false);
        // Same pier removal and slot 0 hitbox change as the final-day branch of GetDailyEvent.
        slots[0].hitbox.offset = new Vector2(0, 1);
        slots[0].hitbox.size = new Vector2(slots[1].hitbox.size.x, slots[1].hitbox.size.y);


        tileManager.ClearMap(null);

        for (int i = 0; i < OptionMenu.Instance.gameData.slotSave.Length; i++)
        {
            OptionMenu.Instance.gameData.slotSave[i] = -1;
        }

        for (int i = 0; i < OptionMenu.Instance.gameData.decoSlotSave.Length; i++)
        {
            OptionMenu.Instance.gameData.decoSlotSave[i] = -1;
        }

        for (int i = 0; i < slots.Length; i++)
        {
            slots[i].SetAttraction(null);
        }

        for (int i = 0; i < decoSlots.Length; i++)
        {
            decoSlots[i].gameObject.SetActive(false);

        }

        DisplayEmptySlots(false);

        // Debris is only deactivated. The saved debris arrays are cleared below so it does not
        // load again.
        for (int i = 0; i < debrisInstances.Count; i++)
        {
            if (debrisInstances[i] != null)
            {
                debrisInstances[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < visitorInstances.Count; i++)
        {
            Destroy(visitorInstances[i].gameObject);
        }


        OptionMenu.Instance.gameData.debrisID = null;
        OptionMenu.Instance.gameData.debrisPosition = null;

        // Every attraction is locked again. Only the tile map is saved here.
        foreach (AttractionData attraction in attractionDatas)
        {
            OptionMenu.Instance.LockAttraction(attraction.attractionID);
        }

        tileManager.SaveIslandMap();
    }

    public void FinalBuildBlink()
    {
        // When nothing is built, as after EraseIsland, showing empty slots reveals only slot 0,
        // and the camera is sent there. CheckUnlocks then shows any queued unlock or returns to
        // the HUD.
        DisplayEmptySlots(true);
        parcUI.tutoBuildArrow.gameObject.SetActive(true);
        parcUI.BlinkBuildArrowButton();
        parcUI.BlinkBuildButton();
        CheckUnlocks();
        parcUI.DisableDeco();

        ParcCameraManager.LookTarget(slots[0].transform);
    }

    //VISITORS
    public void GenerateVisitors()
    {
        // Clearing lockedSlotID lets the new visitors target every built slot again.
        lockedSlotID = -1;

        if (visitorInstances != null)
        {
            for (int i = 0; i < visitorInstances.Count; i++)
            {
                Destroy(visitorInstances[i].gameObject);
            }
        }

        visitorInstances = new List<Visitor>();

        // One and a half visitors per attraction, rounded: 4 attractions give 6 visitors.
        int visitors = Mathf.RoundToInt(1.5f * OptionMenu.Instance.gameData.numberOfAttraction);
        for (int i = 0; i < visitors; i++)
        {
            Visitor newVisitor = Instantiate(visitorPrefab, transform).GetComponent<Visitor>();
            visitorInstances.Add(newVisitor);
            newVisitor.Init();
        }
    }

    public ParcSlot GetRandomSlot()
    {
        // Needs at least one built slot other than lockedSlotID. With none, the list is empty and
        // indexing it throws.
        List<ParcSlot> availableSlot = new List<ParcSlot>();
        for (int i = 0; i < slots.Length; i++)
        {
            if (slots[i].currentAttraction != null && i != lockedSlotID)
            {
                availableSlot.Add(slots[i]);
            }
        }

        int randomIndex = UnityEngine.Random.Range(0, availableSlot.Count);

        return availableSlot[randomIndex];
    }

    public Transform GetRandomSlotEntrance(ParcSlot slotTarget)
    {
        // Each entrance point of the target slot is equally likely.
        int randomIndex = UnityEngine.Random.Range(0, slotTarget.entrancePoints.Length);
        return slotTarget.entrancePoints[randomIndex];
    }

    //deco
    public void DecoTutoStep1()
    {
        // Started by CheckUnlocks on the deco tutorial day. It shows and blinks the decoration
        // button that GetDailyEvent hides on days before 5.
        OnAdvisorFinish = null;
        parcUI.decoButton.gameObject.SetActive(true);
        parcUI.decoButton.GetComponent<Button>().interactable = true;
        parcUI.BlinkDecoButton();
        parcUI.tutoDecoArrow.gameObject.SetActive(true);
        parcUI.BlinkDecoArrowButton();
        tutoStep = 1;
    }

    public void DecoTutoStep2()
    {
        tutoStep = 2;
        parcUI.tutoDecoArrow.gameObject.SetActive(false);
        parcUI.StopBlinkButton();
        ParcManager.Instance.ShowAdvisor(ParcManager.Instance.advisorData.tutoDecoMenu, "");
        OnAdvisorFinish += UpdateTutoStepDeco;
    }

    void UpdateTutoStepDeco()
    {
        OnAdvisorFinish = null;
        state = Parc_State.SELECTION;
        // Clearing inTutoDeco lets world clicks and the build button work normally in Update
        // again.
        inTutoDeco = false;
    }

    public void DecoTutoStep3()
    {
        tutoStep = 3;
        LastStepDeco();
    }

    public void LastStepDeco()
    {
        OnAdvisorFinish = null;
        state = Parc_State.DECOPLACEMENT;
    }

    public int GetNumberOfDifferentDecoration()
    {
        // Counts distinct decoIDs among filled slots: slots holding IDs 2, 2 and 5 count as 2.
        List<int> differentDecorationID = new List<int>();

        for (int i = 0; i < decoSlots.Length; i++)
        {
            if (decoSlots[i].currentDeco != null)
            {
                bool idAlreadyAdded = false;

                for (int j = 0; j < differentDecorationID.Count; j++)
                {
                    if (differentDecorationID[j] == decoSlots[i].currentDeco.decoID)
                    {
                        idAlreadyAdded = true;
                    }
                }

                if (!idAlreadyAdded)
                {
                    differentDecorationID.Add(decoSlots[i].currentDeco.decoID);
                }
            }

        }

        return differentDecorationID.Count;
    }

    public void TutoCamStep1()
    {
        // Shows the camera arrow. TutoCamEnding runs from Update once the camera is moved far
        // enough down.
        inTuto = true;
        OnAdvisorFinish = null;
        parcUI.HUD.gameObject.SetActive(true);
        parcUI.tutoCamArrow.gameObject.SetActive(true);
        parcUI.BlinkCamArrowButton();
    }

    public void TutoCamEnding()
    {
        inTutoCam = false;
        inTuto = false;
        parcUI.StopBlinkButton();
        parcUI.tutoCamArrow.gameObject.SetActive(false);
        ShowAdvisor(advisorData.tutoCamSucceed, "");
        OnAdvisorFinish += CheckUnlocks;

    }

    public void HandleEvent()
    {
        // Cancels any other pending call, so several OnEventEnd schedules collapse into the one
        // that fires first.
        CancelInvoke("HandleEvent");

        // Returns without rescheduling when paused or when every kind is at its limit. The next
        // spawn then waits for another OnEventEnd call.
        if (parcAnimationPaused || (waterEventInstance != null && skyEventInstance != null && meteoEventInstances.Count > 2))
        {
            return;
        }

        Debug.Log("spawn event");

        InteractiveObject newEvent = Instantiate(debrisPrefab, transform).GetComponent<InteractiveObject>();

        DebrisData randomEvent = null;
        Vector3 newEventPos = Vector3.zero;

        EventType randomType = lastEventType;
        bool stopEvent = false;
        int loopCount = 0;
        // Draws until it gets a kind that differs from the last one and is under its limit (one
        // water, one sky, three meteo). An unavailable kind is turned back into lastEventType to
        // force another draw. With water and sky both present, lastEventType is cleared so meteo
        // may repeat.
        while (randomType == lastEventType)
        {
            if (waterEventInstance != null && skyEventInstance != null)
            {
                lastEventType = EventType.NONE;
            }

            // Random.Range with ints excludes 3, so this draws EventType value 0, 1 or 2.
            randomType = (EventType)UnityEngine.Random.Range(0, 3);
            loopCount++;

            if (randomType == EventType.WATER && waterEventInstance != null)
            {
                randomType = lastEventType;
            }

            if (randomType == EventType.SKY && skyEventInstance != null)
            {
                randomType = lastEventType;
            }

            if (randomType == EventType.METEO && meteoEventInstances.Count > 2)
            {
                randomType = lastEventType;
            }

            // After 11 draws, the object instantiated above is destroyed and nothing spawns this
            // time.
            if (loopCount > 10 || (waterEventInstance != null && skyEventInstance != null && meteoEventInstances.Count > 2))
            {
                Destroy(newEvent.gameObject);
                stopEvent = true;
                break;
            }
        }


        if (stopEvent)
        {
            return;
        }

        if (randomType == EventType.WATER)
        {
            randomEvent = randomEventWaterlist[UnityEngine.Random.Range(0, randomEventWaterlist.Count)];
            waterEventInstance = newEvent;
            newEventPos = tileManager.seaPositions[UnityEngine.Random.Range(0, tileManager.seaPositions.Count)];

            // Redraws sea cells until one lies outside the island collider's bounds, so water
            // events start away from land.
            while (tileManager._collider.bounds.Contains(newEventPos))
            {
                newEventPos = tileManager.seaPositions[UnityEngine.Random.Range(0, tileManager.seaPositions.Count)];
            }
        }

        if (randomType == EventType.SKY)
        {

            randomEvent = randomEventSkyList[UnityEngine.Random.Range(0, randomEventSkyList.Count)];
            skyEventInstance = newEvent;
            // Sky and meteo events start at the camera's position on the FX sorting layer, meteo
            // drawn above sky (16 over 15), and are then moved off-screen below.
            newEvent._sRenderer.sortingLayerName = "FX";
            newEvent._sRenderer.sortingOrder = 15;
            newEventPos = ParcCameraManager.Instance.transform.position;
            newEventPos.z = 0;
        }

        if (randomType == EventType.METEO)
        {

            randomEvent = randomEventMeteoList[UnityEngine.Random.Range(0, randomEventMeteoList.Count)];
            newEvent._sRenderer.sortingLayerName = "FX";
            newEvent._sRenderer.sortingOrder = 16;
            newEventPos = ParcCameraManager.Instance.transform.position;
            newEventPos.z = 0;
            newEvent.isMeteoEvent = true;
            meteoEventInstances.Add(newEvent);

        }

        // Horizontal movers start one camDistance.x to the left or right of the starting point and
        // at a random height within ±camDistance.y, moving toward the other side.
        if (randomEvent.moveType == MoveType.HORIZONTAL)
        {
            int randomDirection = UnityEngine.Random.Range(0, 2);

            if (randomDirection == 0)
            {
                newEvent.direction = Vector3.right;
                newEventPos.x -= ParcCameraManager.Instance.camDistance.x;
                newEventPos.y += UnityEngine.Random.Range(-ParcCameraManager.Instance.camDistance.y, ParcCameraManager.Instance.camDistance.y);

            }

            if (randomDirection == 1)
            {
                newEvent.direction = Vector3.left;
                newEventPos.x += ParcCameraManager.Instance.camDistance.x;
                newEventPos.y += UnityEngine.Random.Range(-ParcCameraManager.Instance.camDistance.y, ParcCameraManager.Instance.camDistance.y);
            }

            newEventPos.z = 0;

        }

        // Free movers pick one of four directions and start one camDistance outside that edge. The
        // sprite is rotated 90 degrees for left or right and flipped for down.
        if (randomEvent.moveType == MoveType.MOVE)
        {
            int randomDirection = UnityEngine.Random.Range(0, 4);

            if (randomDirection == 0)
            {
                newEvent.direction = Vector3.right;
                newEvent._sRenderer.transform.Rotate(0, 0, -90);
                newEventPos.x -= ParcCameraManager.Instance.camDistance.x;
                newEventPos.y += UnityEngine.Random.Range(-ParcCameraManager.Instance.camDistance.y, ParcCameraManager.Instance.camDistance.y);

            }

            if (randomDirection == 1)
            {
                newEvent.direction = Vector3.left;
                newEvent._sRenderer.transform.Rotate(0, 0, 90);
                newEventPos.x += ParcCameraManager.Instance.camDistance.x;
                newEventPos.y += UnityEngine.Random.Range(-ParcCameraManager.Instance.camDistance.y, ParcCameraManager.Instance.camDistance.y);
            }

            if (randomDirection == 2)
            {
                newEvent.direction = Vector3.up;
                newEventPos.y -= ParcCameraManager.Instance.camDistance.y;

                newEventPos.x += UnityEngine.Random.Range(-ParcCameraManager.Instance.camDistance.x, ParcCameraManager.Instance.camDistance.x);

            }

            if (randomDirection == 3)
            {
                newEvent.direction = Vector3.down;
                newEvent._sRenderer.flipY = true;

                newEventPos.y += ParcCameraManager.Instance.camDistance.y;

                newEventPos.x += UnityEngine.Random.Range(-ParcCameraManager.Instance.camDistance.x, ParcCameraManager.Instance.camDistance.x);

            }
        }

        newEvent.isEvent = true;

        newEvent.transform.position = newEventPos;

        newEvent.InitDebris(randomEvent);

        // Remembering the kind stops the next spawn from repeating it, and the next spawn is
        // scheduled right away.
        lastEventType = randomType;
        OnEventEnd();
    }

    public void ResetEvent()
    {
        // Destroys every live event and clears the tracking, then restarts the timer through
        // OnEventEnd.
        if (waterEventInstance != null)
        {
            Destroy(waterEventInstance.gameObject);
        }

        if (skyEventInstance != null)
        {
            Destroy(skyEventInstance.gameObject);
        }

        for (int i = 0; i < meteoEventInstances.Count; i++)
        {
            if (meteoEventInstances[i] != null)
            {
                Destroy(meteoEventInstances[i].gameObject);
            }
        }

        lastEventType = EventType.NONE;
        meteoEventInstances = new List<InteractiveObject>();

        OnEventEnd();
    }

    public void OnEventEnd()
    {
        // Random.Range with floats includes both ends, so the next spawn comes 5 to 10 s later.
        Invoke("HandleEvent", UnityEngine.Random.Range(5f, 10f));
    }

    public AttractionData GetAttractionWithID(int attractionID)
    {
        // Linear search by ID. An unknown ID logs an error and returns null, which InitSlots
        // passes on to SetAttraction.
        foreach (AttractionData attraction in attractionDatas)
        {
            if (attraction.attractionID == attractionID)
            {
                return attraction;
            }
        }

        Debug.LogError($"Couldn't find an attraction with id {attractionID}");
        return null;
    }

    public void EndDemo()
    {
        // Fades the screen over 1 s, then deletes the save when the fade ends.
        GameManager.Instance.UI.FadeScreen(true, 1);
        Invoke("ReturnToMenu", 1);
    }

    public void ReturnToMenu()
    {
        OptionMenu.Instance.DeleteSave();
    }
}
