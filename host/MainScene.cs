/*
 * Builds the whole main-scene hierarchy in memory and wires every manager and view field that the
 * game's components read, so the result behaves like a loaded scene. Build stores the root and the
 * canvas's GUIManager in static fields that Scan and Look read later. It registers a factory that
 * builds the park on demand, and it ends by running UnitySerialization over the hierarchy.
 * UnitySerialization replaces null serialized strings, arrays, lists and serializable classes with
 * empty values, leaving anything the wiring set untouched. The order inside Build matters:
 * GameManager's chapter lists must exist before BuildCanvas sizes its lists from them.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

// The game's main scene, as the Unity scene file would hold it, built in code: the managers, the EventSystem,
// and the GUI canvas with every view of GUIManager, their objects and their buttons wired.
// Everything is built under an inactive root; the caller activates it so that Awake/OnEnable/Start see a wired scene.
public static class MainScene
{
    /// <summary>
    /// Assigned by Build and null until then; Scan.Roots searches this root before any other live
    /// root.
    /// </summary>
    public static GameObject root;
    /// <summary>
    /// Assigned inside Build before FillDefaults runs. Look.Describe, Scan.FadeBlocks and
    /// Scan.ScreenPosition's callers all reach the canvas through it, and FadeBlocks reports no
    /// fade while it is null.
    /// </summary>
    public static GUIManager gui;

    // ---- the SettingsData asset ----

    // The values that differ from SettingsData's own defaults.
    public static SettingsData CreateSettings()
    {
        // The asset is created in memory and never saved, so each call yields a fresh SettingsData
        // carrying these values.
        var s = ScriptableObject.CreateInstance<SettingsData>();
        s.name = "BaseSettings";
        s.parcFontSize = 48;
        s.musicVolume = 0.8f;
        s.sfxVolume = 0.8f;
        s.MinimumSentanceTime = new float[] { 2f, 1.5f, 1f };
        s.timePerLetter = new float[] { 0.08f, 0.06f, 0.04f, 0.03f };
        // Three text fonts and two park fonts, plus the title font. Each is a bare TMP_FontAsset
        // from Font below, which holds only a name.
        s.fonts = new[] { Font("Font0"), Font("Font1"), Font("Font2") };
        s.parcFonts = new[] { Font("ParcFont0"), Font("ParcFont1") };
        s.stillHeroesTitle = Font("TitleFont");
        return s;
    }

    /// <summary>
    /// Sets only the name, so the asset has no glyph data, and code that compares fonts can tell
    /// them apart by name alone.
    /// </summary>
    static TMP_FontAsset Font(string name)
    {
        var f = ScriptableObject.CreateInstance<TMP_FontAsset>();
        f.name = name;
        return f;
    }

    // ---- the scene ----

    public static GameObject Build(SettingsData baseSettings)
    {
        root = new GameObject("MainScene");
        // Deactivated before anything is added. Components added below therefore stay asleep until
        // the caller activates the root, by which point every field is wired.
        root.SetActive(false);
        Transform r = root.transform;

        // Managers first, in hierarchy order: OptionMenu loads the save that the others read.
        var optionMenu = SceneKit.Add<OptionMenu>(r, "OptionMenu", false);
        // The settings asset comes from the caller; CreateSettings is one way to produce it.
        optionMenu.baseSettings = baseSettings;

        // Placing the audio here keeps it after OptionMenu and before GameManager in the hierarchy
        // order the comment above relies on.
        BuildAudio(r);

        var gm = SceneKit.Add<GameManager>(r, "GameManager", false);
        // Both lists must be assigned before BuildCanvas. The chapter selection, the journal and
        // the vignette's character slots are all sized from the larger of the two.
        gm.scenelist = Chapters.Build();
        gm.sceneListDemo = Chapters.BuildDemo();
        var ink = SceneKit.Add<InkManager>(r, "InkManager", false);
        // InkManager lives on its own object and GameManager reaches it only through this
        // reference.
        gm.inkManager = ink;

        SceneKit.Add<EventSystem>(r, "EventSystem", false);

        // Prefabs live under an inactive holder: they never wake up; their copies do.
        var prefabs = SceneKit.Obj("Prefabs", r, false);
        // The holder is deactivated explicitly, not just left under the inactive root. Once the
        // caller activates the root, the holder stays off, so the bubble prefab's TextBubble never
        // runs Awake or Start itself.
        prefabs.SetActive(false);

        // Kept in the static field as well as in GameManager.UI, because Look and Scan read it
        // without a GameManager.
        gui = BuildCanvas(r, prefabs.transform, gm);
        gm.UI = gui;

        // Only a factory is registered here, so the park is not built until a load of "ParcScene"
        // invokes it. The park lies outside root, which is why it gets its own FillDefaults pass.
        SceneManager.RegisterBuilder("ParcScene", () =>
        {
            GameObject park = ParcSceneBuilder.BuildParcScene();
            UnitySerialization.FillDefaults(park);
            return park;
        });

        // Runs last, after all wiring, because it only fills fields that are still null. If it ran
        // earlier, empty arrays and strings would be overwritten by later assignments anyway, and
        // fields left unset in between would be missed.
        UnitySerialization.FillDefaults(root);
        return root;
    }

    static void BuildAudio(Transform r)
    {
        // Eight AudioSources are created, each on its own child: BGM, sound, ambient, three
        // additional ambient sources, park intro and park loop. Look.Describe reports every one of
        // them.
        var go = SceneKit.Obj("AudioManager", r, false);
        var am = go.AddComponent<AudioManager>();
        // The local function captures go, so every source becomes a child of the AudioManager
        // object.
        AudioSource Src(string name, bool loop)
        {
            var s = SceneKit.Add<AudioSource>(go.transform, name, false);
            s.loop = loop;
            return s;
        }
        // Only SoundSource and parcIntroSource are non-looping; the music, ambience and park loop
        // sources repeat their clips.
        am.BGMSource = Src("BGMSource", true);
        am.SoundSource = Src("SoundSource", false);
        am.AmbiantSource = Src("AmbiantSource", true);
        // Look.Describe lists each of these three only while it is playing, joined with the main
        // ambient source.
        am.AdditionalAmbiantSources = new[] { Src("AdditionalAmbiantSource0", true), Src("AdditionalAmbiantSource1", true), Src("AdditionalAmbiantSource2", true) };
        am.parcIntroSource = Src("parcIntroSource", false);
        am.parcLoopSource = Src("parcLoopSource", true);
    }

    // ---- the GUI canvas ----

    static GUIManager BuildCanvas(Transform r, Transform prefabs, GameManager gm)
    {
        var canvasGo = SceneKit.Obj("GUI", r);
        var canvasRT = (RectTransform)canvasGo.transform;
        // The size equals the scaler's reference resolution, so positions written in 1920x1080
        // terms, such as the chapters' specialPositions, land where they are meant to.
        canvasRT.sizeDelta = new Vector2(1920, 1080);
        // For example, a child whose rect centre sits at canvas-local (0, 0) is reported by
        // Scan.ScreenPosition as (960, 540), the middle of a 1920x1080 screen.
        canvasRT.localPosition = new Vector3(960, 540, 0); // a screen-space canvas: one unit a pixel, origin at the bottom left
        var scaler = canvasGo.AddComponent<CanvasScaler>();
        scaler.referenceResolution = new Vector2(1920, 1080);
        // Look.MenuState looks this up with gui.GetComponent and reads its private currentState by
        // reflection. It must therefore stay on the same object as GUIManager, and that field name
        // must not change.
        canvasGo.AddComponent<MenuStateMachine>();
        var g = canvasGo.AddComponent<GUIManager>();
        Transform c = canvasRT;

        g.clicSFX = SceneKit.Clip("sfx_clic", 0.2f);
        g.hoverSounds = SceneKit.Clips("sfx_hover", 4, 0.2f);

        // The build order becomes each view's sibling order under the canvas. Look.Describe lists
        // views in that order, and in Unity UI later siblings draw over earlier ones.
        g.splashScreenView = BuildSplash(c);
        g.mainMenuView = BuildMainMenu(c);
        g.exergueView = BuildExergue(c);
        g.computerIntroView = BuildComputerIntro(c);
        g.orcoParcLoadingView = BuildOrcoLoading(c);
        g.chapterSelectionView = BuildChapterSelection(c, gm);
        g.vignetteView = BuildVignette(c, prefabs, gm);

        // ParcSceneBuilder places the park view under the canvas. The ParcUIManager is taken from
        // that same object, so g.parcUI is null unless BuildParkView puts it there.
        ParkView parkView = ParcSceneBuilder.BuildParkView(canvasRT);
        g.parkView = parkView;
        g.parcUI = parkView.GetComponent<ParcUIManager>();

        g.intersceneView = BuildInterscene(c);
        g.endScreenView = BuildEndScreen(c);
        g.creditsView = BuildCredits(c);
        g.pauseView = BuildPause(c);
        g.journalView = BuildJournal(c, gm);
        g.settingsView = BuildSettings(c);
        g.contentWarningView = BuildContentWarning(c);
        g.confirmPromptView = BuildConfirmPrompt(c);

        // The black plane above everything, for the fades.
        var fade = SceneKit.Img(c, "fadePlane");
        fade.color = Color.black;
        Stretch(fade.rectTransform);
        g.fadePlane = fade.gameObject.AddComponent<CanvasGroup>();
        // The screen starts fully black. Because a new CanvasGroup blocks raycasts,
        // Scan.FadeBlocks reports every click as under the fade until something lowers this alpha
        // below 0.001.
        g.fadePlane.alpha = 1;
        return g;
    }

    // ---- helpers ----

    static T View<T>(Transform canvas, string name) where T : UIView
    {
        // Each view gets a CanvasGroup. Scan.WhyNotClickable walks up to such groups to explain
        // non-interactable buttons, and Look.Describe tags a view "behind" when its group is not
        // interactable.
        var go = SceneKit.Obj(name, canvas);
        Stretch((RectTransform)go.transform);
        go.AddComponent<CanvasGroup>();
        var v = go.AddComponent<T>();
        // The view would stay hidden anyway while the root is inactive; setting it inactive here
        // keeps it hidden after the caller activates the root.
        go.SetActive(false);
        return v;
    }

    static void Stretch(RectTransform rt)
    {
        // Only the size is set; anchors and position are left as they were created, so the rect
        // covers the canvas only while it stays centred.
        rt.sizeDelta = new Vector2(1920, 1080);
    }

    /// <summary>
    /// anchoredPosition is relative to the anchors, and w and h default to 400x80. Returning the
    /// RectTransform lets callers such as Scroll keep it as scroll content.
    /// </summary>
    static RectTransform Place(Component c, float x, float y, float w = 400, float h = 80)
    {
        var rt = (RectTransform)c.transform;
        rt.anchoredPosition = new Vector2(x, y);
        rt.sizeDelta = new Vector2(w, h);
        return rt;
    }

    // A text that shows a localized label.
    static AutoLocalizeLabel Label(Transform parent, string name, string key, bool isTitle = false)
    {
        // SceneKit.Localize returns the label component it attached; isTitle is set on that
        // component afterwards.
        var l = SceneKit.Localize(SceneKit.Text(parent, name), key);
        l.isTitle = isTitle;
        return l;
    }

    // A button whose child text "Text" shows a localized label.
    static Button LocButton(Transform parent, string name, UnityAction onClick, string key)
    {
        var b = SceneKit.Btn(parent, name, onClick);
        // The localization component sits on the button's child text, not on the button itself.
        // LabelOf below relies on exactly that layout.
        SceneKit.Localize(SceneKit.TextOf(b), key);
        return b;
    }

    static AutoLocalizeLabel LabelOf(Button b)
    {
        // Returns null when the text has no AutoLocalizeLabel; it is only called on buttons made
        // by LocButton, which always have one.
        return SceneKit.TextOf(b).GetComponent<AutoLocalizeLabel>();
    }

    // The colored layer behind a menu, that its view shows and hides.
    static GameObject ColoredLayer(Transform view)
    {
        var layer = SceneKit.Img(view, "coloredLayer");
        Stretch(layer.rectTransform);
        return layer.gameObject;
    }

    // The underline that menus animate on hover/selection (a Filled image).
    static UnderlineAnimation Underline(Component target)
    {
        // The component goes on the button itself, and its image becomes a new child named
        // "underline".
        var u = target.gameObject.AddComponent<UnderlineAnimation>();
        var line = SceneKit.Img(target.transform, "underline");
        line.type = Image.Type.Filled;
        // A Filled image at fill 0 draws nothing until the animation raises the fill. It has no
        // sprite, so Look's image listing skips it.
        line.fillAmount = 0;
        u.underlineImage = line;
        // The search includes inactive children and takes the first TextMeshProUGUI. For a
        // LocButton that is its label; for a button without text it is null.
        u.matchFontSize = target.GetComponentInChildren<TextMeshProUGUI>(true);
        return u;
    }

    static ScrollRect Scroll(Transform parent, string name, out RectTransform content, bool makeContent = true)
    {
        // Viewport and content start at the same 1200x700 size. Look.Items only reports a scroll
        // position once the content grows taller than the viewport; the credits, for instance,
        // grow to 6000 and start at 0%.
        var sr = SceneKit.Add<ScrollRect>(parent, name);
        Place(sr, 0, 0, 1200, 700);
        var viewport = SceneKit.Obj("viewport", sr.transform);
        Place(viewport.transform, 0, 0, 1200, 700);
        // With makeContent false, the out parameter is the viewport itself, so the caller places
        // children directly in it. BuildSettings then replaces sr.content with one of its category
        // containers.
        content = (RectTransform)viewport.transform;
        if (makeContent)
        {
            var contentGo = SceneKit.Obj("content", viewport.transform);
            content = Place(contentGo.transform, 0, 0, 1200, 700);
            var layout = contentGo.AddComponent<VerticalLayoutGroup>();
            layout.padding = new RectOffset(0, 0, 0, 0);
        }
        // The credits view later uses this scrollbar's object as its default selection.
        var bar = SceneKit.Add<Scrollbar>(sr.transform, "scrollbar");
        sr.viewport = (RectTransform)viewport.transform;
        sr.content = content;
        sr.verticalScrollbar = bar;
        // Only vertical scrolling is kept; the horizontal scrollbar field stays unset.
        sr.horizontal = false;
        return sr;
    }

    /// <summary>
    /// Without an explicit length, a clip is 2 seconds long.
    /// </summary>
    static AudioClip Clip(string name, float length = 2f) => SceneKit.Clip(name, length);
    static Sprite Sprite(string name) => SceneKit.Sprite(name);

    // ---- splash screen ----

    static SplashScreenView BuildSplash(Transform c)
    {
        var v = View<SplashScreenView>(c, "splashScreenView");
        Transform t = v.transform;
        v.checktoggle = Sprite("toggle_checked");
        v.unchecktoggle = Sprite("toggle_unchecked");
        v.coloredLayer = ColoredLayer(t);

        // Both lists are indexed in parallel, so each Panel call must be paired with exactly one
        // selections.Add. Logo panels add null. That gives six panels and six selections:
        // language, fullscreen, reminder and three logos.
        var panels = new List<SplashScreenPanel>();
        var selections = new List<GameObject>();
        // Panels are stretched, start inactive and are numbered by the order in which they are
        // created, which is also the order of v.panels.
        SplashScreenPanel Panel(string name)
        {
            var p = SceneKit.Add<SplashScreenPanel>(t, name);
            Stretch((RectTransform)p.transform);
            p.gameObject.SetActive(false);
            panels.Add(p);
            return p;
        }

        // 0: language choice, on the first launch only.
        var lang = Panel("languagePanel");
        lang.waitForInput = true;
        lang.onlyShowOnFirstLaunch = true;
        Label(lang.transform, "languageTitle", "SplashChooseLanguage", true);
        // The language buttons take a fixed label instead of a localization key. Their order, EN
        // FR DE ES PT, matches the langs array used for the CNC videos below.
        var en = SceneKit.Btn(lang.transform, "englishButton", v.SetEnglish, "English");
        SceneKit.Btn(lang.transform, "frenchButton", v.SetFrench, "Français");
        SceneKit.Btn(lang.transform, "germanButton", v.SetGerman, "Deutsch");
        SceneKit.Btn(lang.transform, "spanishButton", v.SetSpanish, "Español");
        SceneKit.Btn(lang.transform, "portugueseButton", v.SetPortuguese, "Português");
        LocButton(lang.transform, "settingsButton", v.OpenSettings, "ButtonSettings");
        // The English button is the default selection of panel 0 and, further down, of the whole
        // view.
        selections.Add(en.gameObject);

        // 1: fullscreen prompt, only when the game is not fullscreen.
        var full = Panel("fullscreenPanel");
        full.waitForInput = true;
        full.fullscreenOnly = true;
        Label(full.transform, "fullscreenText", "SplashFullscreen");
        var fullYes = LocButton(full.transform, "fullscreenButton", v.SetFullScreen, "ButtonFullscreen");
        var toggleBtn = LocButton(full.transform, "fullscreenToggle", v.ToggleFullScreen, "OptionFULLSCREEN");
        // The toggle's Image is the button's own, so sprites swapped on it change the button
        // itself.
        v.fullscreenToggle = toggleBtn.GetComponent<Image>();
        LocButton(full.transform, "continueButton", v.ContinueToNextPanel, "ButtonContinue");
        selections.Add(fullYes.gameObject);

        // 2: the reminder (Arte / Dalledor) panel, with its "don't show again" toggle.
        var reminder = Panel("reminderPanel");
        reminder.waitForInput = true;
        reminder.onlyShowUntoggled = true;
        reminder.isArtePanel = true;
        Label(reminder.transform, "reminderText", "SplashReminder");
        var dontShow = LocButton(reminder.transform, "dontShowAgainToggle", v.ToggleNotShowAnymore, "SplashDontShowAgain");
        v.toggle = dontShow.GetComponent<Image>();
        // This depends on v.unchecktoggle having been assigned at the top of this method. Moving
        // that assignment below this line would leave the toggle without a sprite.
        v.toggle.sprite = v.unchecktoggle;
        var remCont = LocButton(reminder.transform, "continueButton", v.ContinueToNextPanel, "ButtonContinue");
        selections.Add(remCont.gameObject);

        // 3..5: timed logo panels that a click skips.
        Transform LogoPanel(string name)
        {
            var p = Panel(name + "LogoPanel");
            p.panelTime = 3;
            p.canSkip = true;
            SceneKit.Img(p.transform, name + "Logo", Sprite("logo_" + name));
            // Logo panels have nothing to select, so their slot in panelDefaultSelection is null.
            selections.Add(null);
            return p.transform;
        }
        // Each video player becomes a child of its logo panel, next to the logo image.
        v.videoSylaRa = SceneKit.Add<VideoPlayer>(LogoPanel("studio"), "videoSylaRa");
        v.videoDalledor = SceneKit.Add<VideoPlayer>(LogoPanel("dalledor"), "videoDalledor");
        Transform cnc = LogoPanel("cnc");
        string[] langs = { "EN", "FR", "DE", "ES", "PT" };
        v.videoCNC = new VideoPlayer[langs.Length];
        // Five CNC videos, one per language code, are all inactive at the start, in the same order
        // as the language buttons.
        for (int i = 0; i < langs.Length; i++)
        {
            v.videoCNC[i] = SceneKit.Add<VideoPlayer>(cnc, "videoCNC_" + langs[i]);
            v.videoCNC[i].gameObject.SetActive(false);
        }

        v.panels = panels.ToArray();
        v.panelDefaultSelection = selections.ToArray();

        // The demo panel is created outside Panel, so it is neither in v.panels nor in the
        // selection list; the view only reaches it through v.demoPanel.
        var demo = SceneKit.Obj("demoPanel", t);
        Label(demo.transform, "demoText", "DemoSplash");
        LocButton(demo.transform, "demoContinueButton", v.ContinueToNextPanel, "ButtonContinue");
        demo.SetActive(false);
        v.demoPanel = demo;
        // This is the same object as panel 0's default selection.
        v.defaultSelection = en.gameObject;
        return v;
    }

    // ---- main menu ----

    static MainMenuView BuildMainMenu(Transform c)
    {
        var v = View<MainMenuView>(c, "mainMenuView");
        Transform t = v.transform;
        SceneKit.Img(t, "background", Sprite("menu_background"));
        Label(t, "title", "GameTitle", true);
        v.betaLabel = Label(t, "betaLabel", "BetaLine");
        var begin = LocButton(t, "beginButton", v.StartLoadingPark, "ButtonNewGame");
        v.beginLabel = LabelOf(begin);
        v.chapterSelectionButton = LocButton(t, "chapterSelectionButton", v.OpenChapterSelection, "ButtonChapterSelection").gameObject;
        LocButton(t, "settingsButton", v.OpenSettings, "ButtonSettings");
        LocButton(t, "contentWarningButton", v.OpenContentWarning, "ButtonContentWarning");
        LocButton(t, "creditsButton", v.OpenCredits, "ButtonCredits");
        v.quitButton = LocButton(t, "quitButton", v.PrepareQuit, "ButtonQuit").gameObject;
        var demo = SceneKit.Obj("demoButtonContainer", t);
        // The container is left active here; the wishlist and newsletter buttons inside it are the
        // only buttons not placed directly under the view.
        v.demoButtonContainer = demo;
        v.wishlistButton = LocButton(demo.transform, "wishlistButton", v.Wishlist, "ButtonWishlist").gameObject;
        v.newsletterButton = LocButton(demo.transform, "newsletterButton", v.RegisterToNewsletter, "ButtonNewsletter").gameObject;
        v.coloredLayer = ColoredLayer(t);
        v.BGM = Clip("music_mainMenu", 120);
        v.defaultSelection = begin.gameObject;
        // This runs after every button exists, including the inactive and demo ones, so each gets
        // an underline. A button added after this loop would get none.
        foreach (Button b in t.GetComponentsInChildren<Button>(true))
            Underline(b);
        return v;
    }

    // ---- new game: exergue, computer, loading ----

    static ExergueView BuildExergue(Transform c)
    {
        var v = View<ExergueView>(c, "exergueView");
        Label(v.transform, "exergueText", "Exergue");
        Label(v.transform, "exergueAuthor", "ExergueAuthor");
        return v;
    }

    static ComputerIntroView BuildComputerIntro(Transform c)
    {
        var v = View<ComputerIntroView>(c, "computerIntroView");
        v.beforeClickImage = Sprite("computer_off");
        v.afterClickImage = Sprite("computer_click");
        v.gameBootedImage = Sprite("computer_booted");
        // The screen starts on beforeClickImage; afterClickImage and gameBootedImage are only held
        // for the view to swap in.
        v.image = SceneKit.Img(v.transform, "computerScreen", v.beforeClickImage);
        Stretch(v.image.rectTransform);
        v.computerAmbient = Clip("ambience_computer", 60);
        v.computerClickSFX = Clip("sfx_computerClick", 0.5f);
        // The button serves as both continueButton and the default selection.
        var cont = LocButton(v.transform, "continueButton", v.OnContinue, "ButtonLaunchGame");
        v.continueButton = cont.gameObject;
        v.defaultSelection = cont.gameObject;
        return v;
    }

    static OrcoParcLoadingView BuildOrcoLoading(Transform c)
    {
        var v = View<OrcoParcLoadingView>(c, "orcoParcLoadingView");
        SceneKit.Img(v.transform, "orcoParcLogo", Sprite("orcoparc_logo"));
        Label(v.transform, "loadingText", "OrcoParcLoading");
        v.ambiantMusic = Clip("music_orcoParcLoading", 30);
        return v;
    }

    // ---- chapter selection ----

    static ChapterSelectionView BuildChapterSelection(Transform c, GameManager gm)
    {
        var v = View<ChapterSelectionView>(c, "chapterSelectionView");
        Label(v.transform, "title", "ChapterSelectionTitle", true);
        var list = SceneKit.Obj("entries", v.transform);
        list.AddComponent<VerticalLayoutGroup>();
        // Worked example: the full list has 19 chapters and hides only id 6, giving 18. The demo
        // has 8 and also hides id 6, giving 7. So 18 + 1 = 19 entries are built, all inactive.
        int count = Math.Max(CountVisible(gm.scenelist), CountVisible(gm.sceneListDemo)) + 1;
        for (int i = 0; i < count; i++)
            ChapterEntry(list.transform);
        var back = LocButton(v.transform, "backButton", v.Close, "ButtonBack");
        Underline(back);
        return v;
    }

    /// <summary>
    /// Counts only chapters whose visibleInChapterSelection is set; in Chapters that is every id
    /// except 6.
    /// </summary>
    static int CountVisible(SceneData[] scenes) => Array.FindAll(scenes, s => s.visibleInChapterSelection).Length;

    // ---- the chapters' view ----

    static VignetteView BuildVignette(Transform c, Transform prefabs, GameManager gm)
    {
        var v = View<VignetteView>(c, "vignetteView");
        var sceneRoot = SceneKit.Obj("sceneRoot", v.transform);
        v.sceneRootRT = (RectTransform)sceneRoot.transform;
        Stretch(v.sceneRootRT);
        v.backgroundImage = SceneKit.Img(sceneRoot.transform, "background");
        Stretch(v.backgroundImage.rectTransform);
        v.neilBackgroundImage = SceneKit.Img(sceneRoot.transform, "neilBackground", Sprite("neil_background"));
        // The image is three reference screens tall (3 x 1080) and starts hidden.
        v.neilBackgroundImage.rectTransform.sizeDelta = new Vector2(1920, 3240);
        v.neilBackgroundImage.gameObject.SetActive(false);

        // Character slots, spread over the stage, as many as the biggest cast.
        int cast = 4;
        // The slot count is the largest cast in either list, with a minimum of 4. The Chapters
        // lists never exceed two characters, so there are 4 slots.
        foreach (SceneData[] list in new[] { gm.scenelist, gm.sceneListDemo })
            foreach (SceneData sd in list)
                cast = Math.Max(cast, sd.characters.Length);
        v.characters = new Image[cast];
        for (int i = 0; i < cast; i++)
        {
            var img = SceneKit.Img(sceneRoot.transform, "character" + i);
            // The slots are spaced evenly from -700 to 700. With 4 slots, x is -700, -233.3, 233.3
            // and 700. The count is never below 4, so cast - 1 is never zero.
            Place(img, -700 + 1400f * i / (cast - 1), -140, 500, 800);
            v.characters[i] = img;
        }

        // Bubbles sit under sceneRoot, so they move with it. Look.Describe reports the screen as
        // shaking whenever sceneRoot's local position is not zero.
        var bubbles = SceneKit.Obj("bubbles", sceneRoot.transform);
        v.bubbleContainer = (RectTransform)bubbles.transform;
        Stretch(v.bubbleContainer);

        // The love bar is a Filled image placed under the view, not under sceneRoot, so it stays
        // still while the stage shakes.
        var love = SceneKit.Img(v.transform, "loveBar", Sprite("lovebar"));
        love.type = Image.Type.Filled;
        love.gameObject.SetActive(false);
        v.loveBar = love;

        var tuto = SceneKit.Obj("tutoAction", v.transform);
        SceneKit.Img(tuto.transform, "tutoMouse", Sprite("tuto_mouseClick"));
        Label(tuto.transform, "tutoText", "TutoClickToContinue");
        tuto.SetActive(false);
        v.tutoAction = tuto;

        // The prefab lives under the inactive holder; the view instantiates copies from it.
        v.bubblePrefab = BubblePrefab(prefabs);
        return v;
    }

    // The bubble prefab: a TextBubble with its button, background parts and label; hover through an EventTrigger.
    static GameObject BubblePrefab(Transform prefabs)
    {
        var go = SceneKit.Obj("bubble", prefabs);
        var rt = (RectTransform)go.transform;
        rt.sizeDelta = new Vector2(400, 120);
        // The TextBubble and the layout group sit on the same root. The padding of 40 and 30
        // leaves room between the bubble's edge and its label.
        var bubble = go.AddComponent<TextBubble>();
        var layout = go.AddComponent<VerticalLayoutGroup>();
        layout.padding = new RectOffset(40, 40, 30, 30);
        go.AddComponent<LayoutElement>();

        // The composite is sized to the bubble's 400x120, and its tail pivot holds the tail image
        // so the tail can turn separately from the body.
        var composite = SceneKit.Add<CompositeBubble>(go.transform, "compositeBubble");
        ((RectTransform)composite.transform).sizeDelta = rt.sizeDelta;
        composite.body = SceneKit.Img(composite.transform, "body");
        var pivot = SceneKit.Obj("tailPivot", composite.transform);
        composite.tailPivot = (RectTransform)pivot.transform;
        composite.tail = SceneKit.Img(pivot.transform, "tail");

        // The label is created after the composite, so as a later sibling it draws above the body
        // and tail.
        var label = SceneKit.Text(go.transform, "label");
        // Pressing tints the body through targetGraphic, and clicks reach the bubble's own
        // handler.
        var button = go.AddComponent<Button>();
        button.targetGraphic = composite.body;
        button.onClick.AddListener(bubble.OnBubbleClicked);
        // Hover goes through SceneKit.OnHover rather than the Button, so the bubble hears enter
        // and exit separately.
        SceneKit.OnHover(bubble, _ => bubble.OnBubbleHovered(), _ => bubble.StopHover());

        // Enum.GetNames returns the moods in the order of their underlying values, so index i of
        // both sprite arrays matches the mood with that position. For example, a mood named Angry
        // loads "bubble_body_angry" and "bubble_tail_angry".
        string[] moods = Enum.GetNames(typeof(BubbleMood));
        bubble.bodyImages = new Sprite[moods.Length];
        bubble.tailImages = new Sprite[moods.Length];
        for (int i = 0; i < moods.Length; i++)
        {
            bubble.bodyImages[i] = Sprite("bubble_body_" + moods[i].ToLowerInvariant());
            bubble.tailImages[i] = Sprite("bubble_tail_" + moods[i].ToLowerInvariant());
        }
        // Before any mood is applied, the bubble shows the sprites of the first mood.
        composite.body.sprite = bubble.bodyImages[0];
        composite.tail.sprite = bubble.tailImages[0];
        bubble.rectTransform = rt;
        bubble.label = label;
        bubble.button = button;
        bubble.compositeBubble = composite;
        bubble.descTextColor = new Color(1f, 1f, 1f, 1f);
        bubble.descTextColorHighlight = new Color(0.9f, 0.9f, 0.9f, 1f);
        bubble.descTextColorPress = new Color(0.7f, 0.7f, 0.7f, 1f);
        bubble.hoverSounds = SceneKit.Clips("sfx_bubbleHover", 3, 0.2f);
        bubble.clicSounds = SceneKit.Clips("sfx_bubbleClic", 3, 0.2f);
        bubble.QTEFailSound = Clip("sfx_qteFail", 0.5f);
        bubble.wrongQTEHoverSound = Clip("sfx_qteWrongHover", 0.3f);
        // growAmount is set to 10; the other sound and color fields above are likewise filled only
        // on the prefab, so every copy inherits them.
        bubble.growAmount = 10;
        return go;
    }

    // An entry of the chapter selection: a button with the chapter's name, thumbnail and lock.
    static ChapterSelectionEntry ChapterEntry(Transform list)
    {
        // Nothing is passed as an onClick action here; the entry's own OnClick is added below,
        // once the entry exists.
        var b = SceneKit.Btn(list, "chapterEntry");
        var entry = b.gameObject.AddComponent<ChapterSelectionEntry>();
        entry.nameLabel = SceneKit.TextOf(b);
        entry.thumbnail = SceneKit.Img(b.transform, "thumbnail");
        var locked = SceneKit.Img(b.transform, "lockedIcon", Sprite("icon_locked"));
        entry.lockedIcon = locked.gameObject;
        b.onClick.AddListener(entry.OnClick);
        Underline(b);
        // Entries start hidden; BuildChapterSelection ignores the returned entry and creates them
        // only so the view has enough of them.
        b.gameObject.SetActive(false);
        return entry;
    }

    // ---- interscene, end screen, credits ----

    static IntersceneView BuildInterscene(Transform c)
    {
        var v = View<IntersceneView>(c, "intersceneView");
        v.beforeClickImage = Sprite("computer_game");
        v.afterClickImage = Sprite("computer_gameClick");
        v.image = SceneKit.Img(v.transform, "computerScreen", v.beforeClickImage);
        Stretch(v.image.rectTransform);
        v.computerAmbient = Clip("ambience_computer", 60);
        v.computerClickSFX = Clip("sfx_computerClick", 0.5f);
        var cont = LocButton(v.transform, "continueButton", v.OnContinue, "ButtonReturnToPark");
        // The button's localized label is kept so the view can change its text later.
        v.buttonMessage = LabelOf(cont);
        v.continueButton = cont.gameObject;
        v.defaultSelection = cont.gameObject;
        return v;
    }

    static EndScreenView BuildEndScreen(Transform c)
    {
        var v = View<EndScreenView>(c, "endScreenView");
        Label(v.transform, "endText", "EndScreenText", true);
        var cont = LocButton(v.transform, "continueButton", v.Exit, "ButtonContinue");
        v.continueButton = cont.gameObject;
        v.defaultSelection = cont.gameObject;
        return v;
    }

    static CreditsView BuildCredits(Transform c)
    {
        var v = View<CreditsView>(c, "creditsView");
        v.scrollRect = Scroll(v.transform, "creditsScroll", out RectTransform content);
        // At 6000 units the content is far taller than the 700 viewport, so the credits can scroll
        // and Look reports the scroll position.
        content.sizeDelta = new Vector2(1200, 6000);
        Label(content, "creditsTitle", "CreditsTitle", true);
        Label(content, "creditsText", "CreditsText");
        v.speedupDuration = 1f;
        var back = LocButton(v.transform, "quitButton", v.CancelHandler, "ButtonBack");
        Underline(back);
        v.quitButton = back.gameObject;
        // The scrollbar, not a button, is selected first, so navigation starts on the scrolling.
        v.defaultSelection = v.scrollRect.verticalScrollbar.gameObject;
        return v;
    }

    // ---- pause ----

    static PauseView BuildPause(Transform c)
    {
        var v = View<PauseView>(c, "pauseView");
        Transform t = v.transform;
        Label(t, "title", "PauseTitle", true);
        var resume = LocButton(t, "resumeButton", v.Resume, "ButtonResume");
        v.skipButton = LocButton(t, "skipButton", v.Skip, "ButtonSkipChapter").gameObject;
        v.warningButton = LocButton(t, "warningButton", v.OpenWarning, "ButtonTriggerWarning").gameObject;
        LocButton(t, "journalButton", v.OpenJournal, "ButtonJournal");
        LocButton(t, "settingsButton", v.OpenSettings, "ButtonSettings");
        LocButton(t, "menuButton", v.ExitToMenu, "ButtonMainMenu");
        var all = new List<UnderlineAnimation>();
        // All six pause buttons, in hierarchy order, each get an underline, and allButtons keeps
        // those underlines in that same order.
        foreach (Button b in t.GetComponentsInChildren<Button>(true))
            all.Add(Underline(b));
        v.allButtons = all.ToArray();
        v.defaultSelection = resume.gameObject;
        return v;
    }

    // ---- journal ----

    static JournalView BuildJournal(Transform c, GameManager gm)
    {
        var v = View<JournalView>(c, "journalView");
        Transform t = v.transform;
        Label(t, "journalTitle", "JournalTitle", true);

        v.chapterListScrollRect = Scroll(t, "chapterList", out RectTransform listContent);
        // Unlike the chapter selection, this counts every chapter, including hidden ones: max(19,
        // 8) + 1 = 20 slots.
        int count = Math.Max(gm.scenelist.Length, gm.sceneListDemo.Length) + 1;
        var slots = new HistoryMenuChapterSlot[count];
        for (int i = 0; i < count; i++)
        {
            var b = SceneKit.Btn(listContent, "journalChapter");
            var slot = b.gameObject.AddComponent<HistoryMenuChapterSlot>();
            // Slots start with an empty key and sceneID -1, and they stay hidden until the view
            // fills them.
            slot.label = SceneKit.Localize(SceneKit.TextOf(b), "");
            slot.sceneID = -1;
            Underline(b);
            b.gameObject.SetActive(false);
            slots[i] = slot;
        }
        v.chapterList = slots;

        var page = SceneKit.Obj("page", t);
        // The page labels start with empty keys; the view sets their text per chapter.
        v.titleLabel = Label(page.transform, "chapterTitle", "", true);
        v.subtitleLabel = Label(page.transform, "chapterSubtitle", "");
        v.descriptionLabel = Label(page.transform, "chapterWarning", "");
        v.thumbnail = SceneKit.Img(page.transform, "thumbnail");
        v.historyScrollRect = Scroll(page.transform, "history", out RectTransform historyContent);
        // The history text sits inside the history scroll's content, so long histories scroll
        // instead of overflowing the page.
        v.historyText = SceneKit.Text(historyContent, "historyText");
        var exit = LocButton(t, "exitButton", v.Close, "ButtonBack");
        Underline(exit);
        v.exitButton = exit;
        return v;
    }

    // ---- settings ----

    static readonly string[][] Categories =
    {
        new[] { "LANG", "AUTOTEXT", "TEXTSPEED", "HIDEVISUAL", "ALLOWDRAGDROP", "PARCCURSORSENSITIVITY", "COMMAND" },
        new[] { "FULLSCREEN", "RESOLUTION", "FONTID", "FONTSIZE", "PARCFONTID", "PARCFONTSIZE" },
        new[] { "MUSICVOLUME", "SFXVOLUME", "AUDIOTYPE" },
        new[] { "UNLOCKALLCHAPTERS", "DEBUG", "DEFAULT", "DELETE" },
    };
    /// <summary>
    /// Both arrays are parallel to Categories: index i gives category i's localization key and the
    /// name of its objects.
    /// </summary>
    static readonly string[] CategoryKeys = { "CategoryGeneral", "CategoryDisplay", "CategorySound", "CategoryOther" };
    static readonly string[] CategoryNames = { "generalCategory", "displayCategory", "soundCategory", "otherCategory" };
    /// <summary>
    /// Only these four options get a checkbox image.
    /// </summary>
    static readonly HashSet<string> Checkboxes = new HashSet<string> { "FULLSCREEN", "HIDEVISUAL", "AUTOTEXT", "ALLOWDRAGDROP" };
    /// <summary>
    /// These options have no value preview text. RETURN is among them, and it is the slot that ends
    /// each category.
    /// </summary>
    static readonly HashSet<string> Actions = new HashSet<string> { "DEFAULT", "DELETE", "UNLOCKALLCHAPTERS", "DEBUG", "COMMAND", "RETURN" };

    static SettingsView BuildSettings(Transform c)
    {
        var v = View<SettingsView>(c, "settingsView");
        Transform t = v.transform;
        v.checkboxCheck = Sprite("checkbox_checked");
        v.checkboxUnchecked = Sprite("checkbox_unchecked");
        Label(t, "settingsTitle", "SettingsTitle", true);

        var buttons = new Button[Categories.Length];
        var catBar = SceneKit.Obj("categories", t);
        for (int i = 0; i < Categories.Length; i++)
        {
            // The copy is needed because a lambda capturing the loop variable i would see its
            // final value, 4, so every button would call ShowCategory(4).
            int id = i;
            buttons[i] = LocButton(catBar.transform, CategoryNames[i], () => v.ShowCategory(id), CategoryKeys[i]);
            Underline(buttons[i]);
        }
        v.categoryButtons = buttons;

        // The scroll has no content child of its own. The four category containers are placed
        // directly in its viewport, and the view switches which one is the content.
        v.scrollRect = Scroll(t, "optionsScroll", out RectTransform viewport, false);
        var containers = new RectTransform[Categories.Length];
        for (int i = 0; i < Categories.Length; i++)
        {
            var go = SceneKit.Obj(CategoryNames[i] + "Options", viewport);
            go.AddComponent<VerticalLayoutGroup>();
            containers[i] = Place(go.transform, 0, 0, 1200, 700);
        }
        // The General container is the initial content, matching the default selection on the
        // first category button.
        v.scrollRect.content = containers[0];
        v.categoryContainers = containers;

        // Each OptionList value in its category, in the enum's order; a RETURN slot closes each category.
        var cheats = new List<OptionMenuSlot>();
        var testHidden = new List<OptionMenuSlot>();
        OptionMenuSlot textSpeed = null;
        // Options are placed in the order of the enum's values, not in the order of the Categories
        // table.
        foreach (OptionList type in Enum.GetValues(typeof(OptionList)))
        {
            string n = type.ToString();
            if (type == OptionList.RETURN) continue;
            // Array.FindIndex returns -1 when a name appears in no category, and containers[-1]
            // throws. Every OptionList value other than RETURN must therefore be listed in
            // Categories.
            var slot = Slot(containers[Array.FindIndex(Categories, cat => Array.IndexOf(cat, n) >= 0)], type, v);
            if (type == OptionList.TEXTSPEED) textSpeed = slot;
            // The two cheat options go into cheatSlots. Those two, plus DELETE, COMMAND,
            // RESOLUTION and FULLSCREEN, go into slotsToHideInTestMode.
            if (n == "DEBUG" || n == "UNLOCKALLCHAPTERS") cheats.Add(slot);
            if (n == "DEBUG" || n == "UNLOCKALLCHAPTERS" || n == "DELETE" || n == "COMMAND" || n == "RESOLUTION" || n == "FULLSCREEN") testHidden.Add(slot);
        }
        // Each container gets its own RETURN slot, added after its other options, so it is always
        // the last one.
        foreach (RectTransform container in containers)
            Slot(container, OptionList.RETURN, v);
        v.cheatSlots = cheats.ToArray();
        v.slotsToHideInTestMode = testHidden.ToArray();

        // The commands window (controls reminder), opened by the COMMAND slot.
        var cmd = SceneKit.Obj("commandWindow", t);
        Label(cmd.transform, "commandsTitle", "CommandsTitle", true);
        Label(cmd.transform, "commandsText", "CommandsText");
        // The commands window starts hidden; its OK button closes it through the view.
        v.commandValidateButton = LocButton(cmd.transform, "commandValidateButton", v.CloseCommandWindow, "ButtonOk");
        cmd.SetActive(false);
        v.commandWindow = cmd;

        // The auto speed preview: shown while the pointer is on the speed slot, and again after each click on it.
        var preview = SceneKit.Add<AutoSpeedPreview>(t, "autoSpeedPreview");
        preview.label = SceneKit.Text(preview.transform, "previewText");
        preview.textKey = "AutoSpeedPreviewText";
        preview.gameObject.SetActive(false);
        v.autoSpeedPreview = preview;
        // This needs the TEXTSPEED slot captured in the loop above. Click and hover both show the
        // preview, and leaving the slot hides it.
        textSpeed.SlotButton.onClick.AddListener(preview.Show);
        SceneKit.OnHover(textSpeed, _ => preview.Show(), _ => preview.Hide());

        var close = LocButton(t, "closeButton", v.Close, "ButtonBack");
        Underline(close);
        // Selection starts on the General category button.
        v.defaultSelection = buttons[0].gameObject;
        return v;
    }

    static OptionMenuSlot Slot(RectTransform container, OptionList type, SettingsView v)
    {
        string n = type.ToString();
        // The object is named after the enum value and the localization key adds "Option". For
        // FONTSIZE, the object is "FONTSIZE", the key is "OptionFONTSIZE", and it gets a value
        // preview but no checkbox.
        var b = LocButton(container, n, null, "Option" + n);
        var slot = b.gameObject.AddComponent<OptionMenuSlot>();
        slot.SlotButton = b;
        slot.type = type;
        // The listener is attached only after the slot exists, which is why LocButton above gets a
        // null action. FULLSCREEN gets both a value text and a checkbox, while DEFAULT gets
        // neither.
        b.onClick.AddListener(slot.OnClick);
        if (!Actions.Contains(n))
            slot.OptionValuePreview = SceneKit.Text(b.transform, "value");
        if (Checkboxes.Contains(n))
            slot.checkbox = SceneKit.Img(b.transform, "checkbox", v.checkboxUnchecked);
        // Every slot can bring itself into view when selected, which is what keeps keyboard
        // navigation inside the scroll.
        b.gameObject.AddComponent<ScrollToOnSelect>();
        Underline(b);
        return slot;
    }

    // ---- content warning, confirm prompt ----

    static ContentWarningView BuildContentWarning(Transform c)
    {
        var v = View<ContentWarningView>(c, "contentWarningView");
        Transform t = v.transform;
        v.warningTitleLabel = Label(t, "warningTitle", "ContentWarningHeader", true);
        v.nameLabel = Label(t, "warningName", "");
        v.scrollRect = Scroll(t, "warningScroll", out RectTransform content);
        // The warning text sits inside the scroll's content, and the show-more button is kept in
        // showMoreButton so the view can show or hide it.
        v.warningText = SceneKit.Text(content, "warningText");
        var more = LocButton(t, "showMoreButton", v.TryShowMore, "ButtonShowMore");
        v.showMoreButton = more.gameObject;
        var close = LocButton(t, "closeButton", v.Close, "ButtonBack");
        Underline(more);
        Underline(close);
        v.defaultSelection = close.gameObject;
        return v;
    }

    static ConfirmPromptView BuildConfirmPrompt(Transform c)
    {
        var v = View<ConfirmPromptView>(c, "confirmPromptView");
        Transform t = v.transform;
        v.label = Label(t, "promptText", "");
        var yes = LocButton(t, "confirmButton", v.Confirm, "ButtonYes");
        var no = LocButton(t, "cancelButton", v.Cancel, "ButtonNo");
        Underline(yes);
        Underline(no);
        // "No" is selected first, so confirming without moving the selection cancels the prompt.
        v.defaultSelection = no.gameObject;
        return v;
    }
}

// What Unity's serialization gives every serialized field of a scene object: never a null string, list, array or
// serializable class (Unity writes them empty), while object references and delegates stay as set.
public static class UnitySerialization
{
    public static void FillDefaults(GameObject root)
    {
        // Only classes declared in the game's assembly or in this host are filled. Unity's own
        // components, such as Image and Button, come from other assemblies and are skipped.
        var gameAssembly = typeof(GameManager).Assembly;
        var hostAssembly = typeof(MainScene).Assembly;
        // The true argument includes inactive objects, which is required because the main root is
        // still inactive when this runs.
        foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true))
        {
            // A component whose script cannot be loaded shows up as null in this list and is
            // skipped.
            if (mb == null) continue;
            // Each base class is visited separately because DeclaredOnly returns only that level's
            // fields. Private fields of a base class are reachable only this way. The walk stops
            // at MonoBehaviour.
            for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                if (t.Assembly != gameAssembly && t.Assembly != hostAssembly) continue;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Readonly and const fields cannot be serialized, and NonSerialized fields are
                    // excluded, so none of them are touched.
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    // A private or protected field counts only when marked SerializeField, as in
                    // Unity's own rule.
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    // Only null fields are replaced, so everything the builders wired, and every
                    // value-type field, keeps its value.
                    if (f.GetValue(mb) != null) continue;
                    object v = Empty(f.FieldType);
                    // When Empty has no value for the type, the field stays null.
                    if (v != null) f.SetValue(mb, v);
                }
            }
        }
    }

    static object Empty(Type t)
    {
        // The checks run in order, and strings come first because string is a class that the later
        // checks would not handle.
        if (t == typeof(string)) return "";
        // References to Unity objects and delegates stay null, because Unity never invents those.
        if (typeof(UnityEngine.Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return null;
        // A null int[] becomes a new int[0], and a null List<string> becomes an empty list.
        if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
        // Any other generic type, such as a Dictionary or a Nullable, stays null, as do interfaces
        // and abstract types.
        if (t.IsInterface || t.IsAbstract || t.IsGenericType) return null;
        // Either a class marked [Serializable] on itself (inherit false) or a type from a
        // UnityEngine namespace qualifies. For example, a null UnityEvent from UnityEngine.Events
        // gets a new instance through its parameterless constructor.
        bool serializable = t.IsDefined(typeof(SerializableAttribute), false) || (t.Namespace ?? "").StartsWith("UnityEngine");
        if (serializable && t.IsClass && t.GetConstructor(Type.EmptyTypes) != null)
            return Activator.CreateInstance(t);
        return null;
    }
}
