/*
 * Drives an Ink story one step at a time and turns its output into dialogue bubbles, event effects
 * and journal lines. InitStory builds the Story from inkAsset. Each ContinueStory run, started
 * through PrepareContinueStory, does one of four things: it replays the chosen choice as a bubble,
 * or it advances one line and runs its tags through EventTree, or it spawns one bubble per
 * available choice, or it ends the scene. Raw text is split on nameParserSymbol into speaker, text
 * and extra parameters, which GetName, ParseTXT and GetAdditionalParam read back. Tags set mode
 * flags that persist across steps until another tag or ResetSpecialParams clears them.
 * OnChoiceSelected receives the player's pick and restarts ContinueStory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Ink.Runtime;
using System.Linq;
using Wednesday.Localization;
using Wednesday.Debugging;
using UI.Dialogs;

/// <summary>
/// Unity component that must live on an active GameObject, because it runs its steps as coroutines
/// and schedules AutoNext through Invoke by method name.
/// </summary>
public class InkManager : MonoBehaviour
{
    /// <summary>
    /// Must be assigned before InitStory, which builds the Story from its text.
    /// </summary>
    [HideInInspector] public TextAsset inkAsset;
    /// <summary>
    /// Created by InitStory; every story-reading method assumes it is already set.
    /// </summary>
    Story _inkStory;
    
    /// <summary>
    /// Separator inside Ink lines: "Guide @ Hello @ lock" splits into speaker "Guide", text "Hello"
    /// and the extra parameter "lock".
    /// </summary>
    public string nameParserSymbol = "@";
    /// <summary>
    /// Bubbles of the current step in spawn order; for choices, the list index equals the Ink
    /// choice index, which ToNext, AutoNext and bubble flip replacement rely on.
    /// </summary>
    public List<TextBubble> bubbleInstances;

    /// <summary>
    /// Set by the "specialposition" tag; from then on every choice must carry a "position_N"
    /// parameter, because GetSpecialPosition reads the part after the underscore.
    /// </summary>
    [HideInInspector]
    public bool checkSpecialPosition = false;
    /// <summary>
    /// True while EventTree runs; ContinueStory polls it before showing the line whose tags are
    /// being processed.
    /// </summary>
    [HideInInspector]
    public bool processingEvents = false;
    /// <summary>
    /// When true, the picked choice is shown again as its own bubble before the story advances.
    /// </summary>
    bool repeatSelectedChoiceBubble = true;
    [HideInInspector]
    public bool inQTE = false;
    [HideInInspector]
    public bool autoPlay = false;
    [HideInInspector]
    public bool multipleSpeakers = false;
    [HideInInspector]
    public bool bubbleFlip = false;
    
    /// <summary>
    /// Seconds between lines in auto play; set by "auto_X" and reset to 1 when no value is given.
    /// </summary>
    float autoBubbleTime = 1f;
    /// <summary>
    /// Raw Ink text of the last picked choice, stored by OnChoiceSelected and replayed by
    /// ContinueStory.
    /// </summary>
    string choiceText = "";

    [HideInInspector]
    public bool autoScrollBG = false;
    /// <summary>
    /// One-shot flag from the "nolog" tag; the next line or choice is kept out of the journal and
    /// the flag is then cleared.
    /// </summary>
    [HideInInspector]
    public bool skipLineInJournal = false;
    /// <summary>
    /// Index of the choice picked in bubble flip mode; -1 means nothing picked yet.
    /// </summary>
    [HideInInspector]
    public int lastChoiceSelected = -1;
    /// <summary>
    /// Vector3.zero doubles as "not captured yet" for the "startNeil" tag.
    /// </summary>
    [HideInInspector]
    public Vector3 neilBasePosition = Vector3.zero;
    /// <summary>
    /// EventTree stays suspended on "WaitForInput" until some other code sets this back to false.
    /// </summary>
    [HideInInspector]
    public bool waitForInput = false;
    
    /// <summary>
    /// Set by OnChoiceSelected so that the next ContinueStory replays choiceText instead of
    /// advancing.
    /// </summary>
    bool previousWasChoice = false;

    /// <summary>
    /// Passed to every new bubble's InitBubble; set by "acaude" and by special-position choices.
    /// </summary>
    bool hideArrows = false;
    float waitingTime = 0;
    /// <summary>
    /// Mood applied to new bubbles unless a choice's "bubblemood" parameter overrides it.
    /// </summary>
    int currentBubbleMood = 0;
    /// <summary>
    /// Next index into the scene's scrolling background sprites.
    /// </summary>
    int currentBG = 0;

    /// <summary>
    /// Speaker of the bubble being spawned; SpawnBubble reads it, so ContinueStory sets it before
    /// each spawn. Null means narration.
    /// </summary>
    CharacterData currentCharacterData;
    
    [HideInInspector]
    public bool inTutoMouse = false;
    [HideInInspector]
    public bool isAwaitingChoice = false;

    bool waitForNeilScrolling;
    bool waitForNeilEnding;
    
    /// <summary>
    /// Chapter-local copies of values used for text placeholders when not coming from the park; the
    /// two Poupou fields start as localization keys.
    /// </summary>
    string chapterAugustin = "";
    string chapterTim = "";
    string chapterPoupouName = "PoupouName1";
    string chapterPoupouTitle = "PoupouTitle1";
    
    public void InitStory()
    {
        // Flags are cleared first, so nothing set by a previous story's tags leaks into the new
        // one.
        ResetSpecialParams();
        _inkStory = new Story(inkAsset.text);

        // Only the first scene turns on the mouse tutorial flag; ResetSpecialParams has just
        // cleared it for the others.
        if (GameManager.Instance.currentScene == 0)
        {
            inTutoMouse = true;
        }
        else
        {
            inTutoMouse = false;
        }
    }

    /// <summary>
    /// One story step. Its branches are checked in order: replay of the picked choice, the next
    /// line, the choice list, and otherwise the end of the story. Any bubbles spawned are handed to
    /// the view for placement at the end.
    /// </summary>
    public IEnumerator ContinueStory()
    {
        // Input stays locked during the configured delay so the player cannot skip ahead. QTE mode
        // skips this delay so choices appear immediately.
        if (!inQTE)
        {
            GameManager.Instance.lockInput = true;
            yield return new WaitForSeconds(OptionMenu.Instance.baseSettings.delayBetweenBubble);
            GameManager.Instance.lockInput = false;
        }

        // A quit requested during the delay stops the step before it touches the story.
        if (GameManager.Instance.quitCalled)
        {
            yield break;
        }

        // A fresh list is used each step, except in bubble flip mode after a pick. There the old
        // list is kept so SpawnBubble can overwrite the single picked entry.
        if (!bubbleFlip || lastChoiceSelected == -1)
        {
            bubbleInstances = new List<TextBubble>();
        }

        currentCharacterData = null;
        bool isDescriptionText = true;

        // Replay branch. The story is not advanced here, so the following ContinueStory call
        // reaches the canContinue branch and shows the next line.
        if (previousWasChoice && repeatSelectedChoiceBubble)
        {
            isAwaitingChoice = false;
            string characterNameForChoice = GetName(choiceText);
            if (characterNameForChoice != "")
            {
                currentCharacterData = GameManager.Instance.GetCurrentCharacterData(characterNameForChoice);
                // A choice with a speaker part plays that character's voice, just as spoken lines
                // do.
                AudioManager.Instance.PlayVoice(currentCharacterData.voiceClips);
            }
            // isAwaitingChoice was just cleared, so this bubble is spawned non-clickable like a
            // normal dialogue line.
            SpawnBubble(ParseTXT(choiceText));
            previousWasChoice = false;

            if (OptionMenu.Instance.gameData.dialogAuto)
            {
                float delayBetweenLines = GameManager.Instance.GetMessageDuration(GetLocalizedText(ParseTXT(choiceText)));
                // Auto-dialog delay scales with the localized text's length through
                // GetMessageDuration.
                Invoke("AutoNext", delayBetweenLines);
            }
        }
        else if (_inkStory.canContinue)
        {
            // Continue must run before the tags are read, because currentTags belongs to the line
            // it just produced.
            _inkStory.Continue();
            isAwaitingChoice = false;
            
            // Tags run as a separate coroutine; the loop polls once a frame until EventTree clears
            // processingEvents, so pauses inside tags delay the line.
            StartCoroutine(EventTree(_inkStory.currentTags));
            while (processingEvents)
            {
                yield return new WaitForSeconds(Time.deltaTime);
            }

            if (GameManager.Instance.quitCalled)
            {
                yield break;
            }

            // A line with only tags produces empty text; instead of an empty bubble, the step
            // restarts and moves on to the next line.
            if (_inkStory.currentText == "")
            {
                PrepareContinueStory();
                yield break;
            }

            string characterName = GetName(_inkStory.currentText);

            // Text without the separator has no speaker and is shown with the description colour.
            if (characterName != "")
            {
                isDescriptionText = false;
                currentCharacterData = GameManager.Instance.GetCurrentCharacterData(characterName);
                AudioManager.Instance.PlayVoice(currentCharacterData.voiceClips);
            }

            TextBubble bubble = SpawnBubble(ParseTXT(_inkStory.currentText));

            if (isDescriptionText)
            {
                bubble.ChangeColor(BubbleType.DESCRIPTION);
            }
            
            previousWasChoice = false;

            // Auto play takes precedence over the auto-dialog option; only one AutoNext is
            // scheduled per line.
            if (autoPlay)
            {
                Invoke("AutoNext", autoBubbleTime);
            }
            else if (OptionMenu.Instance.gameData.dialogAuto)
            {
                float delayBetweenLines = GameManager.Instance.GetMessageDuration(GetLocalizedText(ParseTXT(_inkStory.currentText)));
                Invoke("AutoNext", delayBetweenLines);
            }

            //journal
            if (!skipLineInJournal)
            {
                // The journal stores the parsed text without the speaker prefix; AddLineToHistory
                // adds the speaker itself.
                AddLineToHistory(currentCharacterData, ParseTXT(_inkStory.currentText), GameManager.Instance.currentScene, false);
            }
            skipLineInJournal = false;

            if (autoScrollBG)
            {
                ScrollBackground();
            }
        }
        else if (_inkStory.currentChoices.Count > 0)
        {
            // Choice branch. Picking a choice later happens through OnChoiceSelected.
            isAwaitingChoice = true;
            
            GameManager.Instance.choiceID = 0;
            GameManager.Instance.lockPulse = false;
            
            inTutoMouse = false;

            while (processingEvents) //should not happen
            {
                yield return new WaitForSeconds(Time.deltaTime);
            }

            if (GameManager.Instance.quitCalled)
            {
                yield break;
            }

            // The first choice's speaker becomes the speaker of every choice bubble unless
            // multiple speakers mode picks one per choice below.
            string speakerNameTagged = GetName(_inkStory.currentChoices[0].text);
            if (speakerNameTagged != null)
            {
                currentCharacterData = GameManager.Instance.GetCurrentCharacterData(speakerNameTagged);
            }

            // In multiple speakers mode the bubbles are spawned non-clickable, and input stays
            // locked for 0.3 s until AllowMultipleSpeakerInteraction releases it.
            if (multipleSpeakers)
            {
                Debug.Log("lock");
                isAwaitingChoice = false;
                GameManager.Instance.lockInput = true;
                Invoke("AllowMultipleSpeakerInteraction", 0.3f);
            }

            for (int i = 0; i < _inkStory.currentChoices.Count; i++)
            {
                //if bubbleFlip == true, only create bubbles that are not shown
                if (!bubbleFlip || lastChoiceSelected == -1 || lastChoiceSelected == i) 
                {
                    bool locked = false;
                    var choice = _inkStory.currentChoices[i];
                    // The "lock" parameter only has an effect during a QTE.
                    if (inQTE && GetAdditionalParam(choice.text, "lock") != "")
                    {
                        locked = true;
                    }

                    int moodBubbleChoice = -1;
                    // "bubblemood_2" overrides the mood of this bubble alone to 2.
                    string bubblemoodParam = GetAdditionalParam(choice.text, "bubblemood");
                    if (bubblemoodParam != "")
                    {
                        moodBubbleChoice = GetChoiceMood(bubblemoodParam);
                    }
                    
                    if (multipleSpeakers)
                    {
                        speakerNameTagged = GetName(_inkStory.currentChoices[i].text);
                        currentCharacterData = GameManager.Instance.GetCurrentCharacterData(speakerNameTagged);
                        AudioManager.Instance.PlayVoice(currentCharacterData.voiceClips);

                        if (OptionMenu.Instance.gameData.dialogAuto)
                        {
                            
                            // Each speaker iteration cancels and reschedules AutoNext, so only the
                            // last schedule survives. Its delay is always computed from choice 0's
                            // text.
                            float delayBetweenLines = GameManager.Instance.GetMessageDuration(GetLocalizedText(ParseTXT(_inkStory.currentChoices[0].text)));
                            
                            CancelInvoke("AutoNext");
                            Invoke("AutoNext", delayBetweenLines);
                        }
                    }

                    string predictedText = "";
                    // Before the first pick in bubble flip mode, the story state is saved as JSON,
                    // choice i is played ahead, and the state is restored. This leaves the story
                    // unchanged while the predicted text is used to size the bubble.
                    if (bubbleFlip && lastChoiceSelected == -1)
                    {
                        //Create the predictedText text

                        string json = _inkStory.state.ToJson();
                        _inkStory.ChooseChoiceIndex(i);
                        _inkStory.Continue();

                        predictedText = ParseTXT(_inkStory.currentChoices[i].text);

                        _inkStory.state.LoadJson(json);
                    }

                    TextBubble bubble = SpawnBubble(ParseTXT(choice.text), predictedText, moodBubbleChoice);

                    // The position parameter, such as "position_1", maps to a scene position, and
                    // arrows are hidden for the rest of the story or until "endAcaude".
                    if (checkSpecialPosition)
                    {
                        string positionParam = GetAdditionalParam(choice.text, "position");
                        bubble.specialPosition = GetSpecialPosition(positionParam);
                        bubble.hasSpecialPosition = true;
                        hideArrows = true;
                    }

                    string previewGameplayParam = GetAdditionalParam(choice.text, "preview");
                    if (previewGameplayParam != "")
                    {
                        // "preview_name_3" yields ("name", 3) for the bubble's hover preview.
                        var (name, id) = GetPreviewData(previewGameplayParam);

                        bubble.SetHoverPreview(name, id);
                    }

                    if (GetAdditionalParam(choice.text, "lastResort") != "")
                    {
                        bubble.isLastResort = true;
                    }

                    // With multiple speakers, bubble 0 stays the lead and the others become
                    // secondary speaker bubbles; InitChoice, which gives a bubble its choice
                    // index, is only used for normal choices.
                    if (multipleSpeakers)
                    {
                        if (i != 0)
                        {
                            bubble.MultipleSpeakersBubble();
                        }
                    }
                    else
                    {
                        bubble.InitChoice(i);
                    }

                    if (locked) 
                    {
                        bubble.locked = true;
                        bubble.ChangeColor(BubbleType.LOCK);
                    }
                    else
                    {
                        bubble.ChangeColor(BubbleType.CHOICE);
                    }
                }
            }

            // The scene's choice sound plays once per choice list, not once per bubble.
            if(GameManager.Instance.currentSceneData.choiceBranchSound != null)
                AudioManager.Instance.PlaySound(GameManager.Instance.currentSceneData.choiceBranchSound);
        }
        else
        {
            isAwaitingChoice = false;
            EndStory();
        }

        // In bubble flip mode the whole kept list is placed again, including bubbles not rebuilt
        // this step.
        if(bubbleInstances.Count > 0)
            StartCoroutine(GameManager.Instance.UI.vignetteView.PlaceBubbles(bubbleInstances));
    }

    /// <summary>
    /// Builds one bubble. It instantiates the view's prefab, picks the mood, localizes the text and
    /// fills its placeholders, sizes the bubble, and then adds it to bubbleInstances or swaps it
    /// in.
    /// </summary>
    TextBubble SpawnBubble(string text, string predictedText = "", int overrideBubbleMood = -1)
    {
        TextBubble bubbleInstance = Instantiate(GameManager.Instance.UI.vignetteView.bubblePrefab).GetComponent<TextBubble>();

        if (overrideBubbleMood >= 0)
        {
            bubbleInstance.SetMood(overrideBubbleMood);
        }
        else
        {
            bubbleInstance.SetMood(currentBubbleMood);
        }

        // With localization on, the text passed in is used as a key; an empty predicted text goes
        // through the same lookup.
        if (GameManager.Instance.currentSceneData.useLocalization)
        {
            text = GetLocalizedText(text);
            predictedText = GetLocalizedText(predictedText);
        }

        string augustingrade = "";
        string timgrade = "";
        string poupouNameKey = "";
        string poupouTitleKey = "";

        // Placeholder values come from save data in park mode and from the chapter-local fields
        // otherwise, so both paths use the values the Register tags stored.
        if (GameManager.Instance.fromParc) //fill from game data
        {
            augustingrade = OptionMenu.Instance.gameData.augustinGrade;
            timgrade = OptionMenu.Instance.gameData.timGrade;   
            poupouNameKey  = OptionMenu.Instance.gameData.PoupouName;
            poupouTitleKey = OptionMenu.Instance.gameData.PoupouTitle;
        }
        else //fill from local chapter
        {
            augustingrade = chapterAugustin;
            timgrade = chapterTim;
            poupouNameKey = chapterPoupouName;
            poupouTitleKey = chapterPoupouTitle;
        }
        
        // Scenes 15 and 18 fill {0} and {1} with the localized name and title keys; other scenes
        // fill them with the two grade keys. Text containing unmatched braces makes string.Format
        // throw.
        if (GameManager.Instance.currentSceneData.sceneID == 15 || GameManager.Instance.currentSceneData.sceneID == 18)
        {
            text = string.Format(text, Localization_Manager.Get_Text(poupouNameKey), Localization_Manager.Get_Text(poupouTitleKey)); //Ecole
        }
        else
        {
            text = string.Format(text, Localization_Manager.Get_Text(timgrade), Localization_Manager.Get_Text(augustingrade));
        }

        
        // Every text this bubble may display is registered: its own, the predicted continuation
        // and, in bubble flip mode, the label of the bubble it replaces.
        bubbleInstance.RegisterTextToFit(text);
        
        if (predictedText != "")
        {
            bubbleInstance.RegisterTextToFit(predictedText);
        }

        if (bubbleFlip && lastChoiceSelected != -1)
        {
            // The old bubble must be read here, before it is overwritten in bubbleInstances
            // further down.
            bubbleInstance.RegisterTextToFit(bubbleInstances[lastChoiceSelected].label.text);
        }
        
        bubbleInstance.InitBubble(text, currentCharacterData, hideArrows);

        // Dialogue lines ignore clicks and raycasts; only bubbles spawned while choices are
        // awaited stay clickable.
        if (!isAwaitingChoice) //for dialogs
        {
            bubbleInstance.button.interactable = false;
            bubbleInstance.button.image.raycastTarget = false;
        }

        if (autoPlay)
        {
            bubbleInstance.button.interactable = false;
        }

        // In bubble flip mode after a pick, the picked slot is replaced and every bubble is
        // unlocked again through LockOtherChoices(false).
        if (bubbleFlip && lastChoiceSelected != -1)
        {
            bubbleInstances[lastChoiceSelected] = bubbleInstance;
            LockOtherChoices(false);
        }
        else
        {
            bubbleInstances.Add(bubbleInstance);
        }

        return bubbleInstance;
    }

    public string GetLocalizedText(string input)
    {
        // The lookup key is the input with every "\n" removed: "Intro\nLine" looks up "IntroLine".
        string key = input;
        key.Replace(" ", "");

        return (Localization_Manager.Get_Text(key.Replace("\n", "")));
    }

    /// <summary>
    /// Called with the picked choice index. It records the pick, writes the journal, tells Ink
    /// which choice was taken and starts the next step.
    /// </summary>
    public void OnChoiceSelected(int id)
    {
        if (bubbleFlip)
        {
            lastChoiceSelected = id;
        }
        
        previousWasChoice = true;

        if (!skipLineInJournal)
        {
            // With multiple speakers every choice line is logged as ordinary dialogue, and
            // choiceText ends up holding the last choice's text, which is what gets replayed.
            if (multipleSpeakers)
            {
                for (int i = 0; i < _inkStory.currentChoices.Count; i++)
                {
                    choiceText = _inkStory.currentChoices[i].text;
                    string speakerNameTagged = GetName(choiceText);
                    CharacterData localCharacterData =
                        GameManager.Instance.GetCurrentCharacterData(speakerNameTagged);
                    AddLineToHistory(localCharacterData, ParseTXT(choiceText), GameManager.Instance.currentScene, false);
                }
            }
            else
            {
                choiceText = _inkStory.currentChoices[id].text;
                string speakerNameTagged = GetName(choiceText);
                CharacterData localCharacterData = GameManager.Instance.GetCurrentCharacterData(speakerNameTagged);
                // A single pick is logged with isChoice true, so the journal shows the choice
                // marker in front of it.
                AddLineToHistory(localCharacterData, ParseTXT(choiceText), GameManager.Instance.currentScene, true);
            }
        }
        skipLineInJournal = false;

        // The choice must be chosen in Ink before restarting. With repeat on, the next step
        // replays choiceText; with it off, it goes straight to the next line.
        _inkStory.ChooseChoiceIndex(id);
        PrepareContinueStory();

    }

    public void PrepareContinueStory()
    {
        // The string form is used because StopCoroutine by name only stops coroutines started by
        // name. This keeps at most one ContinueStory running.
        StopCoroutine("ContinueStory");
        StartCoroutine("ContinueStory");
    }

    public void DeleteBubbles()
    {
        GameManager.Instance.UI.vignetteView.DeleteBubbles(); 
    }

    public void EndStory()
    {
        GameManager.Instance.PrepareQuitScene();
    }

    /// <summary>
    /// Timer callback for auto advance; it assumes at least one bubble exists.
    /// </summary>
    public void AutoNext()
    {
        CancelInvoke("AutoNext");
        
        // While the game is paused, it retries every 0.5 s instead of advancing.
        if (GameManager.Instance.gamePaused)
        {
            Invoke("AutoNext", 0.5f);
            return;
        }
        
        bubbleInstances[0].choiceLocked = false;
        bubbleInstances[0].button.interactable = false;
        ToNext();
    }

    /// <summary>
    /// Advances by simulating a click. With multiple speakers every bubble is clicked, with bubble
    /// 0 flagged as the choice; otherwise only bubble id is clicked, if present.
    /// </summary>
    public void ToNext(int id = 0)
    {
        CancelInvoke("AutoNext");
        
        GameManager.Instance.lockPulse = true;
        if (multipleSpeakers)
        {
            bubbleInstances[0].isChoice = true;
            for (int i = 0; i < bubbleInstances.Count; i++)
            {
                bubbleInstances[i].OnBubbleClicked();
            }
        }
        else
        {
            if (bubbleInstances.Count > 0 && bubbleInstances[id] != null)
                bubbleInstances[id].OnBubbleClicked();
        }
    }

    /// <summary>
    /// Returns the trimmed text after the speaker: "Guide @ Hello @ lock" gives "Hello", and
    /// "Hello" alone gives "Hello". Parameters after the second separator are dropped.
    /// </summary>
    public string ParseTXT(string txt)
    {
        string result;
        string[] textList = txt.Split(nameParserSymbol);
        if (textList.Length > 1)
        {
            result = textList[1].Trim();
        }
        else
        {
            result = textList[0].Trim();
        }

        return result;
    }

    public float ParseFloat(string txt)
    {
        // Tag numbers are read with French culture, where the comma is the decimal separator:
        // "1,5" gives 1.5.
        return float.Parse(txt, CultureInfo.CreateSpecificCulture("fr-FR"));
    }

    /// <summary>
    /// Returns the trimmed part before the first separator, or "" when there is no separator.
    /// </summary>
    public string GetName(string txt)
    {
        string result;
        string[] textList = txt.Split(nameParserSymbol);
        
        if (textList.Length > 1)
        {
            result = textList[0].Trim();
        }
        else
        {
            result = "";
        }

        return result;
    }

    /// <summary>
    /// Parameters start at the third segment. The first segment containing type anywhere is
    /// returned whole and trimmed, such as "bubblemood_2" for type "bubblemood". Fewer than three
    /// segments, or no match, gives "".
    /// </summary>
    public string GetAdditionalParam(string txt, string type)
    {
        string param = "";
        string[] textList = txt.Split(nameParserSymbol);
        if (textList.Length < 3)
        {
            return "";
        }

        for (int i = 2; i < textList.Length; i++)
        {
            if (textList[i].Contains(type))
            {
                param = textList[i].Trim();
                break;
            }
            else
            {
                continue;
            }
        }

        return param;
    }

    /// <summary>
    /// Sets both flags on every current bubble to the same value; the default locks them all.
    /// </summary>
    public void LockOtherChoices(bool locked = true)
    {
        for (int i = 0; i < bubbleInstances.Count; i++)
        {
            bubbleInstances[i].choiceLocked = locked;
            bubbleInstances[i].canCallContinue = locked;
        }
    }

    /// <summary>
    /// True when every bubble other than choiceID is already consumed; an empty list also gives
    /// true.
    /// </summary>
    public bool IsLastAvailableChoice(int choiceID)
    {
        for (int i = 0; i < bubbleInstances.Count; i++)
        {
            if (bubbleInstances[i].choiceID == choiceID || bubbleInstances[i].consumed)
            {
                continue;
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// Stops every coroutine on this component, ContinueStory and EventTree included, then clears
    /// the mode flags so no wait loop stays stuck.
    /// </summary>
    public void CancelEvents()
    {
        processingEvents = false;
        StopAllCoroutines();
        ResetSpecialParams();
    }

    /// <summary>
    /// Runs a line's tags in order. Each tag is split on "_", and the first part, matched
    /// case-sensitively, selects the command; unknown commands are ignored. "pause", "WaitForInput"
    /// and "waitEndLoopNeil" suspend the tags after them, which also holds back ContinueStory.
    /// </summary>
    public IEnumerator EventTree(List<string> events)
    {
        processingEvents = true;
        for (int i = 0; i < events.Count; i++)
        {
            string[] param = events[i].Split("_");

            switch (param[0])
            {
                //IMAGE_characterName_emotion
                case "image":
                    bool useFade = false;
                    float fadeTime = 1f;
                    // Full form "image_name_emotion_fade_time"; the fade time defaults to 1 s when
                    // it is omitted.
                    if (param.Length >= 4 && param[3] == "fade")
                    {
                        useFade = true;
                        if (param.Length >= 5)
                        {
                            fadeTime = ParseFloat(param[4]);
                            Debug.Log("fade time : " + fadeTime);
                        }
                    }

                    GameManager.Instance.UI.vignetteView.ChangeCharacterImage(param[1], int.Parse(param[2]), useFade,fadeTime);
                    break;
                case "music":
                    // The number indexes the current scene's music array; "music_2_fade" plays
                    // entry 2 with a fade-in.
                    AudioManager.Instance.PlayMusic(GameManager.Instance.currentSceneData.music[int.Parse(param[1])]);
                    if (param.Length >= 3 && param[2] == "fade")
                    {
                        AudioManager.Instance.FadeIn(AudioManager.Instance.BGMSource);
                    }
                    break;
                case "stopmusic":
                    if (param.Length >= 2 && param[1] == "fade")
                    {
                        AudioManager.Instance.FadeOut(AudioManager.Instance.BGMSource);
                    }
                    else
                    {
                        AudioManager.Instance.StopMusic();
                    }
                    break;
                case "sound":
                    AudioManager.Instance.PlaySound(GameManager.Instance.currentSceneData.soundEffects[int.Parse(param[1])]);
                    break;
                case "ambiant":
                    AudioManager.Instance.PlayAmbiant(GameManager.Instance.currentSceneData.ambientSounds[int.Parse(param[1])]);
                    if (param.Length >= 3 && param[2] == "fade")
                    {
                        AudioManager.Instance.FadeIn(AudioManager.Instance.AmbiantSource);
                    }
                    break;
                case "stopambiant":
                    if (param.Length >= 2 && param[1] == "fade")
                    {
                        AudioManager.Instance.FadeOut(AudioManager.Instance.AmbiantSource);
                    }
                    else
                    {
                        AudioManager.Instance.StopAmbiant();
                    }

                    break;
                case "stopallsounds":
                    AudioManager.Instance.StopAllSounds();
                    break;
                case "novoice":
                    AudioManager.Instance.muteVoice = true;
                    break;
                case "specialposition":
                    checkSpecialPosition = true;
                    break;
                case "pause":
                    // "pause_1,5" suspends the remaining tags, and the line display, for 1.5 s.
                    waitingTime = ParseFloat(param[1]);
                    yield return new WaitForSeconds(waitingTime);
                    break;
                case "screenshake":
                    Debug.Log("screenshake");
                    // Default shake strength when the tag carries no value.
                    float strengthScreenshake = 0.25f;
                    if (param.Length > 1)
                    {
                        strengthScreenshake = ParseFloat(param[1]);
                    }
                    GameManager.Instance.UI.vignetteView.Screenshake(strengthScreenshake);
                    break;
                case "disablerepeat":
                    repeatSelectedChoiceBubble = false;
                    break;
                case "enablerepeat":
                    repeatSelectedChoiceBubble = true;
                    previousWasChoice = false; //prevent bug with ink text not showing (showing nothing after a choice which has enablerepeat)
                    break;
                case "nolog":
                    // Only the next line or choice is skipped; ContinueStory and OnChoiceSelected
                    // clear the flag afterwards.
                    skipLineInJournal = true;
                    break;
                case "bubblemood":
                    if (param.Length > 1)
                    {
                        // Applies to every following bubble until changed; choice parameters
                        // override it per bubble.
                        currentBubbleMood = int.Parse(param[1]);
                    }
                    break;

                case "beginQTE":
                    inQTE = true;
                    break;
                case "endQTE":
                    inQTE = false;
                    break;
                case "acaude":
                    hideArrows = true;
                    break;
                case "endAcaude":
                    hideArrows = false;
                    break;
                case "auto":
                    // "auto_2" advances every 2 s; a bare "auto" uses 1 s.
                    autoPlay = true;
                    if (param.Length > 1)
                    {
                        autoBubbleTime = ParseFloat(param[1]);
                    }
                    else
                    {
                        autoBubbleTime = 1f;
                    }
                    break;

                case "endAuto":
                    // The pending auto advance is cancelled too, so the current line waits for
                    // input.
                    CancelInvoke("AutoNext");
                    autoPlay = false;
                    break;

                case "beginMultipleSpeakers":
                    multipleSpeakers = true;
                    break;
                case "endMultipleSpeakers":
                    multipleSpeakers = false;
                    break;
                case "beginBubbleFlip":
                    bubbleFlip = true;
                    break;
                case "endBubbleFlip":
                    // Ending bubble flip clears the pick, removes the bubbles from the view and
                    // starts an empty list.
                    bubbleFlip = false;
                    lastChoiceSelected = -1;
                    DeleteBubbles();
                    bubbleInstances = new List<TextBubble>();
                    break;
                case "RegisterPoupou":
                    if (GameManager.Instance.fromParc){
                        // Register tags copy Ink variables into save data in park mode, or into
                        // the chapter fields otherwise. The casts require the Ink variables to
                        // hold strings.
                        OptionMenu.Instance.gameData.PoupouName = (string)_inkStory.variablesState["PoupouName"];
                        OptionMenu.Instance.gameData.PoupouTitle = (string)_inkStory.variablesState["PoupouTitle"];
                    }else{
                        chapterPoupouName = (string)_inkStory.variablesState["PoupouName"];
                        chapterPoupouTitle = (string)_inkStory.variablesState["PoupouTitle"];
                    }
                    break;
				case "RegisterReason":
                    if (GameManager.Instance.fromParc) {
                        OptionMenu.Instance.gameData.ReasonForWall = (string)_inkStory.variablesState["ReasonForWall"];
                    }
                    break;
                case "RegisterTim":
                    if (GameManager.Instance.fromParc)
                    {
                        OptionMenu.Instance.gameData.timGrade = (string)_inkStory.variablesState["RankTim"];
                    }else{
                        chapterTim = (string)_inkStory.variablesState["RankTim"];
                    }
                    break;
                case "RegisterAugustin":
	                if (GameManager.Instance.fromParc)
	                {
		                OptionMenu.Instance.gameData.augustinGrade = (string)_inkStory.variablesState["RankAugustin"];
	                }
	                else
	                {
		                chapterAugustin = (string)_inkStory.variablesState["RankAugustin"];
	                }

	                break;
                case "RegisterAngeloStory":
	                if (GameManager.Instance.fromParc){
		                OptionMenu.Instance.gameData.angeloStory = (string)_inkStory.variablesState["AngeloStory"];
	                }
	                break;
				case "RegisterVicky":
                    if(GameManager.Instance.fromParc){
                        OptionMenu.Instance.gameData.paolinaValue = (string)_inkStory.variablesState["VickyLastLine"];
	                    Debug.Log("register vicky : " + OptionMenu.Instance.gameData.paolinaValue);
                    }
                    break;
                case "GetVickyValue":
                    // Get tags do the reverse and push saved values back into Ink variables so the
                    // script can branch on them.
                    _inkStory.variablesState["VickyLastLine"] = OptionMenu.Instance.gameData.paolinaValue;
                    Debug.Log("get vicky : " + OptionMenu.Instance.gameData.paolinaValue);
                    Debug.Log("ink variable : " + _inkStory.variablesState["VickyLastLine"]);
                    break;
                case "GetPoupouValue":
                    _inkStory.variablesState["PoupouName"] = OptionMenu.Instance.gameData.PoupouName;
                    _inkStory.variablesState["PoupouTitle"] = OptionMenu.Instance.gameData.PoupouTitle;
                    break;
                case "GetReasonValue":
                    _inkStory.variablesState["ReasonForWall"] = OptionMenu.Instance.gameData.ReasonForWall;
                    break;
                case "GetAngeloStoryValue":
                    _inkStory.variablesState["AngeloStory"] = OptionMenu.Instance.gameData.angeloStory;
                    break;
                case "ScrollingBackground":
                    autoScrollBG = true;
                    // Starting the scroll always restarts from the first sprite.
                    currentBG = 0;
                    break;
                case "volumeMusic":
                    // Percent of the player's music volume: "volumeMusic_50" with musicVolume 0.8
                    // gives 0.4.
                    float newVolume = ParseFloat(param[1]) / 100f * OptionMenu.Instance.gameData.musicVolume;
                    AudioManager.Instance.EventChangeVolume(newVolume);
                    break;
                case "hardfixVolumeMusic":
                    float newVolume2 = ParseFloat(param[1]) /100f * OptionMenu.Instance.gameData.musicVolume;
                    AudioManager.Instance.HardFixVolume(newVolume2);
                    break;
                case "additionalambiant":
                    // "additionalambiant_1_3" plays ambient sound 3 on extra source 1.
                    int ambiantID = int.Parse(param[1]);
                    int soundID = int.Parse(param[2]);
                    AudioManager.Instance.PlayAdditionalAmbiant(ambiantID, GameManager.Instance.currentSceneData.ambientSounds[soundID]);
                    if (param.Length >= 4 && param[3] == "fade")
                    {
                        AudioManager.Instance.FadeIn(AudioManager.Instance.AdditionalAmbiantSources[ambiantID]);
                    }
                    break;
                case "stopadditionalambiant":
                    int ambID = int.Parse(param[1]);
                    if (param.Length >= 3 && param[2] == "fade")
                    {
                        AudioManager.Instance.FadeOut(AudioManager.Instance.AdditionalAmbiantSources[ambID]);
                    }
                    else
                    {
                        AudioManager.Instance.StopAdditionalAmbiant(ambID);
                    }

                    break;
                case "RegisterSleep":
                    if(GameManager.Instance.fromParc){
                        OptionMenu.Instance.gameData.paolinaSleep = (bool)_inkStory.variablesState["PaolinaSleep"];
                    }
                    break;
                case "RegisterPaolina":
                    if(GameManager.Instance.fromParc){
                        OptionMenu.Instance.gameData.paolinaReply = (string)_inkStory.variablesState["PaolinaReply"];
                    }
                    break;
                case "GetPaolinaValue":
                    _inkStory.variablesState["PaolinaSleep"] = OptionMenu.Instance.gameData.paolinaSleep;
                    _inkStory.variablesState["PaolinaReply"] = OptionMenu.Instance.gameData.paolinaReply;
                    break;
                case "UpdateLove":
                    // The Ink variable "Love" must hold an integer for this cast.
                    int love = (int)_inkStory.variablesState["Love"];
                    GameManager.Instance.UI.vignetteView.UpdateLoveBar(love);
                    break;
                case "WaitForInput":
                    waitForInput = true;
                    Debug.Log("wait for input");
                    while (waitForInput)
                    {
                        yield return new WaitForSeconds(0.1f);
                    }
                    break;
                case "startNeil":
                    GameManager.Instance.UI.vignetteView.neilBackgroundImage.gameObject.SetActive(true);
                    // The first "startNeil" records the image's start position, and later ones
                    // move it back there.
                    if (neilBasePosition == Vector3.zero)
                    {
                        neilBasePosition = GameManager.Instance.UI.vignetteView.neilBackgroundImage.rectTransform
                            .position;
                    }
                    else
                    {
                        GameManager.Instance.UI.vignetteView.neilBackgroundImage.rectTransform.position =
                            neilBasePosition;
                    }
                    break;
                case "startNeilScroll":
                    Debug.Log("start neil scroll");
                    float neilScrollSpeed = ParseFloat(param[1]);
                    // Tweens the image to minus neilScrollLimit on local Y over the given seconds;
                    // NeilScrollingFinish runs when the tween completes.
                    LeanTween.moveLocalY(GameManager.Instance.UI.vignetteView.neilBackgroundImage.gameObject, -GameManager.Instance.UI.vignetteView.neilScrollLimit, neilScrollSpeed).setOnComplete(NeilScrollingFinish);
                    waitForNeilScrolling = true;
                    break;
                case "waitEndLoopNeil":
                    // Suspends the tags until CheckLoopEnding reports that the current music clip
                    // has finished.
                    waitForNeilEnding = true;
                    StartCoroutine(CheckLoopEnding());
                    while (waitForNeilEnding)
                    {
                        yield return new WaitForSeconds(0.1f);
                    }
                    break;
            }
        }
        // Cleared only after every tag has run, which releases the polling loop in ContinueStory.
        processingEvents = false;
    }

    public void ResetSpecialParams()
    {
        // Leaves the chapter values, neilBasePosition and autoBubbleTime untouched, so they
        // survive a reset.
        checkSpecialPosition = false;
        processingEvents = false;
        inQTE = false;
        autoPlay = false;
        multipleSpeakers = false;
        bubbleFlip = false;
        autoScrollBG = false;
        skipLineInJournal = false;
        previousWasChoice = false;
        repeatSelectedChoiceBubble = true;
        hideArrows = false;
        currentBubbleMood = 0;
        currentBG = 0;
        choiceText= "";
        currentCharacterData = null;
        lastChoiceSelected = -1;
        inTutoMouse = false;
        isAwaitingChoice = false;
        waitForInput = false;
    }
    
    
    //DIALOGPARSER
    public Vector3 GetSpecialPosition(string param)
    {
        // Turns a "position_2" parameter into entry 2 of the scene's special positions. An index
        // past the end returns zero.
        Vector3 pos = Vector3.zero;

        int id = int.Parse(param.Split("_")[1].Trim());

        if (id >= GameManager.Instance.currentSceneData.specialPositions.Length)
        {
            return pos;
        }

        pos = GameManager.Instance.currentSceneData.specialPositions[id];
        // Stored positions are shifted by half the base resolution: (960, 540) with a base of
        // 1920x1080 becomes (0, 0).
        pos -= (Vector3)(GameManager.Instance.UI.baseResolution / 2f);
        return pos;
    }

    public int GetChoiceMood(string param)
    {
        // "bubblemood_3" returns 3; the part after the underscore must be an integer.
        int id = int.Parse(param.Split("_")[1].Trim());
        return id;
    }

    public (string, int) GetPreviewData(string param)
    {
        // "preview_name_4" returns ("name", 4).
        var splitted = param.Split("_");
        string name = splitted[1].Trim();
        int id = int.Parse(splitted[2].Trim());
        
        return (name,id);
    }

    public void ScrollBackground()
    {
        if (!autoScrollBG)
        {
            return;
        }
        
        // Shows the current sprite, then moves the index on, wrapping to the start: with three
        // sprites it cycles 0, 1, 2, 0.
        GameManager.Instance.UI.vignetteView.backgroundImage.sprite =
            GameManager.Instance.currentSceneData.scrollingBackgroundSprites[currentBG];
        currentBG++;

        if (currentBG > GameManager.Instance.currentSceneData.scrollingBackgroundSprites.Length - 1)
        {
            currentBG = 0;
        }
    }

    public void AddLineToHistory(CharacterData character, string text, int sceneID, bool isChoice = false)
    {
        // Journal entries are only kept when playing from the park.
        if (!GameManager.Instance.fromParc)
            return;
        
        
        string characterName = "";

        if (character != null)
        {
            if (!string.IsNullOrEmpty(character.nameKey))
            {
                characterName = Localization_Manager.Get_Text(character.nameKey);
            }
            else
            {
                Debug.LogWarning(
                    "Character " + character.name + " does not have a localization key, it will appear as \"" +
                    character.Name + "\" in the journal.");
                characterName = character.Name;
            }
            
            // A known speaker's line is written as "Name: text"; narration has no prefix.
            characterName += ": ";
        }

        // Entries of a scene are joined with "<br>", so the first entry gets no separator.
        if (OptionMenu.Instance.gameData.historyChapter[sceneID] != "")
        {
            OptionMenu.Instance.gameData.historyChapter[sceneID] += "<br>";
        }

        // The skip marker is always localized, even in scenes that do not use localization.
        // Placeholders here always come from save data.
        if(GameManager.Instance.GetSceneWithID(sceneID).useLocalization || text == "SkipKey")
        {
            text = GetLocalizedText(text);
            
            if (GameManager.Instance.currentSceneData.sceneID == 15 || GameManager.Instance.currentSceneData.sceneID == 18)
            {
                text = string.Format(text, Localization_Manager.Get_Text(OptionMenu.Instance.gameData.PoupouName),
                    Localization_Manager.Get_Text(OptionMenu.Instance.gameData.PoupouTitle)); //Ecole
            }
            else
            {
                text = string.Format(text, Localization_Manager.Get_Text(OptionMenu.Instance.gameData.timGrade),
                    Localization_Manager.Get_Text(OptionMenu.Instance.gameData.augustinGrade));
            }
            
        }
        
        if (isChoice)
        {
            // Picked choices get a rotated "v" marker in front of the speaker.
            characterName = "<rotate=90>v</rotate> " + characterName;
        }

        OptionMenu.Instance.gameData.historyChapter[sceneID] += characterName + text;

        return;
    }

    public void AllowMultipleSpeakerInteraction()
    {
        Debug.Log("allow");
        // Runs 0.3 s after a multiple speakers choice list appears and releases the input lock.
        CancelInvoke("AllowMultipleSpeakerInteraction");
        GameManager.Instance.lockInput = false;
    }

    public void OnSceneSkipped()
    {
        // A skip stops auto advance and adds the localized skip marker to the journal.
        autoPlay = false;
        CancelInvoke("AutoNext");
        AddLineToHistory(null, "SkipKey", GameManager.Instance.currentScene, false);
    }

    public IEnumerator CheckLoopEnding()
    {
        // Looping is turned off so the current clip plays to its end. The loop checks once a
        // frame, then switches to music entry 1.
        AudioManager.Instance.BGMSource.loop = false;
        while (AudioManager.Instance.BGMSource.isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }
        AudioManager.Instance.PlayMusic(GameManager.Instance.currentSceneData.music[1]);
        Debug.Log("end of loop");
        waitForNeilEnding = false;
    }

    public void NeilScrollingFinish()
    {
        // LeanTween completion callback for "startNeilScroll".
        waitForNeilScrolling = false;
    }
}
