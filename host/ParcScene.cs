/*
 * Builds the park's screen overlay and its world scene in code, and writes the park's part of the
 * `look` report. BuildParkView makes the ParkView and ParcUIManager under the given canvas, wires
 * the manager's fields to new images, texts and buttons, and hides the windows, the advisor and
 * the tutorial marks until the game shows them. BuildParcScene makes the ParcManager with its
 * content, sounds and prefabs, the slots laid out from the slot table, the tilemap, the ponton,
 * and a camera whose drag action is kept in the static dragAction. It keeps the root inactive and
 * returns it so the caller decides when it comes alive. Look then reads ParcManager.Instance, its
 * ParcUIManager, the camera and the live instances, which ParkNames renames each frame so the
 * report and `point` can refer to them by name.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.InputSystem;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Wednesday.Localization;

// The park: what the Unity project's ParcScene and the park view of the main scene hold, built in code.
//   BuildParkView: the park's UI (ParkView + ParcUIManager) under the main canvas.
//   BuildParcScene: the ParcScene (ParcManager, slots, tilemap, camera, prefabs), built inactive for SceneManager.
// World objects are named for the host's `point`: slot0.., decoSlot0.., debris1.., visitor1.., ponton, waterEvent...
public static class ParcSceneBuilder
{
    // The park camera's drag action (map "Player", action "Drag"); the host's `drag X Y` fires it.
    public static InputAction dragAction;

    // ---- layout (world units; the tilemap's cells are 2 units) ----
    // Attraction slots on a honeycomb: rows 8 units apart, slots 12 apart in a row; slot 0 is the ponton's, at the south.
    static readonly Vector2[] slotPositions =
    {
        new Vector2(0, -26),
        new Vector2(-6, -18), new Vector2(6, -18),
        new Vector2(-12, -10), new Vector2(0, -10), new Vector2(12, -10),
        new Vector2(-18, -2), new Vector2(-6, -2), new Vector2(6, -2), new Vector2(18, -2),
        new Vector2(-12, 6), new Vector2(0, 6), new Vector2(12, 6),
        new Vector2(-18, 14), new Vector2(-6, 14), new Vector2(6, 14), new Vector2(18, 14),
        new Vector2(-12, 22), new Vector2(0, 22), new Vector2(12, 22),
    };
    /// <summary>
    /// Each slot's hitbox is 6 by 6, so boxes never overlap. Slots in a row are 12 apart, leaving a
    /// 6-unit gap, and slots in neighbouring rows are 6 apart in x, exactly one box width, so they
    /// only touch edges.
    /// </summary>
    static readonly Vector2 slotSize = new Vector2(6, 6);
    /// <summary>
    /// A decoration slot sits halfway between two slots of a row, 6 units from each centre. With
    /// the slot's half-width of 3 and this half-width of 1, there are 2 units of clear space on
    /// each side.
    /// </summary>
    static readonly Vector2 decoSize = new Vector2(2, 2);

    // ======================================================================
    // The park view (main scene, under the canvas)
    // ======================================================================

    public static ParkView BuildParkView(Transform canvas)
    {
        // Rect casts the transform to RectTransform, so every object this view makes must come
        // from SceneKit.Obj with a RectTransform. A plain Transform would throw an
        // InvalidCastException here.
        GameObject root = SceneKit.Obj("parkView", canvas);
        Rect(root, 0, 0, 1920, 1080);
        // Look.Describe reads this CanvasGroup to tag the view "behind" when it is not
        // interactable. Scan.WhyNotClickable walks up to it from any button inside.
        root.AddComponent<CanvasGroup>();
        var ui = root.AddComponent<ParcUIManager>();
        var view = root.AddComponent<ParkView>();
        view.usesNativeCursor = false; // the park draws its own cursor
        Transform r = root.transform;

        // These three values must be set before the advisor image is made further down, because
        // the image is placed at advisorStartPos. Both positions share y -250 and are 540 apart in
        // x.
        ui.parcBlack = new Color(0.1f, 0.1f, 0.12f, 1f);
        ui.advisorStartPos = new Vector2(1300, -250);
        ui.advisorFinalPos = new Vector2(760, -250);

        // Prefabs of the view (kept under an inactive holder): the gauges' up/down effects.
        GameObject prefabs = SceneKit.Obj("uiPrefabs", r);
        // The holder is turned off so the two effect images are not drawn, and Look skips them
        // because they are inactive. Index 0 of UIFX is the up effect and index 1 the down effect.
        prefabs.SetActive(false);
        ui.UIFX = new[] { UIFX(prefabs.transform, "gaugeUpFX"), UIFX(prefabs.transform, "gaugeDownFX") };

        // Dimming layers.
        ui.alphaLayer = Img(r, "alphaLayer", "parc_alpha_layer", 0, 0, 1920, 1080).rectTransform;
        ui.alphaLayer.gameObject.SetActive(false);
        ui.grayLayer = Img(r, "grayLayer", "parc_gray_layer", 0, 0, 1920, 1080).rectTransform;
        ui.grayLayer.gameObject.SetActive(false);

        // ---- HUD ----
        GameObject hud = SceneKit.Obj("HUD", r);
        ui.HUD = Rect(hud, 0, 0, 1920, 1080);
        Transform h = hud.transform;
        ui.hudDeadZoneTransform = Img(h, "hudTopBar", "hud_top_bar", -530, 490, 860, 100).rectTransform; // money, satisfaction and date, top left
        ui.moneygaugeFXtransform = Img(h, "moneyGauge", "hud_money_icon", -880, 490, 60, 60).rectTransform;
        ui.moneyHUDLabel = Txt(h, "moneyHUDLabel", "", -740, 490, 180, 60);
        ui.visitorgaugeFXtransform = Img(h, "satisfactionGauge", "hud_visitor_icon", -560, 490, 60, 60).rectTransform;
        ui.visitorHUDLabel = Txt(h, "visitorHUDLabel", "", -420, 490, 180, 60);
        ui.dateHUDLabel = Txt(h, "dateHUDLabel", "", -210, 490, 220, 60);

        // Every Btn call here passes a null click handler, and an empty key gives the button no
        // label. Only journal and settings have no text, while build and deco get localized
        // labels.
        ui.journalButton = (RectTransform)Btn(h, "journalButton", null, "", 700, 490, 90, 90).transform;
        ui.settingsButton = (RectTransform)Btn(h, "settingsButton", null, "", 840, 490, 90, 90).transform;
        ui.buildButton = (RectTransform)Btn(h, "buildButton", null, "ParcButtonBuild", -800, -440, 180, 160).transform;
        ui.decoButton = (RectTransform)Btn(h, "decoButton", null, "ParcButtonDeco", -560, -440, 180, 160).transform;
        var pause = Btn(h, "pauseButton", null, "", 830, -450, 130, 130);
        ui.pauseButton = (RectTransform)pause.transform;

        ui.speedButtonRegularSprites = SceneKit.Sprites("hud_speed_button", 2); // 0: paused, 1: playing
        // Each entry matches the regular sprite of the same index. States turns a stem such as
        // "hud_speed_button_0" into its _highlighted, _pressed, _selected and _disabled sprites.
        ui.speedButtonSprites = new[] { States("hud_speed_button_0"), States("hud_speed_button_1") };
        // The pause button starts with sprite 1, the playing look, so the park reads as running
        // when the view first opens.
        pause.image.sprite = ui.speedButtonRegularSprites[1];

        // The arrow animations have four frames each, and every arrow below starts on its set's
        // frame 0. All three arrows are hidden until a tutorial turns one on, and Look lists the
        // visible ones as "tutorial arrow on".
        ui.arrowBlinkSprites = SceneKit.Sprites("tuto_arrow_down", 4);
        ui.arrowUpSprites = SceneKit.Sprites("tuto_arrow_up", 4);
        ui.ArrowLeftSprites = SceneKit.Sprites("tuto_arrow_left", 4);
        ui.tutoBuildArrow = Img(h, "tutoBuildArrow", "tuto_arrow_up_0", -800, -300, 80, 80);
        ui.tutoDecoArrow = Img(h, "tutoDecoArrow", "tuto_arrow_up_0", -560, -300, 80, 80);
        ui.tutoCamArrow = Img(h, "tutoCamArrow", "tuto_arrow_down_0", 0, -400, 80, 80);
        ui.tutoBuildArrow.gameObject.SetActive(false);
        ui.tutoDecoArrow.gameObject.SetActive(false);
        ui.tutoCamArrow.gameObject.SetActive(false);

        // ---- build window (attractions) ----
        GameObject build = SceneKit.Obj("buildUI", r);
        // The build window is 1000 by 760 and centred. All its parts are placed relative to that
        // centre, for example the name label sits 320 above it.
        ui.buildUI = Rect(build, 0, 0, 1000, 760);
        Transform b = build.transform;
        // Fill replaces the 1000 by 760 size given by Img with anchors at the window's corners and
        // a zero sizeDelta. The background therefore follows the window if its size ever changes.
        ui.selectionBGTransform = Fill(Img(b, "selectionBackground", "parc_window", 0, 0, 1000, 760).rectTransform);
        ui.nameLabel = Txt(b, "nameLabel", "", 0, 320, 760, 80);
        ui.typeLabel = Txt(b, "typeLabel", "", 0, 250, 760, 60);
        ui.previewImage = Img(b, "previewImage", null, 0, 90, 400, 260);
        ui.descriptionLabel = Txt(b, "descriptionLabel", "", 0, -110, 760, 120);
        ui.memoryLabel = Txt(b, "memoryLabel", "", -180, -210, 360, 60);
        ui.priceLabel = Txt(b, "priceLabel", "", 200, -210, 200, 60);
        ui.newLabel = Txt(b, "newLabel", "", 380, 320, 120, 50);
        ui.previousButton = Btn(b, "previousButton", null, "", -440, 0, 100, 140);
        ui.nextButton = Btn(b, "nextButton", null, "", 440, 0, 100, 140);
        ui.validateSelectionButton = Btn(b, "validateSelectionButton", null, "ParcButtonBuy", 120, -310, 280, 90);
        ui.triggerWarningButton = Btn(b, "triggerWarningButton", null, "", -220, -310, 110, 110);
        ui.crossAttractionButton = Btn(b, "crossAttractionButton", null, "", 450, 330, 70, 70);
        ui.tutoWarningArrow = Img(b, "tutoWarningArrow", "tuto_arrow_left_0", -110, -310, 80, 80);
        ui.tutoWarningArrow.gameObject.SetActive(false);
        // These RectTransform fields point at the same objects as the Button fields above, so
        // moving one moves the other.
        ui.previousButtonTransform = (RectTransform)ui.previousButton.transform;
        ui.nextButtonTransform = (RectTransform)ui.nextButton.transform;
        ui.startBuildTransform = (RectTransform)ui.validateSelectionButton.transform;
        ui.triggerWarningButtonTransform = (RectTransform)ui.triggerWarningButton.transform;
        ui.crossAttractionTransform = (RectTransform)ui.crossAttractionButton.transform;
        // There are three danger frames with their state sets, indices 0 to 2. The validate button
        // pairs index 0 with the plain sprite and index 1 with the _locked sprite in both arrays.
        ui.dangerRegularSprite = SceneKit.Sprites("danger_level", 3);
        ui.dangerSprites = new[] { States("danger_level_0"), States("danger_level_1"), States("danger_level_2") };
        ui.validateButtonRegularSprites = new[] { SceneKit.Sprite("validate_button"), SceneKit.Sprite("validate_button_locked") };
        ui.validateButtonSprites = new[] { States("validate_button"), States("validate_button_locked") };
        // The window is hidden only after all its children are built, so every child is inactive
        // in the hierarchy until the window is shown.
        build.SetActive(false);

        // ---- decoration window ----
        GameObject deco = SceneKit.Obj("decoUI", r);
        ui.decoUI = Rect(deco, 0, 0, 1000, 760);
        Transform d = deco.transform;
        // Same as the build window: the background fills the deco window through its anchors.
        ui.decoBGTransform = Fill(Img(d, "decoBackground", "parc_window_deco", 0, 0, 1000, 760).rectTransform);
        ui.decoNameLabel = Txt(d, "decoNameLabel", "", 0, 320, 760, 80);
        ui.decoPreviewImage = Img(d, "decoPreviewImage", null, 0, 110, 300, 260);
        ui.decoDescriptionLabel = Txt(d, "decoDescriptionLabel", "", 0, -90, 760, 120);
        ui.incomeLabel = Txt(d, "incomeLabel", "", -180, -210, 360, 60);
        ui.decoPriceLabel = Txt(d, "decoPriceLabel", "", 200, -210, 200, 60);
        ui.decoPreviousButton = Btn(d, "decoPreviousButton", null, "", -440, 0, 100, 140);
        ui.decoNextButton = Btn(d, "decoNextButton", null, "", 440, 0, 100, 140);
        ui.decoValidateSelectionButton = Btn(d, "decoValidateSelectionButton", null, "ParcButtonBuy", 0, -310, 280, 90);
        ui.crossDecoButton = Btn(d, "crossDecoButton", null, "", 450, 330, 70, 70);
        ui.decoPreviousButtonTransform = (RectTransform)ui.decoPreviousButton.transform;
        ui.decoNextButtonTransform = (RectTransform)ui.decoNextButton.transform;
        ui.decoStartBuildTransform = (RectTransform)ui.decoValidateSelectionButton.transform;
        ui.crossDecoTransform = (RectTransform)ui.crossDecoButton.transform;
        deco.SetActive(false);

        // ---- validation (confirm / cancel the chosen slot) ----
        GameObject validation = SceneKit.Obj("validationUI", r);
        // The confirm window is 700 by 260 and sits 300 above the centre, so it leaves the middle
        // of the park visible while a slot waits for confirmation.
        ui.validationUI = Rect(validation, 0, 300, 700, 260);
        Transform v = validation.transform;
        Img(v, "validationBackground", "parc_validation_window", 0, 0, 700, 260);
        ui.validationSentance = Txt(v, "validationSentance", "", 0, 60, 640, 80);
        ui.validationMenuYes = (RectTransform)Btn(v, "validationMenuYes", null, "ButtonYes", -150, -60, 220, 90).transform;
        ui.validationMenuNo = (RectTransform)Btn(v, "validationMenuNo", null, "ButtonNo", 150, -60, 220, 90).transform;
        validation.SetActive(false);

        // ---- memory screen ----
        GameObject memory = SceneKit.Obj("memoryUI", r);
        ui.memoryUI = Rect(memory, 0, 0, 1920, 1080);
        Transform m = memory.transform;
        ui.memoryFade = Img(m, "memoryFade", "memory_background", 0, 0, 1920, 1080);
        // The title has no field in ParcUIManager. Its text comes only from the "MemoryUnlocked"
        // key, while the name label below gets its text from the game.
        SceneKit.Localize(Txt(m, "memoryTitle", "", 0, 380, 1000, 80), "MemoryUnlocked", true);
        ui.memoryIcon = Img(m, "memoryIcon", null, 0, 100, 300, 300);
        ui.memoryName = Txt(m, "memoryName", "", 0, -120, 1000, 80);
        ui.memoryButton = (RectTransform)Btn(m, "memoryButton", null, "ParcButtonMemory", 0, -320, 320, 100).transform;
        memory.SetActive(false);

        // ---- unlock window ----
        GameObject unlock = SceneKit.Obj("unlockUI", r);
        ui.unlockUIRoot = Rect(unlock, 0, 0, 900, 620);
        Transform u = unlock.transform;
        // Both backgrounds take the same 900 by 620 rect. The fields hand them to ParcUIManager as
        // GameObjects so it can switch them as a pair.
        ui.unlockAttractionBG = Img(u, "unlockAttractionBG", "unlock_attraction_bg", 0, 0, 900, 620).gameObject;
        ui.unlockDecoBG = Img(u, "unlockDecoBG", "unlock_deco_bg", 0, 0, 900, 620).gameObject;
        ui.unlockPreviewImage = Img(u, "unlockPreviewImage", null, 0, 20, 400, 280);
        ui.unlockDecoPreviewImage = Img(u, "unlockDecoPreviewImage", null, 0, 20, 260, 260);
        ui.unlockTitleLabel = Txt(u, "unlockTitleLabel", "", 0, 220, 800, 80);
        ui.unlockNameLabel = Txt(u, "unlockNameLabel", "", 0, -200, 800, 80);
        // These are the title and name positions for attraction unlocks and for decoration
        // unlocks. The label positions set just above (220 and -200) sit between each pair until
        // the game moves them.
        ui.titlePosAttr = new Vector2(0, 230);
        ui.titlePosDeco = new Vector2(0, 210);
        ui.namePosAttra = new Vector2(0, -210);
        ui.namePosDeco = new Vector2(0, -190);
        ui.unlockSFX = SceneKit.Clip("sfx_unlock", 1f);
        unlock.SetActive(false);

        // ---- focus window (a built attraction) ----
        GameObject focus = SceneKit.Obj("focusUI", r);
        ui.focusUI = Rect(focus, 0, 0, 1000, 760);
        Transform f = focus.transform;
        ui.focusBGTransform = Fill(Img(f, "focusBackground", "parc_window_focus", 0, 0, 1000, 760).rectTransform);
        ui.focusNameLabel = Txt(f, "focusNameLabel", "", 0, 320, 760, 80);
        ui.focusTypeLabel = Txt(f, "focusTypeLabel", "", -200, 250, 360, 60);
        ui.relationTypeLabel = Txt(f, "relationTypeLabel", "", 200, 250, 360, 60);
        ui.focusImage = Img(f, "focusImage", null, 0, 80, 400, 260);
        ui.focusDescriptionLabel = Txt(f, "focusDescriptionLabel", "", 0, -110, 760, 120);
        ui.focusMemoryLabel = Txt(f, "focusMemoryLabel", "", 0, -210, 760, 60);
        ui.focusHistoryButton = Btn(f, "focusHistoryButton", null, "ParcButtonJournal", -160, -310, 260, 90);
        ui.focusValidateButton = Btn(f, "focusValidateButton", null, "ButtonOk", 160, -310, 260, 90);
        ui.focusHistoryButtonTransform = (RectTransform)ui.focusHistoryButton.transform;
        ui.focusValidateButtonTransform = (RectTransform)ui.focusValidateButton.transform;
        focus.SetActive(false);

        // ---- the advisor ----
        ui.advisor = Img(r, "advisor", "orco_mood_0", ui.advisorStartPos.x, ui.advisorStartPos.y, 420, 560);
        ui.advisor.gameObject.SetActive(false);
        GameObject bubbleParent = SceneKit.Obj("advisorBubbleParent", r);
        // The parent has zero size and serves only as a pivot point at (550, 41). The bubble hangs
        // 420 to its left, so the bubble's centre ends up 130 right of the parent's anchor.
        ui.advisorBubbleParent = Rect(bubbleParent, 550, 41, 0, 0);
        var bubble = Img(bubbleParent.transform, "advisorBubble", "orco_bubble", -420, 0, 780, 260);
        ui.advisorBubbleTransform = bubble.rectTransform;
        // The two lines share one rect. Look reads advisorLine first and falls back to
        // advisorLineBackUp when it is empty.
        ui.advisorLine = Txt(bubble.transform, "advisorLine", "", 0, 0, 720, 220);
        ui.advisorLineBackUp = Txt(bubble.transform, "advisorLineBackUp", "", 0, 0, 720, 220);
        // Only the bubble is hidden; its parent stays active. Look tests the bubble itself to
        // decide whether the advisor's line is shown.
        bubble.gameObject.SetActive(false);
        ui.IDCard = Img(r, "IDCard", "orco_id_card", 0, 0, 640, 420).rectTransform;
        ui.IDCard.gameObject.SetActive(false);

        // The tutorial pointer: "click to go on", an animated mouse or pad button.
        var tutoAction = Img(r, "tutoActionPointer", "tuto_action", 420, -120, 100, 100);
        // The Animator gets no controller here. tutoActionTypes holds the mouse, keyboard and
        // gamepad controllers in that order for the game to choose from.
        ui.tutoActionParcAnimator = tutoAction.gameObject.AddComponent<Animator>();
        ui.tutoActionTypes = new[] { ParkContent.Controller("anim_tuto_mouse"), ParkContent.Controller("anim_tuto_keyboard"), ParkContent.Controller("anim_tuto_gamepad") };
        tutoAction.gameObject.SetActive(false);

        // The bubble of visitors and bottles (placed over its owner in the world).
        var vBubble = Img(r, "visitorBubble", "visitor_bubble", 0, 0, 420, 120);
        ui.visitorBubble = vBubble.rectTransform;
        ui.visitorBubbleText = Txt(vBubble.transform, "visitorBubbleText", "", 0, 0, 400, 100);
        ui.visitorBubbleText.gameObject.AddComponent<LayoutElement>();
        // The visitor bubble is placed 90 units above its owner, as the offset is applied to the
        // owner's screen point.
        ui.visitorBubbleOffset = new Vector2(0, 90);
        vBubble.gameObject.SetActive(false);

        // The cursor, drawn by the park over everything: a small hot spot, the previews hang under it.
        ui.cursor = Img(r, "cursor", "parc_cursor", 0, 0, 16, 16);
        ui.cursorTransform = ui.cursor.rectTransform;
        ui.cursorPreview = Img(ui.cursor.transform, "cursorPreview", null, 0, 0, 192, 192);
        ui.cursorDecoPreview = Img(ui.cursor.transform, "cursorDecoPreview", null, 0, 0, 96, 96);
        ui.cursorPreview.gameObject.SetActive(false);
        ui.cursorDecoPreview.gameObject.SetActive(false);

        // The build button is the view's default selection, for example when the view is opened
        // without a mouse.
        view.defaultSelection = ui.buildButton.gameObject;
        // The whole view is returned inactive; it appears only when the game activates it.
        root.SetActive(false);
        return view;
    }

    // ======================================================================
    // The ParcScene
    // ======================================================================

    public static GameObject BuildParcScene()
    {
        // The root is made inactive before anything is added. Under an inactive parent, Unity
        // delays Awake and OnEnable of every component added below until the scene is activated,
        // so ParcManager and the slots do not start half-built.
        GameObject root = new GameObject("ParcScene");
        root.SetActive(false);
        Transform r = root.transform;

        // Prefabs: kept under an inactive holder, so that their copies are active where the game puts them.
        GameObject prefabs = SceneKit.Obj("prefabs", r, false);
        prefabs.SetActive(false);
        Transform p = prefabs.transform;
        // The durations are in seconds. Only the two waves are pause-aware, which FXPrefab stores
        // as useCoroutine.
        GameObject splashFX = FXPrefab(p, "splashFX", 0.5f, false);
        GameObject sandFX = FXPrefab(p, "sandFX", 0.5f, false);
        GameObject wave0 = FXPrefab(p, "wave0", 1.2f, true);
        GameObject wave1 = FXPrefab(p, "wave1", 1.2f, true);
        GameObject buildFX = FXPrefab(p, "attractionBuiltFX", 1.5f, false);
        GameObject decoFX = FXPrefab(p, "decoBuiltFX", 1f, false);
        GameObject debrisPrefab = DebrisPrefab(p);
        GameObject visitorPrefab = VisitorPrefab(p);

        // ParcManager: the park's rules; debris and visitors are made under it.
        GameObject managerGo = SceneKit.Obj("ParcManager", r, false);
        var pm = managerGo.AddComponent<ParcManager>();
        // ParkNames must share the GameObject with ParcManager, because its LateUpdate finds the
        // manager with GetComponent.
        managerGo.AddComponent<ParkNames>();
        pm.clicFXs = new[] { splashFX, sandFX };
        pm.attractionBuiltFX = buildFX;
        pm.decoBuiltFX = decoFX;
        pm.debrisPrefab = debrisPrefab;
        pm.visitorPrefab = visitorPrefab;

        pm.advisorData = ParkContent.Advisor();
        pm.attractionDatas = ParkContent.Attractions();
        pm.attractionDatasDemo = ParkContent.AttractionsDemo();
        pm.decorationDatas = ParkContent.Decorations();
        // Debris content gets the splash effect prefab so that debris built from it can reuse it.
        pm.allDebris = ParkContent.Debris(splashFX);
        pm.waterEvents = ParkContent.WaterEvents();
        pm.skyEvents = ParkContent.SkyEvents();
        pm.meteoEvents = ParkContent.MeteoEvents();
        pm.finalConstructionAnim = ParkContent.Controller("anim_final_construction");

        pm.parcMusics = new[] { SceneKit.Clip("music_parc_intro", 8f), SceneKit.Clip("music_parc_loop", 60f) };
        pm.clicWaterSounds = SceneKit.Clips("sfx_clic_water", 3, 0.4f);
        pm.clicUISounds = SceneKit.Clips("sfx_clic_ui", 3, 0.2f);
        pm.clicSandSounds = SceneKit.Clips("sfx_clic_sand", 3, 0.4f);
        pm.arrowSounds = SceneKit.Clips("sfx_arrow", 2, 0.2f);
        pm.advisorVoice = SceneKit.Clips("voice_orco", 4, 0.6f);
        pm.advisorAppearSound = SceneKit.Clip("sfx_orco_appear", 0.5f);
        pm.advisorDisapearSound = SceneKit.Clip("sfx_orco_disappear", 0.5f);
        pm.mistakeSound = SceneKit.Clip("sfx_mistake", 0.4f);
        pm.attractionBuiltSound = SceneKit.Clip("sfx_attraction_built", 1.5f);
        pm.moneySound = SceneKit.Clip("sfx_money", 0.8f);
        pm.yesSound = SceneKit.Clip("sfx_yes", 0.4f);
        pm.drumrollSound = SceneKit.Clip("sfx_drumroll", 2f);

        // Camera places for the tutorials: the camera tutorial starts up north and ends when the view comes south.
        pm.tutoParcPos = At(r, "tutoParcPos", new Vector3(0, 10, 0)).transform;
        // Unlike its two neighbours, this is a bare position with no object. The three y values
        // are 10 (north), -12 and -20; the last is near slots 1 and 2 at y -18.
        pm.tutoCamPos = new Vector3(0, -12, 0);
        pm.tutoBuildCamPos = At(r, "tutoBuildCamPos", new Vector3(0, -20, 0)).transform;

        // ---- the island: a tilemap of 2-unit cells that spans the sea ----
        GameObject gridGo = SceneKit.Obj("Grid", r, false);
        // Each cell is 2 by 2 world units, so the tilemap's cell counts below are half the world
        // distances.
        gridGo.AddComponent<Grid>().cellSize = new Vector3(2, 2, 0);
        GameObject mapGo = SceneKit.Obj("island", gridGo.transform, false);
        var tilemap = mapGo.AddComponent<Tilemap>();
        // This spans cells -34 to 33 across and -23 to 18 down. At 2 units a cell, that is 136 by
        // 84 world units, which covers every slot from y -26 to y 22.
        tilemap.origin = new Vector3Int(-34, -23, 0);
        tilemap.size = new Vector3Int(68, 42, 1);
        var tileCollider = mapGo.AddComponent<TilemapCollider2D>();
        var painter = mapGo.AddComponent<TilePainter>();
        var ground = ScriptableObject.CreateInstance<RuleTile>();
        ground.name = "ground";
        ground.sprite = SceneKit.Sprite("tileset_parc_V00_1"); // the shore
        ground.innerSprite = SceneKit.Sprite("tileset_parc_V00_16");
        painter.ground = ground;
        painter.tilemap = tilemap;
        // The painter gets the tilemap, its collider and the wave effects. The manager reaches the
        // land through tileManager, which Look counts with GetTileData.
        painter._collider = tileCollider;
        painter.waveFX = new[] { wave0, wave1 };
        painter.mapBoundaries = new Vector2(70, 48);
        pm.tileManager = painter;

        // ---- the ponton (the pier, the park's entrance) ----
        GameObject ponton = At(r, "ponton", new Vector3(0, -28, 0));
        ponton.AddComponent<SpriteRenderer>().sprite = SceneKit.Sprite("ponton");
        ponton.AddComponent<Animator>().runtimeAnimatorController = ParkContent.Controller("anim_ponton");
        pm.ponton = ponton;

        // ---- attraction slots ----
        GameObject slotsGo = SceneKit.Obj("slots", r, false);
        // There is one slot for each entry of slotPositions, named slot0 to slot19 in table order.
        var slots = new ParcSlot[slotPositions.Length];
        var construction = ParkContent.Controller("anim_construction");
        Sprite slotSprite = SceneKit.Sprite("slot_empty"), slotHover = SceneKit.Sprite("slot_empty_hover");
        for (int i = 0; i < slots.Length; i++)
            slots[i] = Slot(slotsGo.transform, i, slotPositions[i], construction, slotSprite, slotHover);
        // Neighbours are the slots closer than 12.5. Slots in the same row are 12 apart, and slots
        // in adjacent rows are 10 apart (6 across, 8 up). Slots two rows apart (16) or two places
        // apart in a row (24) are left out. So slot 0 at (0, -26) gets slots 1 and 2, and slot 4
        // at (0, -10) gets six neighbours: 1, 2, 3, 5, 7 and 8.
        for (int i = 0; i < slots.Length; i++)
        {
            var near = new List<ParcSlot>();
            for (int j = 0; j < slots.Length; j++)
                if (j != i && Vector2.Distance(slotPositions[i], slotPositions[j]) < 12.5f)
                    near.Add(slots[j]);
            slots[i].unlockSlots = near.ToArray();
        }
        pm.slots = slots;

        // ---- decoration slots: between two attraction slots of a row ----
        GameObject decoGo = SceneKit.Obj("decoSlots", r, false);
        var decoSlots = new List<DecoSlot>();
        Sprite decoSprite = SceneKit.Sprite("deco_slot"), decoHover = SceneKit.Sprite("deco_slot_hover");
        // Every pair of slots in the same row that are 12 apart gets a decoration slot at their
        // midpoint. With rows of 1, 2, 3, 4, 3, 4 and 3 slots, this makes 13 decoration slots,
        // decoSlot0 to decoSlot12. The first is between slots 1 and 2 at (0, -18). Exact equality
        // on y is reliable because every y is a whole-number literal.
        for (int i = 0; i < slotPositions.Length; i++)
            for (int j = i + 1; j < slotPositions.Length; j++)
                if (slotPositions[i].y == slotPositions[j].y && Mathf.Abs(slotPositions[i].x - slotPositions[j].x) < 12.5f)
                    decoSlots.Add(DecoSlotAt(decoGo.transform, decoSlots.Count, (slotPositions[i] + slotPositions[j]) / 2, decoSprite, decoHover));
        pm.decoSlots = decoSlots.ToArray();

        // ---- the camera ----
        GameObject camGo = At(r, "ParcCamera", new Vector3(0, -18.5f, -10));
        var cam = camGo.AddComponent<Camera>();
        var pp = camGo.AddComponent<PixelPerfectCamera>();
        pp.refResolutionX = 480;
        pp.refResolutionY = 270;
        pp.assetsPPU = 16;
        // 270 / 2 / 16 = 8.4375, so the view is 16.875 units tall and, at 16:9, 30 units wide.
        cam.orthographicSize = pp.refResolutionY / 2f / pp.assetsPPU; // one world unit = 64 screen pixels at 1080p
        var cm = camGo.AddComponent<ParcCameraManager>();
        cm.cameraComponent = cam;
        cm.type = CameraType.FOLLOW_CURSOR;
        // The limits in y, -26 and 22, equal the southern and northern slot rows; the outer slots
        // in x reach ±18, within the ±20 limit.
        cm.minPosition = new Vector2(-20, -26);
        cm.maxPosition = new Vector2(20, 22);
        cm.ScrollSpeed = 10f;
        cm.gamepadScrollSpeed = 10f;
        // With the view 15 units wide from its centre, 15 - 13.5 = 1.5 units, which is 96 px.
        // Vertically, 8.4375 - 7 = 1.4375 units, which is 92 px.
        cm.camDistance = new Vector2(13.5f, 7f); // the view scrolls when the cursor is in the screen's outer band (about 90 px)
        cm.lookTargetSpeed = 14f;
        // The curve is a constant 1 from 0 to 1.
        cm.tween = AnimationCurve.Linear(0f, 1f, 1f, 1f);
        // The asset is built in code. Drag gets no bindings, so only code that triggers it
        // directly fires it. Its started, performed and canceled phases all go to cm.OnDrag, and
        // it is enabled before the asset is handed to the camera. Move is added with no handler.
        var asset = ScriptableObject.CreateInstance<InputActionAsset>();
        asset.name = "ParcControls";
        var map = new InputActionMap("Player");
        map.AddAction("Move");
        dragAction = map.AddAction("Drag");
        dragAction.started += cm.OnDrag;
        dragAction.performed += cm.OnDrag;
        dragAction.canceled += cm.OnDrag;
        dragAction.Enable();
        asset.AddActionMap(map);
        cm.actions = asset;

        // ---- pathfinding for the visitors ----
        SceneKit.Obj("AstarPath", r, false).AddComponent<AstarPath>();

        // The root is still inactive here; the caller must activate it to start the park.
        return root;
    }

    static ParcSlot Slot(Transform parent, int id, Vector2 pos, RuntimeAnimatorController construction, Sprite regular, Sprite hover)
    {
        // The name slotN is what `point` and Look use. The id is the slot's index in pm.slots.
        GameObject go = At(parent, "slot" + id, pos);
        var s = go.AddComponent<ParcSlot>();
        s._sRenderer = go.AddComponent<SpriteRenderer>();
        s._sRenderer.sprite = regular;
        s.regularSprite = regular;
        s.hoverSprite = hover;
        s.hitbox = go.AddComponent<BoxCollider2D>();
        s.hitbox.size = slotSize;
        // Both renderers start hidden. Look treats an active preview as "chosen, waiting for
        // confirmation", and the attraction renderer gets the animator that plays the construction
        // controller.
        s._previewRenderer = HiddenRenderer(go.transform, "preview");
        s._attractionRenderer = HiddenRenderer(go.transform, "attraction");
        s._attractionAnimator = s._attractionRenderer.gameObject.AddComponent<Animator>();
        s.constructionAnim = construction;
        // The two entrances sit 2 units left and right of the centre and 3.5 below it, just
        // outside the bottom edge of the 6-unit hitbox, which is at -3.
        s.entrancePoints = new Transform[2];
        for (int k = 0; k < 2; k++)
            s.entrancePoints[k] = At(go.transform, "entrance" + k, new Vector3(k == 0 ? -2f : 2f, -3.5f, 0)).transform;
        return s;
    }

    static DecoSlot DecoSlotAt(Transform parent, int id, Vector2 pos, Sprite regular, Sprite hover)
    {
        GameObject go = At(parent, "decoSlot" + id, pos);
        var s = go.AddComponent<DecoSlot>();
        s._sRenderer = go.AddComponent<SpriteRenderer>();
        s._sRenderer.sprite = regular;
        s.regularSprite = regular;
        s.hoverSprite = hover;
        s.hitbox = go.AddComponent<BoxCollider2D>();
        s.hitbox.size = decoSize;
        s._previewRenderer = HiddenRenderer(go.transform, "preview");
        s._decoRenderer = HiddenRenderer(go.transform, "decoration");
        s._decoAnimator = s._decoRenderer.gameObject.AddComponent<Animator>();
        // Corner k takes x from k % 2 and y from k < 2. This gives 0 (-1, -1), 1 (1, -1), 2 (-1,
        // 1) and 3 (1, 1): the bottom pair first, then the top pair, on the edge of the 2-unit
        // hitbox.
        s.cornerPositions = new Transform[4];
        for (int k = 0; k < 4; k++)
            s.cornerPositions[k] = At(go.transform, "corner" + k,
                new Vector3(k % 2 == 0 ? -decoSize.x / 2 : decoSize.x / 2, k < 2 ? -decoSize.y / 2 : decoSize.y / 2, 0)).transform;
        return s;
    }

    // A world object of the park, placed in its parent's space.
    static GameObject At(Transform parent, string name, Vector3 pos)
    {
        GameObject go = SceneKit.Obj(name, parent, false);
        // This is a local position, so slot children such as entrances and corners follow their
        // slot.
        go.transform.localPosition = pos;
        return go;
    }

    // A hidden child that a slot shows when it is chosen (preview) or built.
    static SpriteRenderer HiddenRenderer(Transform parent, string name)
    {
        GameObject go = SceneKit.Obj(name, parent, false);
        // Only the child object is turned off; the SpriteRenderer itself stays enabled, so setting
        // the object active shows it.
        go.SetActive(false);
        return go.AddComponent<SpriteRenderer>();
    }

    static GameObject FXPrefab(Transform parent, string name, float duration, bool pauseAware)
    {
        GameObject go = SceneKit.Obj(name, parent, false);
        // The sprite and controller are found by name: the prefab "splashFX" uses "fx_splashFX"
        // and "anim_splashFX".
        go.AddComponent<SpriteRenderer>().sprite = SceneKit.Sprite("fx_" + name);
        var fx = go.AddComponent<FX>();
        fx.animator = go.AddComponent<Animator>();
        fx.animator.runtimeAnimatorController = ParkContent.Controller("anim_" + name);
        fx.duration = duration;
        fx.useCoroutine = pauseAware;
        return go;
    }

    static GameObject DebrisPrefab(Transform parent)
    {
        GameObject go = SceneKit.Obj("debris", parent, false);
        var io = go.AddComponent<InteractiveObject>();
        io.hitbox = go.AddComponent<BoxCollider2D>();
        io.hitbox.size = new Vector2(1.2f, 1.2f);
        // The renderer and animator sit on a child so the sprite can be turned while the hitbox on
        // the parent stays upright. The animator starts disabled.
        GameObject sprite = SceneKit.Obj("sprite", go.transform, false); // turned for the events that fly across
        io._sRenderer = sprite.AddComponent<SpriteRenderer>();
        io._debrisAnimator = sprite.AddComponent<Animator>();
        io._debrisAnimator.enabled = false;
        return go;
    }

    static GameObject VisitorPrefab(Transform parent)
    {
        GameObject go = SceneKit.Obj("visitor", parent, false);
        var v = go.AddComponent<Visitor>();
        v._sRenderer = go.AddComponent<SpriteRenderer>();
        // A visitor has six appearance sprites, a speed of 2 units, four line keys and three voice
        // clips.
        v.appearances = SceneKit.Sprites("visitor", 6);
        v.speed = 2f;
        v.lineKeys = new[] { "VisitorLine1", "VisitorLine2", "VisitorLine3", "VisitorLine4" };
        v.talkSounds = SceneKit.Clips("voice_visitor", 3, 0.5f);
        go.AddComponent<BoxCollider2D>().size = new Vector2(1f, 1.5f);
        return go;
    }

    // ======================================================================
    // look: the park part
    // ======================================================================

    public static void Look(StringBuilder sb)
    {
        ParcManager pm = ParcManager.Instance;
        // Nothing is written without a live park. OptionMenu.Instance is read directly and must
        // exist whenever the park does.
        if (pm == null) return;
        SaveData data = OptionMenu.Instance.gameData;
        ParcUIManager ui = pm.parcUI;

        // The date comes from the HUD label, and "-" is written when that label is missing or
        // empty.
        string date = ui != null && ui.dateHUDLabel != null ? ui.dateHUDLabel.text : "";
        sb.Append("  HUD: money ").Append(data.money)
          .Append(" | satisfaction ").Append(pm.satisfactionValue).Append('%')
          .Append(" | date ").Append(date.Length > 0 ? date : "-")
          .Append(" (day ").Append(data.currentDay).Append(')').AppendLine();

        var flags = new List<string>();
        if (pm.inTuto) flags.Add("tutorial");
        if (pm.inTutoMouse) flags.Add("mouse tutorial");
        if (pm.inTutoCam) flags.Add("camera tutorial");
        if (pm.inTutoDeco) flags.Add("decoration tutorial");
        if (pm.inTutoWarning) flags.Add("warning tutorial");
        if (pm.parcAnimationPaused) flags.Add("park paused");
        if (pm.memoryMenuOpen) flags.Add("memory screen");
        if (pm.lockDebris) flags.Add("beach locked");
        if (data.parcDestroyed) flags.Add("island wiped");
        sb.Append("  park state: ").Append(pm.state);
        if (flags.Count > 0) sb.Append(" (").Append(string.Join(", ", flags)).Append(')');
        sb.AppendLine();

        if (ui != null)
        {
            if (ui.advisor != null && ui.advisor.gameObject.activeInHierarchy)
            {
                // The line is shown only while the bubble is active and the text is not empty.
                // Otherwise "(no line)" is written, even if a stale text remains.
                string line = ui.advisorLine.text;
                if (string.IsNullOrEmpty(line)) line = ui.advisorLineBackUp.text;
                bool bubble = ui.advisorBubbleTransform.gameObject.activeInHierarchy;
                sb.Append("  advisor (").Append(ui.advisor.sprite != null ? ui.advisor.sprite.name : "-").Append("): ")
                  .Append(bubble && !string.IsNullOrEmpty(line) ? "\"" + OneLine(line) + "\"" : "(no line)");
                if (ui.IDCard.gameObject.activeInHierarchy) sb.Append(" [ID card shown]");
                if (pm.advisorInBackground) sb.Append(" [in the background]");
                sb.AppendLine();
            }
            AudioSource fx = AudioManager.Instance != null ? AudioManager.Instance.SoundSource : null;
            // This reports the last one-shot played through the effects source, whatever played
            // it.
            if (fx != null && fx.lastOneShot != null) sb.Append("  last sound: ").AppendLine(fx.lastOneShot.name);
            if (ui.tutoActionParcAnimator != null && ui.tutoActionParcAnimator.gameObject.activeInHierarchy)
                sb.AppendLine("  tutorial pointer: click to go on");
            var arrows = new List<string>();
            if (ui.tutoBuildArrow.gameObject.activeInHierarchy) arrows.Add("buildButton");
            if (ui.tutoDecoArrow.gameObject.activeInHierarchy) arrows.Add("decoButton");
            if (ui.tutoCamArrow.gameObject.activeInHierarchy) arrows.Add("camera (bring the view south)");
            if (ui.tutoWarningArrow.gameObject.activeInHierarchy) arrows.Add("triggerWarningButton");
            if (arrows.Count > 0) sb.Append("  tutorial arrow on: ").AppendLine(string.Join(", ", arrows));
            // The window header joins the title and name texts; canSkipUnlock only adds the hint.
            if (ui.unlockUIRoot.gameObject.activeInHierarchy)
                sb.Append("  unlock window: ").Append(ui.unlockTitleLabel.text).Append(' ').Append(ui.unlockNameLabel.text)
                  .AppendLine(ui.canSkipUnlock ? " (a click closes it)" : "");
            if (ui.focusUI.gameObject.activeInHierarchy)
                sb.Append("  focus window: ").Append(ui.focusNameLabel.text).Append(" (memory: ").Append(ui.focusMemoryLabel.text).AppendLine(")");
            if (ui.memoryUI.gameObject.activeInHierarchy)
                sb.Append("  memory screen: ").AppendLine(ui.memoryName.text);
            if (ui.visitorBubble.gameObject.activeInHierarchy)
                sb.Append("  bubble: \"").Append(OneLine(ui.visitorBubbleText.text)).AppendLine("\"");
            if (ui.cursorPreview.gameObject.activeInHierarchy && ui.cursorPreview.sprite != null)
                sb.Append("  placing: ").AppendLine(ui.cursorPreview.sprite.name);
            if (ui.cursorDecoPreview.gameObject.activeInHierarchy && ui.cursorDecoPreview.sprite != null)
                sb.Append("  placing: ").AppendLine(ui.cursorDecoPreview.sprite.name);
        }

        var cm = ParcCameraManager.Instance;
        if (cm != null)
            sb.Append("  camera: ").Append(V(cm.transform.position)).Append(' ').Append(cm.type)
              .Append(cm.isDragging ? " (dragging)" : "")
              .Append(" | cursor at ").Append(V(pm.mousePos)).AppendLine();

        // Slots: the shown ones, each with its attraction.
        int hidden = 0;
        var shown = new StringBuilder();
        // An inactive slot is only counted. An active slot is either filled (named from its key,
        // with its attraction and chapter ids, plus "under construction" until attractionReady),
        // chosen (preview active), or free.
        foreach (ParcSlot s in pm.slots)
        {
            if (s == null) continue;
            if (!s.gameObject.activeInHierarchy) { hidden++; continue; }
            shown.Append("    ").Append(s.name).Append(Where(s)).Append(": ");
            if (s.currentAttraction != null)
            {
                shown.Append(Localization_Manager.Get_Text(s.currentAttraction.nameKey))
                     .Append(" (id ").Append(s.currentAttraction.attractionID)
                     .Append(", chapter ").Append(s.currentAttraction.sceneID).Append(')');
                if (!s.attractionReady) shown.Append(" under construction");
            }
            else
                shown.Append(s._previewRenderer.gameObject.activeSelf ? "chosen, waiting for confirmation" : "free");
            shown.AppendLine();
        }
        // The hidden count is known only after the loop, so the slot lines are gathered in their
        // own builder and appended after the header.
        sb.Append("  slots (").Append(hidden).AppendLine(" hidden):");
        sb.Append(shown);

        var decos = new StringBuilder();
        int decoShown = 0;
        foreach (DecoSlot d in pm.decoSlots)
        {
            if (d == null || !d.gameObject.activeInHierarchy) continue;
            // An empty decoration slot with its renderer disabled is skipped entirely, and the
            // header is written only if at least one slot is listed.
            bool visible = d.currentDeco != null || d._sRenderer.enabled;
            if (!visible) continue;
            decoShown++;
            decos.Append("    ").Append(d.name).Append(Where(d)).Append(": ")
                 .Append(d.currentDeco != null ? Localization_Manager.Get_Text(d.currentDeco.nameKey) + " (" + d.currentDeco.rarity + ")" : "free")
                 .AppendLine();
        }
        if (decoShown > 0)
        {
            sb.AppendLine("  decoration slots:");
            sb.Append(decos);
        }

        // This counts the entries GetTileData returns for the island's tilemap.
        sb.Append("  land: ").Append(pm.tileManager.GetTileData(pm.tileManager.tilemap).Length).AppendLine(" tiles");

        // The header is written whenever the list is not empty, even if none of its instances are
        // active, since inactive and destroyed ones are filtered in the loop.
        if (pm.debrisInstances != null && pm.debrisInstances.Count > 0)
        {
            sb.AppendLine("  beach:");
            foreach (InteractiveObject io in pm.debrisInstances)
                if (io != null && io.gameObject.activeInHierarchy)
                    sb.Append("    ").Append(io.name).Append(Where(io)).Append(": ")
                      .Append(DebrisText(io)).AppendLine();
        }

        // Water, sky and meteo events are collected first so the header appears only when at least
        // one exists. Each is then listed only if it is active and has data.
        var events = new List<InteractiveObject>();
        if (pm.waterEventInstance != null) events.Add(pm.waterEventInstance);
        if (pm.skyEventInstance != null) events.Add(pm.skyEventInstance);
        if (pm.meteoEventInstances != null)
            foreach (var e in pm.meteoEventInstances) if (e != null) events.Add(e);
        if (events.Count > 0)
        {
            sb.AppendLine("  events:");
            foreach (var e in events)
                if (e.gameObject.activeInHierarchy && e.data != null)
                    sb.Append("    ").Append(e.name).Append(Where(e)).Append(": ")
                      .Append(DebrisText(e)).AppendLine();
        }

        // Visitors share a single line, each as its name, position and "talking" when it is.
        if (pm.visitorInstances != null && pm.visitorInstances.Count > 0)
        {
            sb.Append("  visitors:");
            foreach (Visitor v in pm.visitorInstances)
                if (v != null && v.gameObject.activeInHierarchy)
                    sb.Append(' ').Append(v.name).Append(Where(v)).Append(v.isTalking ? " talking" : "");
            sb.AppendLine();
        }
    }

    static string DebrisText(InteractiveObject io)
    {
        if (io.data == null) return "?";
        // An enum prints by name. A TRESOR with bonusValue 50 reads "Name (TRESOR +50)", and a
        // DECHET with satisfactionValue 5 that has no interaction reads "Name (DECHET -5%, not
        // clickable)".
        string s = Localization_Manager.Get_Text(io.data.NameKey) + " (" + io.data.type;
        if (io.data.type == DebrisType.TRESOR) s += " +" + io.data.bonusValue;
        if (io.data.type == DebrisType.DECHET) s += " -" + io.data.satisfactionValue + "%";
        if (!io.data.hasInteraction) s += ", not clickable";
        return s + ")";
    }

    static string V(Vector3 v)
    {
        // "0.#" keeps at most one decimal and drops a zero one, so 6 gives "6", -18.5 gives
        // "-18.5" and 2.04 gives "2". The invariant culture always uses a dot.
        return "(" + v.x.ToString("0.#", CultureInfo.InvariantCulture) + ", " + v.y.ToString("0.#", CultureInfo.InvariantCulture) + ")";
    }

    // Where an object of the park is: " (x, y)", and " off screen" when the camera does not show it
    // (a `point` there would scroll the view first).
    static string Where(Component c)
    {
        return " " + V(c.transform.position) + Off(c.transform.position);
    }

    static string Off(Vector3 world)
    {
        var cm = ParcCameraManager.Instance;
        if (cm == null || cm.cameraComponent == null) return "";
        // The point is in screen pixels, so anything outside 0 to Screen.width or 0 to
        // Screen.height is off screen. With the camera at y -18.5, a slot at y 22 is 40.5 units
        // up, far beyond the 8.4375 half-height.
        Vector3 p = cm.cameraComponent.WorldToScreenPoint(world);
        return p.x < 0 || p.y < 0 || p.x > Screen.width || p.y > Screen.height ? " off screen" : "";
    }

    static string OneLine(string s)
    {
        // A null string gives "". Unlike Look's OneLine, this keeps the full length and leaves
        // "<br>" as it is.
        return (s ?? "").Replace("\r", "").Replace("\n", " | ").Trim();
    }

    // ======================================================================
    // small builders for the view
    // ======================================================================

    static RectTransform Rect(GameObject go, float x, float y, float w, float h)
    {
        // The position is relative to the anchors, and the size is added to the anchors' span.
        // Since Fill makes that span the whole parent, a zero size there means the same size as
        // the parent.
        var rt = (RectTransform)go.transform;
        rt.anchoredPosition = new Vector2(x, y);
        rt.sizeDelta = new Vector2(w, h);
        return rt;
    }

    // A window's background fills its window: anchors at the window's corners, no size of its own.
    static RectTransform Fill(RectTransform rt)
    {
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = Vector2.one;
        rt.sizeDelta = Vector2.zero;
        return rt;
    }

    static Image Img(Transform parent, string name, string sprite, float x, float y, float w, float h)
    {
        // A null sprite name gives an image with no sprite, used for previews and icons that the
        // game fills later.
        var i = SceneKit.Img(parent, name, sprite != null ? SceneKit.Sprite(sprite) : null);
        Rect(i.gameObject, x, y, w, h);
        return i;
    }

    static TextMeshProUGUI Txt(Transform parent, string name, string text, float x, float y, float w, float h)
    {
        var t = SceneKit.Text(parent, name, text);
        Rect(t.gameObject, x, y, w, h);
        return t;
    }

    // A button named as its field, its label localized with the park's font (key "" : no label).
    static Button Btn(Transform parent, string name, UnityAction onClick, string key, float x, float y, float w, float h)
    {
        // The button's sprite follows its name, for example "buildButton" uses
        // "button_buildButton". Its label is stretched over the whole button and localized only
        // when the key is not empty.
        var b = SceneKit.Btn(parent, name, onClick);
        Rect(b.gameObject, x, y, w, h);
        b.image.sprite = SceneKit.Sprite("button_" + name);
        var text = SceneKit.TextOf(b);
        Rect(text.gameObject, 0, 0, w, h);
        if (key != "")
            SceneKit.Localize(text, key, true);
        return b;
    }

    static SpriteState States(string stem)
    {
        // For "danger_level_1" this loads "danger_level_1_highlighted", "danger_level_1_pressed",
        // "danger_level_1_selected" and "danger_level_1_disabled".
        return new SpriteState
        {
            highlightedSprite = SceneKit.Sprite(stem + "_highlighted"),
            pressedSprite = SceneKit.Sprite(stem + "_pressed"),
            selectedSprite = SceneKit.Sprite(stem + "_selected"),
            disabledSprite = SceneKit.Sprite(stem + "_disabled"),
        };
    }

    static GameObject UIFX(Transform parent, string name)
    {
        // Unlike FXPrefab, the animator gets no controller here, and the duration is fixed at 0.8
        // for both gauge effects.
        var i = Img(parent, name, "fx_" + name, 0, 0, 64, 64);
        var fx = i.gameObject.AddComponent<FX>();
        fx.duration = 0.8f;
        fx.animator = i.gameObject.AddComponent<Animator>();
        return i.gameObject;
    }
}

// Names the park's instances for the host's `point` and `look` (the prefabs' copies come out as "debris(Clone)"):
// debris1.., visitor1.., waterEvent, skyEvent, meteo1..
public class ParkNames : MonoBehaviour
{
    /// <summary>
    /// Running in LateUpdate, after every Update, means instances created this frame already have
    /// their names when Look or `point` reads them. Names follow list positions from 1, so a null
    /// entry leaves a gap: with entry 1 null, entry 2 is still "debris3". Removing an entry from
    /// the list renumbers the ones after it.
    /// </summary>
    void LateUpdate()
    {
        // The manager is fetched every frame, so ParkNames relies on ParcManager staying on the
        // same object.
        var pm = GetComponent<ParcManager>();
        if (pm.debrisInstances != null)
            for (int i = 0; i < pm.debrisInstances.Count; i++)
                if (pm.debrisInstances[i] != null) pm.debrisInstances[i].name = "debris" + (i + 1);
        if (pm.visitorInstances != null)
            for (int i = 0; i < pm.visitorInstances.Count; i++)
                if (pm.visitorInstances[i] != null) pm.visitorInstances[i].name = "visitor" + (i + 1);
        if (pm.waterEventInstance != null) pm.waterEventInstance.name = "waterEvent";
        if (pm.skyEventInstance != null) pm.skyEventInstance.name = "skyEvent";
        if (pm.meteoEventInstances != null)
            for (int i = 0; i < pm.meteoEventInstances.Count; i++)
                if (pm.meteoEventInstances[i] != null) pm.meteoEventInstances[i].name = "meteo" + (i + 1);
    }
}
