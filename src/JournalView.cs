/*
 * Journal view for chapter histories. GenerateChapterList fills slots with seen scenes that have
 * no follow-up and links them for up/down gamepad navigation, ending at the exit button. Open
 * builds that list, applies the font, enters the view and spreads the hover sounds. DisplayChapter
 * shows one chapter's labels, thumbnail and history, prefixed by the history of the scene whose
 * follow-up it is. It then selects that chapter's slot, links right/left to the history scrollbar
 * only when the text overflows, and scrolls.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class JournalView : UIView
{
    public AutoLocalizeLabel titleLabel;
    public AutoLocalizeLabel subtitleLabel;
    public AutoLocalizeLabel descriptionLabel;
    public GameObject coloredLayer;
    public Image thumbnail;
    public TextMeshProUGUI historyText;
    public UnityEngine.UI.ScrollRect historyScrollRect;
    public ScrollRect chapterListScrollRect;

    /// <summary>
    /// Slots in display order. There must be at least as many as the seen scenes without a
    /// follow-up, plus one more if any listed scene is unseen after them.
    /// </summary>
    public HistoryMenuChapterSlot[] chapterList;
    public HistoryMenuChapterSlot currentSlot;
    public Button exitButton;

    /// <summary>
    /// True when the history content is taller than its viewport. It reads rect heights, so it is
    /// meaningful only after RebuildScrollbarSteps.
    /// </summary>
    private bool isScrollbarCurrentlyEnabled
    {
        get
        {
            return historyScrollRect.content.rect.height / historyScrollRect.viewport.rect.height > 1f;
        }
    }

    public void DisplayChapter(int sceneID, bool scrollToBottom)
    {
        // For an unseen scene, every label and the history are blanked; currentSlot, navigation
        // and scroll position stay as they were.
        if (!OptionMenu.Instance.IsSceneSeen(sceneID))
        {
            Debug.Log("haven't seen scene");
            titleLabel.textKey = "";
            titleLabel.label.text = "";
            subtitleLabel.textKey = "";
            subtitleLabel.label.text = "";
            descriptionLabel.textKey = "";
            descriptionLabel.label.text = "";
            thumbnail.sprite = null;
            historyText.text = null;
            return;
        }

        Debug.Log("have seen scene");

        SceneData scene = GameManager.Instance.GetSceneWithID(sceneID);

        titleLabel.textKey = scene.nameKey;
        titleLabel.UpdateLang();
        subtitleLabel.textKey = scene.descriptionKey;
        subtitleLabel.UpdateLang();
        descriptionLabel.textKey = scene.triggerWarningKey;
        descriptionLabel.UpdateLang();
        thumbnail.sprite = scene.sceneThumbnail;

        string text = "";
        // A chapter covers a pair of scenes: the scene whose follow-up is sceneID contributes its
        // history first.
        SceneData previousScene = GameManager.Instance.GetSceneWithFollowUp(sceneID);
        if (previousScene != null)
        {
            text += OptionMenu.Instance.gameData.historyChapter[previousScene.sceneID];
            // TextMeshPro's br tag puts a line break between the two histories.
            text += "<br>";
        }
        text += OptionMenu.Instance.gameData.historyChapter[sceneID];
        historyText.text = text;

        // If no slot matches, currentSlot keeps its earlier value, which the selection and
        // navigation below then use.
        foreach (HistoryMenuChapterSlot slot in chapterList)
        {
            if (slot.sceneID == sceneID)
            {
                currentSlot = slot;
            }
        }

        if (GameManager.usingGamepad)
        {
            ForceSelection(currentSlot.gameObject);
        }

        // Must run before isScrollbarCurrentlyEnabled, which reads the rebuilt heights.
        RebuildScrollbarSteps(historyScrollRect);

        // With overflow, right from any slot or the exit button goes to the scrollbar, and left
        // from it returns to the current slot. Otherwise the right links are cleared.
        if (isScrollbarCurrentlyEnabled)
        {
            foreach (HistoryMenuChapterSlot slot in chapterList)
            {
                UpdateExplicitNavigation(slot.button, right: historyScrollRect.verticalScrollbar);
            }

            UpdateExplicitNavigation(historyScrollRect.verticalScrollbar, left: currentSlot.button);
            UpdateExplicitNavigation(exitButton, right: historyScrollRect.verticalScrollbar);
        }
        else
        {
            foreach (HistoryMenuChapterSlot slot in chapterList)
            {
                ClearExplicitNavigation(slot.button, right: true);
            }

            ClearExplicitNavigation(exitButton, right: true);
        }

        if (scrollToBottom)
        {
            // 0 is the bottom of the history and 1 its top.
            historyScrollRect.verticalNormalizedPosition = 0;
        }
        else
        {
            historyScrollRect.verticalNormalizedPosition = 1;
        }
    }

    public void GenerateChapterList()
    {
        int currentListIndex = 0;
        HistoryMenuChapterSlot lastActiveSlot = null;
        SceneData[] sceneList = GameManager.Instance.scenelist;
        for (int i = 0; i < sceneList.Length; i++)
        {
            SceneData scene = sceneList[i];
            // Scenes that have a follow-up get no slot of their own; their history is shown with
            // the follow-up.
            if (scene.followUpScene != -1)
            {
                continue;
            }
            if (OptionMenu.Instance.IsSceneSeen(scene.sceneID))
            {
                HistoryMenuChapterSlot chapterSlot = chapterList[currentListIndex];
                chapterSlot.gameObject.SetActive(true);
                chapterSlot.SetDataFromScene(scene);
                // Clearing runtime listeners first keeps repeated opens from stacking click
                // handlers.
                chapterSlot.GetComponent<Button>().onClick.RemoveAllListeners();
                // scene is declared inside the loop body, so each listener captures its own
                // sceneID.
                chapterSlot.GetComponent<Button>().onClick.AddListener(() => ClickOnChapter(scene.sceneID));
                currentListIndex++;
                // From the second slot on, the new slot and the one before are linked: at index 2,
                // slot 2 goes up to slot 1 and slot 1 goes down to slot 2.
                if (currentListIndex > 1)
                { // Link navigation for gamepad
                    UpdateExplicitNavigation(chapterList[currentListIndex - 1].button, up: chapterList[currentListIndex - 2].button);
                    UpdateExplicitNavigation(chapterList[currentListIndex - 2].button, down: chapterList[currentListIndex - 1].button);
                }
                lastActiveSlot = chapterSlot;
            }
            else
            {
                // The slot at the current index is hidden but not consumed. With scenes A seen, B
                // unseen, C seen, A fills slot 0, B hides slot 1 and C then re-activates slot 1.
                chapterList[currentListIndex].gameObject.SetActive(false);
            }
        }

        // When nothing is seen, the exit button's links stay as they were.
        if (lastActiveSlot != null)
        {
            UpdateExplicitNavigation(lastActiveSlot.button, down: exitButton);
            UpdateExplicitNavigation(exitButton, up: lastActiveSlot.button);
        }

        RebuildScrollbarSteps(chapterListScrollRect);
    }

    /// <summary>
    /// Navigation is a struct, so it is copied, edited and assigned back. Null arguments leave that
    /// direction unchanged, and the mode always becomes Explicit.
    /// </summary>
    private void UpdateExplicitNavigation(Selectable target, Selectable up = null, Selectable right = null,
        Selectable down = null, Selectable left = null)
    {
        Navigation navigation = target.navigation;
        navigation.mode = Navigation.Mode.Explicit;

        if (up != null)
        {
            navigation.selectOnUp = up;
        }
        if (right != null)
        {
            navigation.selectOnRight = right;
        }
        if (down != null)
        {
            navigation.selectOnDown = down;
        }
        if (left != null)
        {
            navigation.selectOnLeft = left;
        }

        target.navigation = navigation;
    }

    /// <summary>
    /// Only directions passed as true are cleared; the mode is still forced to Explicit.
    /// </summary>
    private void ClearExplicitNavigation(Selectable target, bool up = false, bool right = false,
        bool down = false, bool left = false)
    {
        Navigation navigation = target.navigation;
        navigation.mode = Navigation.Mode.Explicit;
        if (up)
        {
            navigation.selectOnUp = null;
        }
        if (right)
        {
            navigation.selectOnRight = null;
        }
        if (down)
        {
            navigation.selectOnDown = null;
        }
        if (left)
        {
            navigation.selectOnLeft = null;
        }

        target.navigation = navigation;
    }

    private void RebuildScrollbarSteps(ScrollRect scrollRect)
    {
        // Iterating a transform yields its children, and each must be a RectTransform for this
        // cast. Children are rebuilt before the content so the content uses their sizes.
        foreach (RectTransform child in scrollRect.content.transform)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(child);
        }
        LayoutRebuilder.ForceRebuildLayoutImmediate(scrollRect.content);

        float contentHeight = scrollRect.content.rect.height;
        float viewportHeight = scrollRect.viewport.rect.height;
        // Rounds the ratio up before multiplying: content 900 over viewport 400 gives ceil(2.25) =
        // 3, so 15 steps. Content 200 still gives 5.
        scrollRect.verticalScrollbar.numberOfSteps = 5 * Mathf.CeilToInt(contentHeight / viewportHeight);
    }

    public void OpenChapterWithId(int sceneID, bool scrollToBottom = true)
    {
        // -1 falls back to scene 1.
        if (sceneID == -1)
        {
            sceneID = 1;
        }

        SceneData scene = GameManager.Instance.GetSceneWithID(sceneID);
        // A scene with a follow-up is shown as its follow-up; only one level is followed.
        if (scene.followUpScene != -1)
        {
            DisplayChapter(scene.followUpScene, scrollToBottom);
            return;
        }

        DisplayChapter(sceneID, scrollToBottom);
    }

    private void ClickOnChapter(int sceneID)
    {
        // Clicks are ignored until the entry delay has set acceptInput.
        if (!acceptInput)
        {
            return;
        }

        DisplayChapter(sceneID, false);
        AudioManager.Instance.PlaySound(GameManager.Instance.UI.clicSFX);
    }

    public void Open()
    {
        GenerateChapterList();
        // Set before EnterView so restoring the selection has a fallback when there is no previous
        // selection.
        defaultSelection = chapterList[0].gameObject;

        historyText.font = OptionMenu.Instance.baseSettings.fonts[OptionMenu.Instance.gameData.currentFont];
        historyText.fontSize = OptionMenu.Instance.gameData.fontSize;

        // 0 starts the chapter list scrolled to the bottom.
        chapterListScrollRect.verticalNormalizedPosition = 0;
        EnterView();

        // Hover sounds cycle over active slots: with 3 sounds and 4 slots, they get 0, 1, 2, 0 and
        // the exit button gets 1.
        int hoverID = 0;
        for (int i = 0; i < chapterList.Length; i++)
        {
            if (chapterList[i].gameObject.activeSelf)
            {
                chapterList[i].GetComponent<UnderlineAnimation>().hoverSound =
                    GameManager.Instance.UI.hoverSounds[hoverID];
                hoverID++;
                if (hoverID >= GameManager.Instance.UI.hoverSounds.Length)
                {
                    hoverID = 0;
                }
            }
        }

        exitButton.GetComponent<UnderlineAnimation>().hoverSound =
                GameManager.Instance.UI.hoverSounds[hoverID];
    }

    public void Close()
    {
        GameManager.Instance.LockInput();
        AudioManager.Instance.PlaySound(GameManager.Instance.UI.clicSFX);
        ExitView();
    }

    /// <summary>
    /// Hides every slot; GenerateChapterList re-activates only the slots it fills.
    /// </summary>
    public void ForceResetChapters()
    {
        for (int i = 0; i < chapterList.Length; i++)
        {
            chapterList[i].gameObject.SetActive(false);
        }
    }

    public override void CancelHandler()
    {
        Close();
    }
}
