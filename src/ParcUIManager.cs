/*
 * Drives the park screen's UI layer: the HUD values, the paged attraction and decoration selection
 * windows, the placement confirm prompt, the memory reveal sequence, the unlock and focus windows,
 * the advisor and visitor speech bubbles, and the tutorial blinking cues. Choices are read from
 * and written back to ParcManager.Instance (currentChoice, currentDecoChoice, state), so paging,
 * buying and building all act on the same shared selection. The build path runs OpenBuildUI,
 * DisplayPage, StartBuilding (or the final-scene prompt and ResumePlacementAfterWarning),
 * OpenValidationUI, then YesBuild or NoBuild. LateUpdate moves the cursor image and recomputes one
 * hover flag per button each frame. Timed steps are chained with Invoke by method name, so
 * renaming those methods silently breaks the chains.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Rendering.Universal;
using Wednesday.Localization;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class ParcUIManager : MonoBehaviour
{

    /// <summary>
    /// Hidden from the Inspector and overwritten by InitUI with nameLabel's color, so any value set
    /// before InitUI is lost.
    /// </summary>
    [HideInInspector]
    public Color fontColor = Color.black;
    /// <summary>
    /// Price color used when the current item cannot be afforded; affordable prices are drawn in
    /// white instead.
    /// </summary>
    public Color parcBlack = Color.black;

    /// <summary>
    /// Hidden while the trigger warning popup or the memory screen is open, and shown again by
    /// CloseTriggerWarningUI and ReturnToHud.
    /// </summary>
    public RectTransform HUD;
    public RectTransform buildUI;
    public RectTransform decoUI;
    public RectTransform validationUI;
    public RectTransform memoryUI;
    /// <summary>
    /// Overlay shown behind the selection, deco, unlock and focus windows, and hidden when
    /// placement starts or the player returns to the HUD.
    /// </summary>
    public RectTransform alphaLayer;
    public RectTransform advisorBubbleTransform;

    public RectTransform memoryButton;
    public RectTransform buildButton;
    public RectTransform decoButton;

    public RectTransform pauseButton;

    public RectTransform validationMenuYes;
    public RectTransform validationMenuNo;

    /// <summary>
    /// The rect that every hover test in LateUpdate checks against; its anchored position follows
    /// ParcManager.mousePosUI in top view.
    /// </summary>
    public RectTransform cursorTransform;
    /// <summary>
    /// Region of the HUD whose overlap with the cursor sets hoverHUD; it does not select any
    /// button.
    /// </summary>
    public RectTransform hudDeadZoneTransform;

    public RectTransform journalButton;
    public RectTransform settingsButton;

    public RectTransform moneygaugeFXtransform;
    public RectTransform visitorgaugeFXtransform;

    public RectTransform focusUI;

    public RectTransform IDCard;

    public RectTransform advisorBubbleParent;
    public RectTransform grayLayer;

    public Image advisor;

    public Image cursor;
    public Image cursorPreview;
    public Image cursorDecoPreview;

    public Image memoryIcon;
    public Image memoryFade;

    /// <summary>
    /// Only the x component is used: tweens move the advisor to this x, or to its negation in the
    /// trigger warning path.
    /// </summary>
    public Vector2 advisorStartPos;
    public Vector2 advisorFinalPos;

    public TextMeshProUGUI moneyHUDLabel;
    public TextMeshProUGUI visitorHUDLabel;
    public TextMeshProUGUI dateHUDLabel;

    /// <summary>
    /// Effect prefabs for gauge changes: element 0 is spawned for an increase and element 1 for a
    /// decrease, so at least two entries are needed.
    /// </summary>
    public GameObject[] UIFX;

    public Animator tutoActionParcAnimator;

    /// <summary>
    /// Animator controllers for the tutorial action prompt: 0 for mouse, 1 when gamepad mode is set
    /// but no gamepad is connected, 2 when a gamepad is present.
    /// </summary>
    public RuntimeAnimatorController[] tutoActionTypes;

    [HideInInspector]
    public bool inAdvisorBubbleTransition = false;

    public Image tutoCamArrow;

    public Image tutoBuildArrow;
    public Image tutoDecoArrow;
    public Image tutoWarningArrow;
    /// <summary>
    /// Frame arrays stepped through by the arrow blink loops every 0.1 s; the up frames serve both
    /// the build and deco arrows.
    /// </summary>
    public Sprite[] arrowBlinkSprites;
    public Sprite[] arrowUpSprites;
    public Sprite[] ArrowLeftSprites;

    /// <summary>
    /// Element 0 is shown while park animation is paused and element 1 otherwise, paired with the
    /// same index in speedButtonSprites.
    /// </summary>
    public Sprite[] speedButtonRegularSprites;

    /// <summary>
    /// Frame counter shared by all four arrow blink loops; each loop wraps it to 0 once it passes
    /// the last index of the array that loop uses.
    /// </summary>
    private int arrowTutoState = 0;

    public UnityEngine.UI.SpriteState[] speedButtonSprites;

    /// <summary>
    /// On/off phase shared by the button blink loops; each tick flips it and selects or deselects a
    /// button accordingly.
    /// </summary>
    bool blink = true;

    [Header("selection Screen")]
    public Image previewImage;

    /// <summary>
    /// Indexed by an attraction's dangerLevel minus one, so level 1 uses element 0; dangerSprites
    /// uses the same indexing.
    /// </summary>
    public Sprite[] dangerRegularSprite;
    public UnityEngine.UI.SpriteState[] dangerSprites;

    public Button validateSelectionButton;
    public Button previousButton;
    public Button nextButton;
    public Button triggerWarningButton;
    public Button crossAttractionButton;

    public TextMeshProUGUI nameLabel;
    public TextMeshProUGUI typeLabel;
    public TextMeshProUGUI descriptionLabel;
    public TextMeshProUGUI priceLabel;
    public TextMeshProUGUI validationSentance;
    public TextMeshProUGUI memoryLabel;
    public TextMeshProUGUI newLabel;

    public RectTransform previousButtonTransform;
    public RectTransform nextButtonTransform;
    public RectTransform triggerWarningButtonTransform;
    public RectTransform startBuildTransform;
    public RectTransform selectionBGTransform;
    public RectTransform crossAttractionTransform;

    /// <summary>
    /// Element 0 is the normal look and element 1 the too-expensive look; both the attraction and
    /// decoration validate buttons use these.
    /// </summary>
    public Sprite[] validateButtonRegularSprites;

    public UnityEngine.UI.SpriteState[] validateButtonSprites;

    /// <summary>
    /// Set by DisplayPage when the shown attraction is too expensive; while true
    /// BlinkYesBuildButton keeps rescheduling but stops toggling selection.
    /// </summary>
    bool validateButtonLocked = false;

    [HideInInspector]
    public ParcSlot selectedSlot;

    /// <summary>
    /// Decoration counterpart of selectedSlot, set by OpenValidationUIDeco and only used when
    /// selectedSlot is null.
    /// </summary>
    [HideInInspector]
    public DecoSlot selectedSlotDeco;



    [Header("Deco Screen")]
    public Image decoPreviewImage;

    public TextMeshProUGUI decoNameLabel;
    public TextMeshProUGUI decoDescriptionLabel;
    public TextMeshProUGUI decoPriceLabel;
    public TextMeshProUGUI incomeLabel;

    public Button decoValidateSelectionButton;
    public Button decoPreviousButton;
    public Button decoNextButton;
    public Button crossDecoButton;

    public RectTransform decoPreviousButtonTransform;
    public RectTransform decoNextButtonTransform;
    public RectTransform decoStartBuildTransform;
    public RectTransform decoBGTransform;
    public RectTransform crossDecoTransform;

    public TextMeshProUGUI advisorLine;
    public TextMeshProUGUI advisorLineBackUp;
    public TextMeshProUGUI memoryName;

    /// <summary>
    /// The hover flags below are recomputed each LateUpdate from cursor overlap; the false-to-true
    /// change selects the matching button and clears the other button flags.
    /// </summary>
    [HideInInspector]
    public bool hoverBuild;
    [HideInInspector]
    public bool hoverDeco;
    [HideInInspector]
    public bool hoverPause;
    [HideInInspector]
    public bool hoverYesBuild;
    [HideInInspector]
    public bool hoverNoBuild;
    [HideInInspector]
    public bool hoverMemory;
    [HideInInspector]
    public bool hoverHUD;
    [HideInInspector]
    public bool hoverSettings;
    [HideInInspector]
    public bool hoverJournal;
    [HideInInspector]
    public bool hoverTriggerWarningButton;
    [HideInInspector]
    public bool hoverNext;
    [HideInInspector]
    public bool hoverPrevious;
    [HideInInspector]
    public bool hoverStartBuild;
    [HideInInspector]
    public bool hoverNextDeco;
    [HideInInspector]
    public bool hoverPreviousDeco;
    [HideInInspector]
    public bool hoverStartBuildDeco;
    [HideInInspector]
    public bool hoverSelectionWindow;
    [HideInInspector]
    public bool hoverDecoWindow;
    [HideInInspector]
    public bool hoverFocusOk;
    [HideInInspector]
    public bool hoverFocusJournal;
    [HideInInspector]
    public bool hoverFocusWindow;
    [HideInInspector]
    public bool hoverCrossAttraction;
    [HideInInspector]
    public bool hoverCrossDeco;


    [Header("Visitor/bottle bubble")]
    //WORLD POS
    public RectTransform visitorBubble;

    public TextMeshProUGUI visitorBubbleText;
    /// <summary>
    /// Canvas-space offset added after converting the owner's world position, so the bubble sits
    /// beside the owner rather than on it.
    /// </summary>
    public Vector2 visitorBubbleOffset;
    /// <summary>
    /// Object the visitor bubble follows; only a close request from this same object hides the
    /// bubble.
    /// </summary>
    GameObject visitorBubbleOwner;

    [HideInInspector]
    public string lastBottleText = "";


    [Header("Unlock Screen")]
    public Image unlockPreviewImage;
    [Header("Unlock Screen")]
    public Image unlockDecoPreviewImage;
    public TextMeshProUGUI unlockTitleLabel;
    public TextMeshProUGUI unlockNameLabel;
    public GameObject unlockAttractionBG;
    public GameObject unlockDecoBG;
    /// <summary>
    /// Title and name label positions differ between the attraction and decoration layouts and are
    /// applied by ShowUnlockWindow.
    /// </summary>
    public Vector2 titlePosAttr;
    public Vector2 titlePosDeco;
    public Vector2 namePosAttra;
    public Vector2 namePosDeco;

    public RectTransform unlockUIRoot;

    public AudioClip unlockSFX;

    [HideInInspector]
    public bool canSkipUnlock;

    [Header("Focus Screen")]
    public Image focusImage;

    public Button focusValidateButton;
    public Button focusHistoryButton;
    public RectTransform focusValidateButtonTransform;
    public RectTransform focusHistoryButtonTransform;
    public RectTransform focusBGTransform;
    public TextMeshProUGUI focusNameLabel;
    public TextMeshProUGUI focusTypeLabel;
    public TextMeshProUGUI focusDescriptionLabel;
    public TextMeshProUGUI focusMemoryLabel;
    public TextMeshProUGUI relationTypeLabel;

    [HideInInspector]
    public AttractionData focusAttraction;

    /// <summary>
    /// Applies the saved font choice and size to every parc label, then resets the transient UI
    /// state. The font index comes from gameData.currentParcFont and must be a valid index into
    /// baseSettings.parcFonts.
    /// </summary>
    public void InitUI()
    {
        int fontChoice = OptionMenu.Instance.gameData.currentParcFont;

        nameLabel.font = OptionMenu.Instance.baseSettings.parcFonts[fontChoice];
        descriptionLabel.font = OptionMenu.Instance.baseSettings.parcFonts[fontChoice];
        typeLabel.font = OptionMenu.Instance.baseSettings.parcFonts[fontChoice];
        priceLabel.font = OptionMenu.Instance.baseSettings.parcFonts[fontChoice];
        moneyHUDLabel.font = OptionMenu.Instance.baseSettings.parcFonts[fontChoice];
        visitorHUDLabel.font = OptionMenu.Instance.baseSettings.parcFonts[fontChoice];
        dateHUDLabel.font = OptionMenu.Instance.baseSettings.parcFonts[fontChoice];
        validationSentance.font = OptionMenu.Instance.baseSettings.parcFonts[fontChoice];
        memoryLabel.font = OptionMenu.Instance.baseSettings.parcFonts[fontChoice];
        advisorLine.font = OptionMenu.Instance.baseSettings.parcFonts[fontChoice];
        advisorLineBackUp.font = OptionMenu.Instance.baseSettings.parcFonts[fontChoice];
        newLabel.font = OptionMenu.Instance.baseSettings.parcFonts[fontChoice];
        // fontColor is captured from nameLabel so other code can restore labels to their default
        // color.
        fontColor = nameLabel.color;

        focusNameLabel.font = OptionMenu.Instance.baseSettings.parcFonts[fontChoice];
        focusDescriptionLabel.font = OptionMenu.Instance.baseSettings.parcFonts[fontChoice];
        focusTypeLabel.font = OptionMenu.Instance.baseSettings.parcFonts[fontChoice];
        focusMemoryLabel.font = OptionMenu.Instance.baseSettings.parcFonts[fontChoice];

        decoDescriptionLabel.font = OptionMenu.Instance.baseSettings.parcFonts[fontChoice];
        decoNameLabel.font = OptionMenu.Instance.baseSettings.parcFonts[fontChoice];
        decoPriceLabel.font = OptionMenu.Instance.baseSettings.parcFonts[fontChoice];
        incomeLabel.font = OptionMenu.Instance.baseSettings.parcFonts[fontChoice];


        descriptionLabel.fontSize = OptionMenu.Instance.gameData.parcFontSize;
        priceLabel.fontSize = OptionMenu.Instance.gameData.parcFontSize;
        decoDescriptionLabel.fontSize = OptionMenu.Instance.gameData.parcFontSize;
        memoryLabel.fontSize = OptionMenu.Instance.gameData.parcFontSize;
        validationSentance.fontSize = OptionMenu.Instance.gameData.parcFontSize;
        unlockNameLabel.fontSize = OptionMenu.Instance.gameData.parcFontSize;
        focusDescriptionLabel.fontSize = OptionMenu.Instance.gameData.parcFontSize;
        focusMemoryLabel.fontSize = OptionMenu.Instance.gameData.parcFontSize;
        advisorLine.fontSize = OptionMenu.Instance.gameData.parcFontSize;
        advisorLineBackUp.fontSize = OptionMenu.Instance.gameData.parcFontSize;
        incomeLabel.fontSize = OptionMenu.Instance.gameData.parcFontSize;

        // The visitor bubble text is 16 points smaller than the rest, e.g. a parcFontSize of 48
        // gives 32.
        visitorBubbleText.fontSize = OptionMenu.Instance.gameData.parcFontSize-16; //smaller
        decoPriceLabel.fontSize = OptionMenu.Instance.gameData.parcFontSize;
        typeLabel.fontSize = OptionMenu.Instance.gameData.parcFontSize;
        moneyHUDLabel.fontSize = OptionMenu.Instance.gameData.parcFontSize;
        visitorHUDLabel.fontSize = OptionMenu.Instance.gameData.parcFontSize;
        dateHUDLabel.fontSize = OptionMenu.Instance.gameData.parcFontSize;
        focusTypeLabel.fontSize = OptionMenu.Instance.gameData.parcFontSize;

        // Titles snap to one of two sizes: a parcFontSize below 64 gives 64, anything from 64 up
        // gives 72; e.g. 40 gives 64 and 64 gives 72.
        int titleFontSize = OptionMenu.Instance.gameData.parcFontSize;
        if (titleFontSize < 64)
        {
            titleFontSize = 64;
        }
        else
        {
            titleFontSize = 72;
        }
        unlockTitleLabel.fontSize = titleFontSize;
        decoNameLabel.fontSize = titleFontSize;
        nameLabel.fontSize = titleFontSize;
        focusNameLabel.fontSize = titleFontSize;

        // Clears the bubble transition flag and all button hover flags, hides the advisor bubble,
        // and closes the visitor bubble with its own owner so the owner check passes.
        inAdvisorBubbleTransition = false;

        DisableOtherHover();
        DisplayAdvisorBubble(false);
        CloseVisitorBubble(visitorBubbleOwner);
        // Brings the pause button sprite in line with the current paused state.
        UpdateSpeedButtonImage();
    }


    /// <summary>
    /// Opens the attraction selection window and shows the current choice. Does nothing when no
    /// attraction is available or while the advisor is speaking.
    /// </summary>
    public void OpenBuildUI()
    {
        if (ParcManager.Instance.attractionsAvailable.Count <= 0)
            return;

        if (ParcManager.Instance.state == Parc_State.ADVISOR)
            return;

        // With a single attraction the arrows are hidden; PreviousPage and NextPage test
        // activeSelf, so paging is then ignored too.
        if (ParcManager.Instance.attractionsAvailable.Count == 1)
        {
            previousButton.gameObject.SetActive(false);
            nextButton.gameObject.SetActive(false);
        }
        else
        {
            previousButton.gameObject.SetActive(true);
            nextButton.gameObject.SetActive(true);
        }

        alphaLayer.gameObject.SetActive(true);
        buildUI.gameObject.SetActive(true);

        // SELECTION is the state that paging and StartBuilding require, so it must be set before
        // the window can be used.
        ParcManager.Instance.ChangeState(Parc_State.SELECTION);


        // During the tutorial the validate button stays hidden until later tutorial steps.
        if (ParcManager.Instance.inTuto)
        {
            ParcManager.Instance.TutoStep2();
            validateSelectionButton.gameObject.SetActive(false);
        }
        else
        {
            validateSelectionButton.gameObject.SetActive(true);
        }


        // Day 0 hides the trigger warning button, day 1 shows it and starts its tutorial, later
        // days just show it. This runs before DisplayPage because DisplayPage only updates the
        // danger sprite when the button is active.
        if (OptionMenu.Instance.gameData.currentDay == 0)
        {
            triggerWarningButton.gameObject.SetActive(false);
        }
        else if (OptionMenu.Instance.gameData.currentDay == 1)
        {
            triggerWarningButton.gameObject.SetActive(true);
            ParcManager.Instance.TutoTriggerWarning();
        }
        else
        {
            triggerWarningButton.gameObject.SetActive(true);
        }

        DisplayPage();

        AudioManager.Instance.PlaySound(AudioManager.Instance.PickRandomSound(ParcManager.Instance.clicUISounds));

        // In this final sequence the advisor slides back to its start x over 0.5 s, its bubble and
        // the build arrow are hidden, and blinking stops.
        if (ParcManager.Instance.inOrcoFinal2)
        {
            tutoBuildArrow.gameObject.SetActive(false);
            DisplayAdvisorBubble(false);
            LeanTween.moveLocalX(advisor.gameObject, advisorStartPos.x, 0.5f);
            StopBlinkButton();
            ParcManager.Instance.advisorInBackground = false;
        }
    }

    /// <summary>
    /// Fills the selection window from attractionsAvailable[currentChoice]; currentChoice must
    /// already be in range, which the paging methods ensure by wrapping.
    /// </summary>
    public void DisplayPage()
    {
        AttractionData currentAttraction = ParcManager.Instance.attractionsAvailable[ParcManager.Instance.currentChoice];

        nameLabel.text = Localization_Manager.Get_Text(currentAttraction.nameKey);
        typeLabel.text = Localization_Manager.Get_Text(currentAttraction.typeKey);
        descriptionLabel.text = Localization_Manager.Get_Text(currentAttraction.descriptionKey);

        previewImage.sprite = currentAttraction.image;

        // The danger icon is only refreshed while the trigger warning button is visible;
        // dangerLevel must lie between 1 and the length of dangerRegularSprite.
        if (triggerWarningButton.gameObject.activeSelf == true)
        {
            triggerWarningButton.image.sprite = dangerRegularSprite[currentAttraction.dangerLevel - 1];
            triggerWarningButton.spriteState = dangerSprites[currentAttraction.dangerLevel - 1];
        }

        priceLabel.text = currentAttraction.price.ToString();

        // The memory label always shows the same ride income text, whichever attraction is on the
        // page.
        memoryLabel.text = Localization_Manager.Get_Text("IncomeRide");

        // When unaffordable the button only changes its look and sets validateButtonLocked; it
        // stays clickable, and StartBuilding repeats the CanPurchase check and shows the advisor
        // instead.
        if (!ParcManager.Instance.CanPurchase(currentAttraction.price))
        {
            priceLabel.color = parcBlack;

            validateSelectionButton.image.sprite = validateButtonRegularSprites[1];
            validateSelectionButton.spriteState = validateButtonSprites[1];
            validateButtonLocked = true;
        }
        else
        {
            // The affordable branch also resets the button's color and interactable flag, undoing
            // any tint or lock applied elsewhere.
            priceLabel.color = Color.white;
            validateSelectionButton.image.color = Color.white;
            validateSelectionButton.interactable = true;

            validateSelectionButton.image.sprite = validateButtonRegularSprites[0];
            validateSelectionButton.spriteState = validateButtonSprites[0];
            validateButtonLocked = false;
        }

        if (ParcManager.Instance.inTuto)
        {
            ParcManager.Instance.TutoStep3();
        }

        // The arrow sound plays on every display, so opening the window plays it as well as
        // paging.
        AudioManager.Instance.PlaySound(AudioManager.Instance.PickRandomSound(ParcManager.Instance.arrowSounds));
    }

    /// <summary>
    /// Returns the localized name of the memory linked to a scene. If the scene has a follow-up
    /// (followUpScene other than -1), the follow-up's name is returned instead; only one step is
    /// followed, e.g. scene 5 with follow-up 7 gives the name of scene 7 even if 7 has its own
    /// follow-up.
    /// </summary>
    public string GetMemoryName(int sceneID)
    {
        SceneData sceneData = GameManager.Instance.GetSceneWithID(sceneID);

        //MANAGE FOLLOOWUP
        if (sceneData.followUpScene != -1)
        {
            SceneData followSceneData = GameManager.Instance.GetSceneWithID(sceneData.followUpScene);
            return Localization_Manager.Get_Text(followSceneData.nameKey);
        }

        return Localization_Manager.Get_Text(sceneData.nameKey);
    }

    /// <summary>
    /// Writes money, satisfaction and date into the HUD; satisfaction gets a percent sign, e.g. 75
    /// becomes "75%".
    /// </summary>
    public void RefreshHUDValues()
    {
        moneyHUDLabel.text = OptionMenu.Instance.gameData.money.ToString();
        visitorHUDLabel.text = ParcManager.Instance.satisfactionValue.ToString() + "%";


        string dateText = "";

        // Once the park is destroyed the date label is fixed; otherwise dateKeys is indexed by
        // currentDay, which must be in range.
        if (OptionMenu.Instance.gameData.parcDestroyed)
        {
            dateText = Localization_Manager.Get_Text("Date1Key");
        }
        else
        {
            dateText = Localization_Manager.Get_Text(ParcManager.Instance.advisorData.dateKeys[OptionMenu.Instance.gameData.currentDay]);
        }

        dateHUDLabel.text = dateText;
    }

    /// <summary>
    /// Spawns a gauge effect under the target: increase uses UIFX[0], decrease UIFX[1]. SetParent
    /// with worldPositionStays false keeps the prefab's own local layout relative to the target.
    /// </summary>
    public void PlayUIFX(bool increase, RectTransform target)
    {
        int index = 0;
        if (!increase)
        {
            index = 1;
        }

        GameObject temp = Instantiate(UIFX[index]);
        RectTransform rT = temp.GetComponent<RectTransform>();
        rT.SetParent(target, false);
    }

    /// <summary>
    /// Steps back one attraction and wraps to the last one, e.g. with 4 attractions choice 0
    /// becomes 3. Ignored if the arrow is hidden or the state is not SELECTION.
    /// </summary>
    public void PreviousPage()
    {
        if (!previousButton.gameObject.activeSelf)
            return;

        if (ParcManager.Instance.state != Parc_State.SELECTION)
            return;

        ParcManager.Instance.currentChoice--;
        if (ParcManager.Instance.currentChoice < 0)
        {
            ParcManager.Instance.currentChoice = ParcManager.Instance.attractionsAvailable.Count - 1;
        }
        DisplayPage();
    }

    /// <summary>
    /// Steps forward and wraps to the first attraction, e.g. with 4 attractions choice 3 becomes 0.
    /// </summary>
    public void NextPage()
    {
        if (!nextButton.gameObject.activeSelf)
            return;

        if (ParcManager.Instance.state != Parc_State.SELECTION)
            return;

        ParcManager.Instance.currentChoice++;
        if (ParcManager.Instance.currentChoice > ParcManager.Instance.attractionsAvailable.Count - 1)
        {
            ParcManager.Instance.currentChoice = 0;
        }

        DisplayPage();
    }

    /// <summary>
    /// Opens the warning popup for the current attraction's scene and passes CloseTriggerWarningUI
    /// as its close callback, which restores the build window and HUD hidden here.
    /// </summary>
    public void OpenTriggerWarningUI()
    {
        int wantedAttractionID = ParcManager.Instance.attractionsAvailable[ParcManager.Instance.currentChoice].sceneID;

        SceneData wantedSceneData = GameManager.Instance.GetSceneWithID(wantedAttractionID);

        //OPEN UI POPUP WITH TRIGGER WARNING
        GameManager.Instance.UI.OpenWarningMenu(wantedSceneData.nameKey, wantedSceneData.triggerWarningKey, wantedSceneData.triggerWarningExtendedKey, CloseTriggerWarningUI);
        buildUI.gameObject.SetActive(false);
        HUD.gameObject.SetActive(false);


        if (ParcManager.Instance.inTutoWarning)
        {
            tutoWarningArrow.gameObject.SetActive(false);
            DisplayAdvisorBubble(false);
            // Here the advisor slides to the negated start x, unlike OpenBuildUI which uses the
            // start x as is.
            LeanTween.moveLocalX(advisor.gameObject, advisorStartPos.x * -1f, 0.5f);
            StopBlinkButton();
            ParcManager.Instance.advisorInBackground = false;
        }

        AudioManager.Instance.PlaySound(AudioManager.Instance.PickRandomSound(ParcManager.Instance.clicUISounds));
    }

    /// <summary>
    /// Close callback of the warning popup; in the warning tutorial it also advances to the
    /// tutorial's second part.
    /// </summary>
    public void CloseTriggerWarningUI()
    {
        buildUI.gameObject.SetActive(true);
        HUD.gameObject.SetActive(true);

        if (ParcManager.Instance.inTutoWarning)
        {
            ParcManager.Instance.TutoTriggerWarningPart2();
        }
    }

    /// <summary>
    /// Confirms the chosen attraction and switches to placement mode. Only acts in SELECTION; if
    /// the player cannot afford it the advisor explains instead and ReturnToSelection runs when the
    /// advisor finishes.
    /// </summary>
    public void StartBuilding()
    {
        if (ParcManager.Instance.state != Parc_State.SELECTION)
            return;

        //Buy attraction
        if (!ParcManager.Instance.CanPurchase(ParcManager.Instance.attractionsAvailable[ParcManager.Instance.currentChoice].price))
        {
            if (ParcManager.Instance.state != Parc_State.ADVISOR)
            {
                // The tutorial uses its own advisor line for the too-expensive case; otherwise the
                // generic no-money line is shown.
                if (ParcManager.Instance.inTuto)
                {
                    ParcManager.Instance.ShowAdvisor(ParcManager.Instance.advisorData.tutoCantBuy, "");
                }
                else
                {
                    ParcManager.Instance.ShowAdvisor(null, ParcManager.Instance.advisorData.noMoney);
                }

                AudioManager.Instance.PlaySound(ParcManager.Instance.mistakeSound);

                //OnlyCallBack Once : we have not call advisor since we do not want any callback from other function of advisor
                ParcManager.OnAdvisorFinish += ParcManager.Instance.ReturnToSelection;
            }
            return;
        }

        int wantedAttractionID = ParcManager.Instance.attractionsAvailable[ParcManager.Instance.currentChoice].sceneID;
        SceneData wantedSceneData = GameManager.Instance.GetSceneWithID(wantedAttractionID);
        //PRE FINAL SCENE CHEKING
        if (wantedSceneData.preFinalScene)
        {
            GameManager.Instance.UI.OpenConfirmPrompt("FinalSceneWarning", ResumePlacementAfterWarning);
            return;
        }


        // Entering placement: the cursor carries the attraction image as a preview and the
        // selection overlays are hidden.
        cursor.enabled = true;
        cursorPreview.sprite = ParcManager.Instance.attractionsAvailable[ParcManager.Instance.currentChoice].image;
        cursorPreview.gameObject.SetActive(true);
        alphaLayer.gameObject.SetActive(false);
        buildUI.gameObject.SetActive(false);

        ParcManager.Instance.ChangeState(Parc_State.PLACEMENT);

        if (ParcManager.Instance.inTuto)
        {
            ParcManager.Instance.TutoStep5();
        }

        // After the park is destroyed the camera is sent to the first slot, so slots must hold at
        // least one element.
        if (OptionMenu.Instance.gameData.parcDestroyed)
        {
            ParcCameraManager.LookTarget(ParcManager.Instance.slots[0].transform);
            StopBlinkButton();
        }

        AudioManager.Instance.PlaySound(ParcManager.Instance.yesSound);
    }

    /// <summary>
    /// Repeats the placement entry of StartBuilding after the final-scene prompt is confirmed,
    /// without the parcDestroyed camera step; keep both in step when changing either.
    /// </summary>
    public void ResumePlacementAfterWarning()
    {
        cursor.enabled = true;
        cursorPreview.sprite = ParcManager.Instance.attractionsAvailable[ParcManager.Instance.currentChoice].image;
        cursorPreview.gameObject.SetActive(true);
        alphaLayer.gameObject.SetActive(false);
        buildUI.gameObject.SetActive(false);

        ParcManager.Instance.ChangeState(Parc_State.PLACEMENT);

        if (ParcManager.Instance.inTuto)
        {
            ParcManager.Instance.TutoStep5();
        }

        AudioManager.Instance.PlaySound(ParcManager.Instance.yesSound);
    }

    /// <summary>
    /// Stores the clicked slot and opens the yes/no prompt. The cursor preview is hidden because
    /// the slot now shows the choice.
    /// </summary>
    public void OpenValidationUI(ParcSlot slot)
    {
        selectedSlot = slot;

        //Open confirm menu
        validationUI.gameObject.SetActive(true);

        ParcManager.Instance.ChangeState(Parc_State.VALIDATION);
        cursorPreview.gameObject.SetActive(false);

        validationSentance.text = Localization_Manager.Get_Text("ButtonBuild");

        // With a gamepad the cursor jumps to the yes button: its anchored position minus the
        // camera position, raised by half the validation panel's height.
        if (GameManager.usingGamepad)
        {
            cursor.rectTransform.anchoredPosition = validationMenuYes.anchoredPosition - (Vector2)ParcCameraManager.Instance.transform.position + new Vector2(0f, validationUI.sizeDelta.y / 2f);
        }
    }

    /// <summary>
    /// Decoration counterpart of OpenValidationUI, storing the slot in selectedSlotDeco.
    /// </summary>
    public void OpenValidationUIDeco(DecoSlot slot)
    {
        selectedSlotDeco = slot;

        //Open confirm menu
        validationUI.gameObject.SetActive(true);

        ParcManager.Instance.ChangeState(Parc_State.VALIDATION);
        cursorDecoPreview.gameObject.SetActive(false);

        validationSentance.text = Localization_Manager.Get_Text("DecoBuild");

        if (GameManager.usingGamepad)
        {
            cursor.rectTransform.anchoredPosition = validationMenuYes.anchoredPosition - (Vector2)ParcCameraManager.Instance.transform.position + new Vector2(0f, validationUI.sizeDelta.y / 2f);
        }
    }


    /// <summary>
    /// Builds the selected item on the stored slot. Input is locked first; an attraction slot takes
    /// priority over a deco slot, and each uses the current attraction or decoration choice.
    /// </summary>
    public void YesBuild()
    {

        GameManager.Instance.LockInput();

        validationUI.gameObject.SetActive(false);

        if (selectedSlot != null)
        {
            selectedSlot._previewRenderer.gameObject.SetActive(false);
            selectedSlot._sRenderer.sprite = selectedSlot.regularSprite;
            selectedSlot.BuildAttraction(ParcManager.Instance.attractionsAvailable[ParcManager.Instance.currentChoice]);

            // Clearing the slot reference keeps a later YesBuild or NoBuild from acting on the
            // same slot twice.
            selectedSlot = null;
        }
        else if (selectedSlotDeco != null)
        {
            selectedSlotDeco._previewRenderer.gameObject.SetActive(false);

            selectedSlotDeco._sRenderer.sprite = selectedSlotDeco.regularSprite;
            selectedSlotDeco.BuildDecoration(ParcManager.Instance.decorationDatasAvailable[ParcManager.Instance.currentDecoChoice]);

            selectedSlotDeco = null;
        }

        // Lets other slots respond to clicks again once the prompt is closed.
        ParcManager.Instance.lockOtherSlotClic = false;

        AudioManager.Instance.PlaySound(ParcManager.Instance.yesSound);
    }

    /// <summary>
    /// Cancels the prompt: the slot returns to its normal sprite, its preview is cleared, and the
    /// state goes back to PLACEMENT or DECOPLACEMENT so another slot can be chosen.
    /// </summary>
    public void NoBuild()
    {
        GameManager.Instance.LockInput();

        validationUI.gameObject.SetActive(false);

        ParcCameraManager.Instance.type = CameraType.FOLLOW_CURSOR;

        ParcManager.Instance.lockOtherSlotClic = false;

        if (selectedSlot != null)
        {
            selectedSlot._previewRenderer.gameObject.SetActive(false);
            selectedSlot._sRenderer.sprite = selectedSlot.regularSprite;
            selectedSlot._previewRenderer.sprite = null;

            //RESET SELECTION
            cursorPreview.gameObject.SetActive(true);

            selectedSlot = null;


            ParcManager.Instance.ChangeState(Parc_State.PLACEMENT);
        }
        else if (selectedSlotDeco != null)
        {
            selectedSlotDeco._previewRenderer.gameObject.SetActive(false);
            selectedSlotDeco._sRenderer.sprite = selectedSlotDeco.regularSprite;
            selectedSlotDeco._previewRenderer.sprite = null;

            cursorDecoPreview.gameObject.SetActive(true);

            selectedSlotDeco = null;

            ParcManager.Instance.ChangeState(Parc_State.DECOPLACEMENT);
        }

        AudioManager.Instance.PlaySound(AudioManager.Instance.PickRandomSound(ParcManager.Instance.clicUISounds));


        if (OptionMenu.Instance.gameData.parcDestroyed)
        {
            ParcCameraManager.Instance.type = CameraType.FOLLOW_CURSOR;
        }
    }

    #region Deco


    /// <summary>
    /// Opens the decoration selection window, following the same rules as OpenBuildUI. It shares
    /// the SELECTION state, so the attraction and decoration paging methods are both gated by it.
    /// </summary>
    public void OpenDecoUI()
    {
        if (ParcManager.Instance.decorationDatasAvailable.Count <= 0)
            return;

        if (ParcManager.Instance.state == Parc_State.ADVISOR)
            return;

        if (ParcManager.Instance.decorationDatasAvailable.Count == 1)
        {
            decoPreviousButton.gameObject.SetActive(false);
            decoNextButton.gameObject.SetActive(false);
        }
        else
        {
            decoPreviousButton.gameObject.SetActive(true);
            decoNextButton.gameObject.SetActive(true);
        }

        alphaLayer.gameObject.SetActive(true);
        decoUI.gameObject.SetActive(true);

        ParcManager.Instance.ChangeState(Parc_State.SELECTION);


        DisplayPageDeco();

        AudioManager.Instance.PlaySound(AudioManager.Instance.PickRandomSound(ParcManager.Instance.clicUISounds));

        if (ParcManager.Instance.inTutoDeco)
        {
            ParcManager.Instance.DecoTutoStep2();
        }
    }

    /// <summary>
    /// Fills the decoration window from decorationDatasAvailable[currentDecoChoice]. Unlike
    /// DisplayPage, no lock flag is set when the item is unaffordable.
    /// </summary>
    public void DisplayPageDeco()
    {
        DecoData currentDeco = ParcManager.Instance.decorationDatasAvailable[ParcManager.Instance.currentDecoChoice];


        decoNameLabel.text = Localization_Manager.Get_Text(currentDeco.nameKey);
        decoDescriptionLabel.text = Localization_Manager.Get_Text(currentDeco.descriptionKey);

        decoPreviewImage.sprite = currentDeco.image;

        decoPriceLabel.text = currentDeco.price.ToString();

        if (!ParcManager.Instance.CanPurchaseDeco(currentDeco.price))
        {
            decoPriceLabel.color = parcBlack;

            decoValidateSelectionButton.image.sprite = validateButtonRegularSprites[1];
            decoValidateSelectionButton.spriteState = validateButtonSprites[1];
        }
        else
        {
            decoPriceLabel.color = Color.white;
            decoValidateSelectionButton.image.color = Color.white;
            decoValidateSelectionButton.interactable = true;

            decoValidateSelectionButton.image.sprite = validateButtonRegularSprites[0];
            decoValidateSelectionButton.spriteState = validateButtonSprites[0];
        }

        // The income text depends on rarity; a rarity that matches none of the three cases leaves
        // the previous text in place.
        if(currentDeco.rarity == Rarity.COMMON)
        {
            incomeLabel.text = Localization_Manager.Get_Text("IncomeDeco1");
        }
        if (currentDeco.rarity == Rarity.MEDIUM)
        {
            incomeLabel.text = Localization_Manager.Get_Text("IncomeDeco2");
        }
        if (currentDeco.rarity == Rarity.LUXURY)
        {
            incomeLabel.text = Localization_Manager.Get_Text("IncomeDeco3");
        }


        AudioManager.Instance.PlaySound(AudioManager.Instance.PickRandomSound(ParcManager.Instance.arrowSounds));

    }

    /// <summary>
    /// Wraps to the last decoration when stepping back from index 0.
    /// </summary>
    public void PreviousPageDeco()
    {
        if (!decoPreviousButton.gameObject.activeSelf)
            return;

        if (ParcManager.Instance.state != Parc_State.SELECTION)
            return;

        ParcManager.Instance.currentDecoChoice--;
        if (ParcManager.Instance.currentDecoChoice < 0)
        {
            ParcManager.Instance.currentDecoChoice = ParcManager.Instance.decorationDatasAvailable.Count - 1;
        }
        DisplayPageDeco();
    }

    /// <summary>
    /// Wraps to the first decoration when stepping past the last one.
    /// </summary>
    public void NextPageDeco()
    {
        if (!decoNextButton.gameObject.activeSelf)
            return;

        if (ParcManager.Instance.state != Parc_State.SELECTION)
            return;

        ParcManager.Instance.currentDecoChoice++;
        if (ParcManager.Instance.currentDecoChoice > ParcManager.Instance.decorationDatasAvailable.Count - 1)
        {
            ParcManager.Instance.currentDecoChoice = 0;
        }
        DisplayPageDeco();
    }

    /// <summary>
    /// Confirms the chosen decoration and switches to DECOPLACEMENT. There is no pre-final check
    /// here; refusal works as in StartBuilding, with the deco-specific advisor line.
    /// </summary>
    public void StartBuildingDecoration()
    {
        if (ParcManager.Instance.state != Parc_State.SELECTION)
            return;

        if (!ParcManager.Instance.CanPurchaseDeco(ParcManager.Instance.decorationDatasAvailable[ParcManager.Instance.currentDecoChoice].price))
        {
            if (ParcManager.Instance.state != Parc_State.ADVISOR)
            {
                ParcManager.Instance.ShowAdvisor(ParcManager.Instance.advisorData.decoTooExpensive, "");

                AudioManager.Instance.PlaySound(ParcManager.Instance.mistakeSound);

                ParcManager.OnAdvisorFinish += ParcManager.Instance.ReturnToSelection;
            }
            return;
        }

        cursor.enabled = true;

        cursorDecoPreview.sprite = ParcManager.Instance.decorationDatasAvailable[ParcManager.Instance.currentDecoChoice].image;
        cursorDecoPreview.gameObject.SetActive(true);
        alphaLayer.gameObject.SetActive(false);
        decoUI.gameObject.SetActive(false);

        ParcManager.Instance.ChangeState(Parc_State.DECOPLACEMENT);
        AudioManager.Instance.PlaySound(ParcManager.Instance.yesSound);

        // The deco tutorial step runs when no decoration has been placed yet, after the state has
        // changed.
        if (OptionMenu.Instance.gameData.numberOfDecoration == 0)
        {
            ParcManager.Instance.DecoTutoStep3();
        }
    }

    #endregion

    /// <summary>
    /// Closes every selection or focus window and returns to the plain HUD in state NONE. Refused
    /// during any tutorial, while the advisor speaks, or while an unlock window is shown.
    /// </summary>
    public void ReturnToHud()
    {
        if (ParcManager.Instance.inTuto || ParcManager.Instance.state == Parc_State.ADVISOR || ParcManager.Instance.state == Parc_State.UNLOCK ||
            ParcManager.Instance.inTutoDeco || ParcManager.Instance.inTutoWarning)
            return;

        //PART 1 : CLOSE LAST UI
        GameManager.Instance.LockInput();
        cursor.enabled = true;
        alphaLayer.gameObject.SetActive(false);
        HUD.gameObject.SetActive(true);
        buildUI.gameObject.SetActive(false);
        decoUI.gameObject.SetActive(false);
        focusUI.gameObject.SetActive(false);


        ParcManager.Instance.ChangeState(Parc_State.NONE);
        cursorPreview.gameObject.SetActive(false);
        cursorDecoPreview.gameObject.SetActive(false);

        // The camera goes back to following the cursor, undoing any focus set during placement.
        ParcCameraManager.Instance.type = CameraType.FOLLOW_CURSOR;
    }

    #region UNLOCK MEMORY

    /// <summary>
    /// Starts the memory reveal, a chain of Invoke calls: the drumroll's length, then
    /// AttractionAppear, 1 s later WatchAttraction, then 2 s (4 s after destruction) SelectMemory,
    /// whose fade leads to CloseMemoryScreen 3.5 s later.
    /// </summary>
    public void OpenMemoryScreen(int sceneID)
    {
        // ReturnToHud may return early, for instance during a tutorial; the memory screen setup
        // below still runs either way.
        ReturnToHud();

        HUD.gameObject.SetActive(false);

        // currentScene is set before the icon is read from currentSceneData below, so the icon
        // belongs to this scene.
        GameManager.Instance.currentScene = sceneID;

        memoryUI.gameObject.SetActive(true);

        memoryName.text = GetMemoryName(sceneID);

        memoryIcon.sprite = GameManager.Instance.currentSceneData.sceneIcon;

        memoryName.gameObject.SetActive(false);
        memoryIcon.gameObject.SetActive(false);
        memoryButton.gameObject.SetActive(false);

        AudioManager.Instance.PlaySound(ParcManager.Instance.drumrollSound);
        Invoke("AttractionAppear", ParcManager.Instance.drumrollSound.length);
    }

    /// <summary>
    /// Plays a sound picked from the new attraction's own sounds and finishes building the slot at
    /// ParcManager.currentSlot.
    /// </summary>
    void AttractionAppear()
    {
        AudioManager.Instance.PlaySound(AudioManager.Instance.PickRandomSound(ParcManager.Instance.slots[ParcManager.Instance.currentSlot].currentAttraction.sounds));
        ParcManager.Instance.slots[ParcManager.Instance.currentSlot].FinishBuilding();
        Invoke("WatchAttraction", 1f);

    }

    void WatchAttraction()
    {
        float delay = 2f;
        if (OptionMenu.Instance.gameData.parcDestroyed)
        {
            delay = 4f;
        }

        Invoke("SelectMemory", delay);
    }

    /// <summary>
    /// Starts the screen fade and schedules CloseMemoryScreen 3.5 s later; hovering is cleared
    /// because the memory button is hidden.
    /// </summary>
    public void SelectMemory()
    {
        memoryButton.gameObject.SetActive(false);
        hoverMemory = false;

        GameManager.Instance.UI.FadeScreen(true, 0.4f);
        Invoke("CloseMemoryScreen", 3.5f);
    }

    /// <summary>
    /// CancelInvoke first, so a direct call does not leave the pending scheduled call to run a
    /// second time.
    /// </summary>
    public void CloseMemoryScreen()
    {
        CancelInvoke("CloseMemoryScreen");

        // If park animation is paused, the new attraction is paused too so it matches the rest of
        // the park.
        if (ParcManager.Instance.parcAnimationPaused)
        {
            ParcManager.Instance.slots[ParcManager.Instance.currentSlot].Pause();
        }

        memoryFade.gameObject.SetActive(false);
        GameManager.Instance.UI.FadeScreen(false, 1f);
        memoryUI.gameObject.SetActive(false);

        // Hands over to ParcManager once the memory screen is gone and the fade back has started.
        ParcManager.Instance.StartMemory();


    }

    #endregion

    /// <summary>
    /// Keeps the visitor bubble over its owner: world position to canvas, plus the offset. The
    /// owner must still exist while the bubble is active.
    /// </summary>
    public void Update()
    {

        if (visitorBubble.gameObject.activeSelf)
        {
            visitorBubble.localPosition = GameManager.Instance.UI.WorldPositionToCanvasPosition(visitorBubbleOwner.transform.position) + visitorBubbleOffset;
        }
    }

    /// <summary>
    /// Hover tracking only runs in top view; each block tests one button and only acts on changes.
    /// Going from not hovered to hovered selects that button and clears every other button flag;
    /// going from hovered to not hovered deselects all.
    /// </summary>
    public void LateUpdate()
    {
        if (!GameManager.Instance.UI.parkView.isTopView)
            return;

        // The cursor image follows the UI mouse position that ParcManager computes.
        if (gameObject.activeSelf && ParcManager.Instance)
        {
            cursor.rectTransform.anchoredPosition = ParcManager.Instance.mousePosUI;
        }

        if(HUD.gameObject.activeInHierarchy && CursorOverlap(hudDeadZoneTransform))
        {
            hoverHUD = true;
        }
        else
        {
            hoverHUD = false;
        }

        if (buildButton.gameObject.activeInHierarchy == true && CursorOverlap(buildButton))
        {
            if (!hoverBuild)
            {
                buildButton.GetComponent<Button>().Select();
                DisableOtherHover();
            }
            hoverBuild = true;
        }
        else
        {
            if(hoverBuild == true)
            {
                GameManager.Instance.UI.DeselectAll();
            }

            hoverBuild = false;
        }

        if (pauseButton.gameObject.activeInHierarchy == true && CursorOverlap(pauseButton))
        {
            if (!hoverPause)
            {
                pauseButton.GetComponent<Button>().Select();
                DisableOtherHover();
            }
            hoverPause = true;
        }
        else
        {
            if (hoverPause == true)
            {
                GameManager.Instance.UI.DeselectAll();
            }

            hoverPause = false;
        }

        // Hovering the deco button counts only before ParcManager.endingDay.
        if (decoButton.gameObject.activeInHierarchy == true && CursorOverlap(decoButton) && OptionMenu.Instance.gameData.currentDay < ParcManager.Instance.endingDay)
        {
            if (!hoverDeco)
            {
                decoButton.GetComponent<Button>().Select();
                DisableOtherHover();
            }
            hoverDeco = true;
        }
        else
        {
            if (hoverDeco == true)
            {
                GameManager.Instance.UI.DeselectAll();
            }

            hoverDeco = false;
        }

        if (validationMenuYes.gameObject.activeInHierarchy == true && CursorOverlap(validationMenuYes))
        {
            if (!hoverYesBuild)
            {
                validationMenuYes.GetComponent<Button>().Select();
                DisableOtherHover();
            }
            hoverYesBuild = true;
        }
        else
        {
            if (hoverYesBuild == true)
            {
                GameManager.Instance.UI.DeselectAll();
            }

            hoverYesBuild = false;
        }

        if (validationMenuNo.gameObject.activeInHierarchy == true && CursorOverlap(validationMenuNo))
        {
            if (!hoverNoBuild)
            {
                validationMenuNo.GetComponent<Button>().Select();
                DisableOtherHover();
            }
            hoverNoBuild = true;
        }
        else
        {
            if (hoverNoBuild == true)
            {
                GameManager.Instance.UI.DeselectAll();
            }

            hoverNoBuild = false;
        }

        if (memoryButton.gameObject.activeInHierarchy == true && CursorOverlap(memoryButton))
        {
            if (!hoverMemory)
            {
                memoryButton.GetComponent<Button>().Select();
                DisableOtherHover();
            }
            hoverMemory = true;
        }
        else
        {
            if (hoverMemory == true)
            {
                GameManager.Instance.UI.DeselectAll();
            }

            hoverMemory = false;
        }

        if (settingsButton.gameObject.activeInHierarchy == true && CursorOverlap(settingsButton))
        {
            if (!hoverSettings)
            {
                settingsButton.GetComponent<Button>().Select();
                DisableOtherHover();
            }
            hoverSettings = true;
        }
        else
        {
            if (hoverSettings == true)
            {
                GameManager.Instance.UI.DeselectAll();
            }

            hoverSettings = false;
        }

        if (journalButton.gameObject.activeInHierarchy == true && CursorOverlap(journalButton))
        {
            if (!hoverJournal)
            {
                journalButton.GetComponent<Button>().Select();
                DisableOtherHover();
            }
            hoverJournal = true;
        }
        else
        {
            if (hoverJournal == true)
            {
                GameManager.Instance.UI.DeselectAll();
            }

            hoverJournal = false;
        }

        if (previousButtonTransform.gameObject.activeInHierarchy == true && CursorOverlap(previousButtonTransform))
        {
            if (!hoverPrevious)
            {
                DisableOtherHover();
                previousButton.Select();
            }
            hoverPrevious = true;
        }
        else
        {
            if (hoverPrevious == true)
            {
                GameManager.Instance.UI.DeselectAll();
            }

            hoverPrevious = false;
        }

        if (nextButtonTransform.gameObject.activeInHierarchy == true && CursorOverlap(nextButtonTransform))
        {
            if (!hoverNext)
            {
                DisableOtherHover();
                nextButton.Select();
            }
            hoverNext = true;
        }
        else
        {
            if (hoverNext == true)
            {
                GameManager.Instance.UI.DeselectAll();
            }

            hoverNext = false;
        }

        if (startBuildTransform.gameObject.activeInHierarchy == true && CursorOverlap(startBuildTransform))
        {
            if (!hoverStartBuild)
            {
                DisableOtherHover();
                validateSelectionButton.Select();
            }
            hoverStartBuild = true;
        }
        else
        {
            if (hoverStartBuild == true)
            {
                GameManager.Instance.UI.DeselectAll();
            }

            hoverStartBuild = false;
        }

        if (triggerWarningButtonTransform.gameObject.activeInHierarchy == true && CursorOverlap(triggerWarningButtonTransform))
        {
            if (!hoverTriggerWarningButton)
            {
                triggerWarningButton.Select();
                DisableOtherHover();
            }
            hoverTriggerWarningButton = true;
        }
        else
        {
            if (hoverTriggerWarningButton == true)
            {
                GameManager.Instance.UI.DeselectAll();
            }

            hoverTriggerWarningButton = false;
        }

        if (decoPreviousButtonTransform.gameObject.activeInHierarchy == true && CursorOverlap(decoPreviousButtonTransform))
        {
            if (!hoverPreviousDeco)
            {
                decoPreviousButton.Select();
                DisableOtherHover();
            }
            hoverPreviousDeco = true;
        }
        else
        {
            if (hoverPreviousDeco == true)
            {
                GameManager.Instance.UI.DeselectAll();
            }

            hoverPreviousDeco = false;
        }

        if (decoNextButtonTransform.gameObject.activeInHierarchy == true && CursorOverlap(decoNextButtonTransform))
        {
            if (!hoverNextDeco)
            {
                decoNextButton.Select();
                DisableOtherHover();
            }
            hoverNextDeco = true;
        }
        else
        {
            if (hoverNextDeco == true)
            {
                GameManager.Instance.UI.DeselectAll();
            }

            hoverNextDeco = false;
        }

        if (decoStartBuildTransform.gameObject.activeInHierarchy == true && CursorOverlap(decoStartBuildTransform))
        {
            if (!hoverStartBuildDeco)
            {
                DisableOtherHover();
                decoValidateSelectionButton.Select();
            }
            hoverStartBuildDeco = true;
        }
        else
        {
            if (hoverStartBuildDeco == true)
            {
                GameManager.Instance.UI.DeselectAll();
            }

            hoverStartBuildDeco = false;
        }

        // The window flags only record whether the cursor is over a window background; they select
        // nothing and DisableOtherHover leaves them alone.
        if(selectionBGTransform.gameObject.activeInHierarchy == true && CursorOverlap(selectionBGTransform))
        {
            hoverSelectionWindow = true;
        }
        else
        {
            hoverSelectionWindow = false;
        }

        // Gated on the whole deco UI being active, but tested against its background rect.
        if (decoUI.gameObject.activeInHierarchy == true && CursorOverlap(decoBGTransform))
        {
            hoverDecoWindow = true;
        }
        else
        {
            hoverDecoWindow = false;
        }

        if (focusUI.gameObject.activeInHierarchy == true && CursorOverlap(focusBGTransform))
        {
            hoverFocusWindow = true;
        }
        else
        {
            hoverFocusWindow = false;
        }

        if (focusHistoryButtonTransform.gameObject.activeInHierarchy == true && CursorOverlap(focusHistoryButtonTransform))
        {
            if (!hoverFocusJournal)
            {
                focusHistoryButton.Select();
                DisableOtherHover();
            }
            hoverFocusJournal = true;
        }
        else
        {
            if (hoverFocusJournal == true)
            {
                GameManager.Instance.UI.DeselectAll();
            }

            hoverFocusJournal = false;
        }

        if (focusValidateButtonTransform.gameObject.activeInHierarchy == true && CursorOverlap(focusValidateButtonTransform))
        {
            if (!hoverFocusOk)
            {
                focusValidateButton.Select();
                DisableOtherHover();
            }
            hoverFocusOk = true;
        }
        else
        {
            if (hoverFocusOk == true)
            {
                GameManager.Instance.UI.DeselectAll();
            }

            hoverFocusOk = false;
        }


        if (crossAttractionTransform.gameObject.activeInHierarchy == true && CursorOverlap(crossAttractionTransform))
        {
            if (!hoverCrossAttraction)
            {
                crossAttractionButton.Select();
                DisableOtherHover();
            }
            hoverCrossAttraction = true;
        }
        else
        {
            if (hoverCrossAttraction == true)
            {
                GameManager.Instance.UI.DeselectAll();
            }

            hoverCrossAttraction = false;
        }

        if (crossDecoTransform.gameObject.activeInHierarchy == true && CursorOverlap(crossDecoTransform))
        {
            if (!hoverCrossDeco)
            {
                crossDecoButton.Select();
                DisableOtherHover();
            }
            hoverCrossDeco = true;
        }
        else
        {
            if (hoverCrossDeco == true)
            {
                GameManager.Instance.UI.DeselectAll();
            }

            hoverCrossDeco = false;
        }
    }

    /// <summary>
    /// Hit test used by every hover check, always against cursorTransform.
    /// </summary>
    bool CursorOverlap(RectTransform rectTrans)
    {
        return rectTrans.Overlaps(cursorTransform);
    }

    /// <summary>
    /// Clears all nineteen button hover flags, so only the newly entered button counts as hovered.
    /// hoverHUD and the three window flags are not touched.
    /// </summary>
    void DisableOtherHover()
    {
        hoverBuild = false;
        hoverPause = false;
        hoverMemory = false;
        hoverDeco = false;
        hoverYesBuild = false;
        hoverNoBuild = false;
        hoverSettings = false;
        hoverJournal = false;
        hoverTriggerWarningButton = false;
        hoverNext = false;
        hoverPrevious = false;
        hoverStartBuild = false;
        hoverNextDeco = false;
        hoverPreviousDeco = false;
        hoverStartBuildDeco = false;
        hoverFocusJournal = false;
        hoverFocusOk = false;
        hoverCrossAttraction = false;
        hoverCrossDeco = false;
    }

    #region ADVISOR
    /// <summary>
    /// Enabling puts the text in advisorLine, scales the bubble from 0 to 1 over 0.2 s with a voice
    /// sound, then RefreshText moves the text into advisorLineBackUp. Disabling clears the backup
    /// text and hides the bubble.
    /// </summary>
    public void DisplayAdvisorBubble(bool enable, string txt = "")
    {
        if (enable)
        {
            inAdvisorBubbleTransition = true;
            advisorBubbleTransform.gameObject.SetActive(true);

            advisorLine.text = txt;

            advisorBubbleTransform.gameObject.transform.localScale = Vector3.zero;

            AudioManager.Instance.PlaySound(AudioManager.Instance.PickRandomSound(ParcManager.Instance.advisorVoice));

            LeanTween.scale(advisorBubbleTransform.gameObject, new Vector3(1f, 1f, 1f), 0.2f).setOnComplete(RefreshText);
        }
        else
        {
            advisorLineBackUp.text = "";
            advisorBubbleTransform.gameObject.SetActive(false);
        }
            
    }
    #endregion

    #region VISITOR
    /// <summary>
    /// Sizes the bubble to its text: preferred size is measured with a 400-unit width limit and
    /// used as the layout width, and the layout is rebuilt at once so the size is right this frame.
    /// </summary>
    public void OpenVisitorBubble(string txt, GameObject owner)
    {
        visitorBubbleText.text = txt;

        Vector2 preferedValue = visitorBubbleText.GetPreferredValues(txt, 400f, 0f);

        visitorBubbleText.GetComponent<LayoutElement>().preferredWidth = preferedValue.x;

        visitorBubble.gameObject.SetActive(true);

        LayoutRebuilder.ForceRebuildLayoutImmediate(visitorBubble);

        // A new call replaces the owner, so the bubble jumps to whichever object opened it last.
        visitorBubbleOwner = owner;
    }

    /// <summary>
    /// Only hides the bubble when the caller owns it, but any non-null owner with an
    /// InteractiveObject gets DeleteDebris(false) while the bubble is active.
    /// </summary>
    public void CloseVisitorBubble(GameObject owner)
    {
        if (!visitorBubble.gameObject.activeSelf)
            return;

        if(visitorBubbleOwner == owner)
        {
            visitorBubble.gameObject.SetActive(false);
        }

        if (owner != null)
        {
            InteractiveObject interactiveObject = owner.GetComponent<InteractiveObject>();
            if (interactiveObject != null)
            {
                interactiveObject.DeleteDebris(false);
            }
        }
    }

    #endregion

    /// <summary>
    /// Runs when the bubble's scale tween ends: clears the transition flag and moves the line into
    /// the backup label.
    /// </summary>
    public void RefreshText()
    {
        inAdvisorBubbleTransition = false;

        advisorLineBackUp.text = advisorLine.text;
        advisorLine.text = "";
    }

    /// <summary>
    /// Converts a world position to canvas coordinates for an orthographic camera. The scaled half
    /// canvas size is matched to the camera's half height when the screen is at least as wide as
    /// the reference aspect, otherwise to its half width. E.g. a 1920x1080 base at scale 1 gives
    /// (960, 540); on a 2560x1080 screen with orthographic size 5, width is about 11.85, ratio
    /// 540/5 = 108, and the camera centre maps to x about 1280, y 540.
    /// </summary>
    public Vector2 GetUIPos(Vector2 worldPos)
    {
        Camera cam = ParcCameraManager.Instance.cameraComponent;

        Vector2 offsetRelativeToCanvas = GameManager.Instance.UI.baseResolution * GameManager.Instance.UI.canvasTransform.localScale / 2;

        float wantedAspect = offsetRelativeToCanvas.x / offsetRelativeToCanvas.y;
        float currentAspect = (float)Screen.width / (float)Screen.height;

        float ratio;
        float orthoHeight = cam.orthographicSize;
        float orthoWidth = orthoHeight * Screen.width / Screen.height;
        Vector2 offsetUI = offsetRelativeToCanvas;

        if (currentAspect >= wantedAspect)
        {
            ratio = offsetRelativeToCanvas.y / orthoHeight;
            offsetUI += new Vector2(orthoWidth * ratio - offsetRelativeToCanvas.x, 0f);
        }
        else
        {
            ratio = offsetRelativeToCanvas.x / orthoWidth;
            offsetUI += new Vector2(0f, orthoHeight * ratio - offsetRelativeToCanvas.y);
        }

        return (worldPos - (Vector2)(cam.transform.position)) * ratio + offsetUI;
    }

    /// <summary>
    /// Moves the rect's centre to world space with TransformPoint and its size with
    /// TransformVector, which applies the hierarchy's scale; e.g. 100x50 under a 0.5 scale gives
    /// 50x25.
    /// </summary>
    public Rect GetWorldSpaceRect(RectTransform rt)
    {
        Rect rect = rt.rect;
        rect.center = rt.TransformPoint(rect.center);
        rect.size = rt.TransformVector(rect.size);
        return rect;
    }

    /// <summary>
    /// True only for the five HUD buttons (build, pause, deco, journal, settings); window and
    /// prompt buttons are not counted.
    /// </summary>
    public bool IsHovering()
    {
        if (hoverBuild || hoverPause || hoverDeco || hoverJournal || hoverSettings)
            return true;

        return false;
    }

    /// <summary>
    /// Self-rescheduling blink loop at baseSettings.blinkSpeed, stopped only by StopBlinkButton. It
    /// reschedules and flips the phase even outside top view, where it just skips selecting.
    /// </summary>
    public void BlinkBuildButton()
    {
        Invoke("BlinkBuildButton", OptionMenu.Instance.baseSettings.blinkSpeed);

        blink = !blink;

        if (!GameManager.Instance.UI.parkView.isTopView)
            return;

        if (blink)
        {
            buildButton.GetComponent<Button>().Select();
        }
        else
        {
            EventSystem.current.SetSelectedGameObject(null);
        }

    }

    public void BlinkDecoButton()
    {
        Invoke("BlinkDecoButton", OptionMenu.Instance.baseSettings.blinkSpeed);

        blink = !blink;

        if (!GameManager.Instance.UI.parkView.isTopView)
            return;

        if (blink)
        {
            decoButton.GetComponent<Button>().Select();
        }
        else
        {
            EventSystem.current.SetSelectedGameObject(null);
        }

    }

    /// <summary>
    /// Cancels all nine blink loops by name and clears the selection; previousButton is made
    /// interactable again here.
    /// </summary>
    public void StopBlinkButton()
    {
        EventSystem.current.SetSelectedGameObject(null);
        CancelInvoke("BlinkBuildButton");
        CancelInvoke("BlinkTriggerWarningButton");
        CancelInvoke("BlinkPreviousNextButton");
        CancelInvoke("BlinkYesBuildButton");
        CancelInvoke("BlinkDecoButton");

        CancelInvoke("BlinkCamArrowButton");
        CancelInvoke("BlinkBuildArrowButton");
        CancelInvoke("BlinkDecoArrowButton");
        CancelInvoke("BlinkWarningArrowButton");

        previousButton.interactable = true;
    }

    public void BlinkTriggerWarningButton()
    {
        Invoke("BlinkTriggerWarningButton", OptionMenu.Instance.baseSettings.blinkSpeed);

        blink = !blink;

        if (!GameManager.Instance.UI.parkView.isTopView)
            return;

        if (blink)
        {
            triggerWarningButton.Select();
        }
        else
        {
            EventSystem.current.SetSelectedGameObject(null);
        }
    }

    /// <summary>
    /// Alternates the selection between next and previous each tick, clearing it first so the
    /// change registers.
    /// </summary>
    public void BlinkPreviousNextButton()
    {
        Invoke("BlinkPreviousNextButton", OptionMenu.Instance.baseSettings.blinkSpeed);

        blink = !blink;

        if (!GameManager.Instance.UI.parkView.isTopView)
            return;

        if (blink)
        {
            EventSystem.current.SetSelectedGameObject(null);
            nextButton.Select();
        }
        else
        {
            EventSystem.current.SetSelectedGameObject(null);
            previousButton.Select();
        }
    }

    /// <summary>
    /// Reschedules before the lock check, so the loop survives while the price is too high and
    /// resumes blinking once DisplayPage unlocks it.
    /// </summary>
    public void BlinkYesBuildButton()
    {
        Invoke("BlinkYesBuildButton", OptionMenu.Instance.baseSettings.blinkSpeed);

        if (validateButtonLocked)
            return;

        blink = !blink;

        if (!GameManager.Instance.UI.parkView.isTopView)
            return;

        if (blink)
        {
            validateSelectionButton.Select();
        }
        else
        {
            EventSystem.current.SetSelectedGameObject(null);
        }
    }

    /// <summary>
    /// Frame loop at a fixed 0.1 s, cycling the camera arrow through arrowBlinkSprites; the other
    /// arrow loops below work the same way with their own arrays.
    /// </summary>
    public void BlinkCamArrowButton()
    {
        Invoke("BlinkCamArrowButton", 0.1f);

        if (!GameManager.Instance.UI.parkView.isTopView)
            return;

        tutoCamArrow.sprite = arrowBlinkSprites[arrowTutoState];

        arrowTutoState++;

        if (arrowTutoState > arrowBlinkSprites.Length - 1)
        {
            arrowTutoState = 0;
        }

    }

    public void BlinkBuildArrowButton()
    {
        Invoke("BlinkBuildArrowButton", 0.1f);

        if (!GameManager.Instance.UI.parkView.isTopView)
            return;

        tutoBuildArrow.sprite = arrowUpSprites[arrowTutoState];

        arrowTutoState++;

        if (arrowTutoState > arrowUpSprites.Length - 1)
        {
            arrowTutoState = 0;
        }

    }

    public void BlinkDecoArrowButton()
    {
        Invoke("BlinkDecoArrowButton", 0.1f);

        if (!GameManager.Instance.UI.parkView.isTopView)
            return;

        tutoDecoArrow.sprite = arrowUpSprites[arrowTutoState];

        arrowTutoState++;

        if (arrowTutoState > arrowUpSprites.Length - 1)
        {
            arrowTutoState = 0;
        }

    }

    public void BlinkWarningArrowButton()
    {
        Invoke("BlinkWarningArrowButton", 0.1f);

        if (!GameManager.Instance.UI.parkView.isTopView)
            return;

        tutoWarningArrow.sprite = ArrowLeftSprites[arrowTutoState];

        arrowTutoState++;

        if (arrowTutoState > ArrowLeftSprites.Length - 1)
        {
            arrowTutoState = 0;
        }

    }

    /// <summary>
    /// Switches the Button components on or off rather than their interactable flag, so the buttons
    /// keep their look while they ignore clicks.
    /// </summary>
    public void EnableHUDButton(bool enable)
    {
        buildButton.GetComponent<Button>().enabled = enable;
        decoButton.GetComponent<Button>().enabled = enable;
        pauseButton.GetComponent<Button>().enabled = enable;

        journalButton.GetComponent<Button>().enabled = enable;
        settingsButton.GetComponent<Button>().enabled = enable;
    }

    /// <summary>
    /// Only sets interactable to false; nothing in this class restores it.
    /// </summary>
    public void DisableDeco()
    {
        decoButton.GetComponent<Button>().interactable = false;
    }

    public void DisplayBottleMessage(string txt, GameObject owner)
    {
        OpenVisitorBubble(txt, owner);
        AudioManager.Instance.PlaySound(AudioManager.Instance.PickRandomSound(ParcManager.Instance.clicUISounds));
    }

    /// <summary>
    /// Shows the unlock window for an attraction or, if none is given, a decoration; with both null
    /// only the shared setup runs. The state is set directly rather than through ChangeState.
    /// </summary>
    public void ShowUnlockWindow(AttractionData attraction, DecoData deco = null)
    {
        canSkipUnlock = false;

        unlockUIRoot.gameObject.SetActive(true);

        ParcManager.Instance.state = Parc_State.UNLOCK;

        unlockPreviewImage.gameObject.SetActive(false);
        unlockDecoPreviewImage.gameObject.SetActive(false);

        alphaLayer.gameObject.SetActive(true);

        unlockAttractionBG.SetActive(false);
        unlockDecoBG.SetActive(false);

        if (attraction != null)
        {
            unlockAttractionBG.SetActive(true);

            unlockTitleLabel.transform.localPosition = titlePosAttr;
            unlockTitleLabel.text = Localization_Manager.Get_Text("RideUnlocked");

            unlockNameLabel.transform.localPosition = namePosAttra;
            unlockNameLabel.text = Localization_Manager.Get_Text(attraction.nameKey);
            unlockPreviewImage.gameObject.SetActive(true);

            unlockPreviewImage.sprite = attraction.image;
        }
        else if(deco != null)
        {
            unlockDecoBG.SetActive(true);

            unlockTitleLabel.transform.localPosition = titlePosDeco;
            unlockTitleLabel.text = Localization_Manager.Get_Text("DecoUnlocked");

            unlockNameLabel.transform.localPosition = namePosDeco;
            unlockNameLabel.text = Localization_Manager.Get_Text(deco.nameKey);
            unlockDecoPreviewImage.gameObject.SetActive(true);

            unlockDecoPreviewImage.sprite = deco.image;
        }

        AudioManager.Instance.PlaySound(unlockSFX);

        // The texts stay hidden while the window scales from 0 to 1 over 0.2 s; ShowUnlockText
        // reveals them when the tween ends.
        unlockTitleLabel.gameObject.SetActive(false);
        unlockNameLabel.gameObject.SetActive(false);

        unlockUIRoot.gameObject.transform.localScale = Vector3.zero;

        LeanTween.scale(unlockUIRoot.gameObject, new Vector3(1f, 1f, 1f), 0.2f).setOnComplete(ShowUnlockText);
    }

    /// <summary>
    /// Shows the texts and allows skipping 0.2 s later through UnlockReady.
    /// </summary>
    public void ShowUnlockText()
    {
        unlockTitleLabel.gameObject.SetActive(true);
        unlockNameLabel.gameObject.SetActive(true);

        Invoke("UnlockReady", 0.2f);
    }

    void UnlockReady()
    {
        canSkipUnlock = true;
    }

    /// <summary>
    /// Closes the window and asks ParcManager to check for further unlocks, which may open the
    /// window again.
    /// </summary>
    public void QuitUnlockWindow()
    {
        canSkipUnlock = false;

        alphaLayer.gameObject.SetActive(false);
        unlockUIRoot.gameObject.SetActive(false);
        ParcManager.Instance.CheckUnlocks();
    }

    /// <summary>
    /// Fills the focus window from the given attraction; the description label shows the
    /// attraction's quote and the memory label comes from GetMemoryName.
    /// </summary>
    public void OpenFocusUI(AttractionData currentData)
    {
        alphaLayer.gameObject.SetActive(true);
        focusUI.gameObject.SetActive(true);

        GameManager.Instance.UI.DeselectAll();

        focusNameLabel.text = Localization_Manager.Get_Text(currentData.nameKey);
        focusTypeLabel.text = Localization_Manager.Get_Text(currentData.typeKey);
        focusDescriptionLabel.text = Localization_Manager.Get_Text(currentData.quoteKey);

        focusImage.sprite = currentData.focusImage;
        focusMemoryLabel.text = GetMemoryName(currentData.sceneID);

        focusAttraction = currentData;

        relationTypeLabel.text = Localization_Manager.Get_Text(currentData.relationTypeKey);
    }

    /// <summary>
    /// When dialogs advance automatically the prompt stays hidden whatever is asked; otherwise it
    /// follows enable and picks the icon for the current input.
    /// </summary>
    public void DisplayTutoAction(bool enable)
    {

        if(OptionMenu.Instance.gameData.dialogAuto)
        {
            tutoActionParcAnimator.gameObject.SetActive(false);
            return;

        }


        tutoActionParcAnimator.gameObject.SetActive(enable);

        if (enable)
        {
            UpdateTutoActionIcon();
        }
    }

    /// <summary>
    /// Picks the controller by input: 0 for mouse, 2 when a gamepad is connected, 1 in gamepad mode
    /// without a connected gamepad.
    /// </summary>
    public void UpdateTutoActionIcon()
    {
        if (GameManager.usingGamepad)
        {
            if (UnityEngine.InputSystem.Gamepad.current != null)
            {
                tutoActionParcAnimator.runtimeAnimatorController = tutoActionTypes[2];
            }
            else
            {
                tutoActionParcAnimator.runtimeAnimatorController = tutoActionTypes[1];
            }
        }
        else
        {
            tutoActionParcAnimator.runtimeAnimatorController = tutoActionTypes[0];
        }
    }

    /// <summary>
    /// Pauses the game, disables the HUD buttons, greys the park and hides the cursor before the
    /// shared UI opens the journal; the default chapter -1 is passed on as is.
    /// </summary>
    public void OpenJournal(int chapter = -1)
    {
        GameManager.Instance.SetGamePaused(true);
        EnableHUDButton(false);
        grayLayer.gameObject.SetActive(true);

        cursor.gameObject.SetActive(false);

        AudioManager.Instance.PlaySound(AudioManager.Instance.PickRandomSound(ParcManager.Instance.clicUISounds));
        GameManager.Instance.UI.OpenJournal(chapter);
    }

    /// <summary>
    /// Same preparation as OpenJournal before opening the settings.
    /// </summary>
    public void OpenSettings()
    {
        GameManager.Instance.SetGamePaused(true);
        EnableHUDButton(false);
        grayLayer.gameObject.SetActive(true);


        cursor.gameObject.SetActive(false);
        AudioManager.Instance.PlaySound(AudioManager.Instance.PickRandomSound(ParcManager.Instance.clicUISounds));
        GameManager.Instance.UI.OpenSettings();
    }

    /// <summary>
    /// Blocks the pause button for 0.25 s as a press effect. The sprite is refreshed from
    /// parcAnimationPaused as it stands at this call.
    /// </summary>
    public void PressEffectOnPauseButton()
    {
        //First disable button
        pauseButton.GetComponent<Button>().interactable = false;
        AudioManager.Instance.PlaySound(AudioManager.Instance.PickRandomSound(ParcManager.Instance.clicUISounds));
        UpdateSpeedButtonImage();
        Invoke("ResetEffectOnPauseButton", 0.25f);
    }

    /// <summary>
    /// Cancels any other pending call of itself so a direct call leaves nothing scheduled.
    /// </summary>
    void ResetEffectOnPauseButton()
    {
        CancelInvoke("ResetEffectOnPauseButton");

        //First re-enable button
        pauseButton.GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// Shows the paused sprites (index 0) while park animation is paused and the running ones
    /// (index 1) otherwise.
    /// </summary>
    public void UpdateSpeedButtonImage()
    {
        if (ParcManager.Instance.parcAnimationPaused)
        {
            pauseButton.GetComponent<Button>().image.sprite = speedButtonRegularSprites[0];
            pauseButton.GetComponent<Button>().spriteState = speedButtonSprites[0];
        }
        else
        {
            pauseButton.GetComponent<Button>().image.sprite = speedButtonRegularSprites[1];
            pauseButton.GetComponent<Button>().spriteState = speedButtonSprites[1];
        }
    }
}
