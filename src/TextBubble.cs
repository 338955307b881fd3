/*
 * Drives one dialogue, description or choice speech bubble for the ink story manager. InitBubble
 * sets the text, font, size and colours and finds the speaker. PlayAnim scales the bubble in from
 * zero, and ShowText then reveals the label and unlocks clicking unless autoplay is on. Hover
 * grows and shrinks it through one tracked tween. A click scales it out, and DeleteBubble then
 * asks the manager to continue the story or select this choice. LateUpdate turns the tail toward
 * the speaker each frame, and font settings are reapplied whenever options change while the bubble
 * is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using System;

public class TextBubble : MonoBehaviour
{
    public BubbleType type = BubbleType.DIALOG;
    public BubbleMood mood;

    public RectTransform rectTransform;
    public RectTransform buttonTransform;
    public TextMeshProUGUI label;
    public Button button;
    public CompositeBubble compositeBubble;
    public Sprite[] bodyImages;
    public Sprite[] tailImages;

    [HideInInspector] public bool isChoice = false;
    /// <summary>
    /// Set by InitChoice; passed to OnChoiceSelected and IsLastAvailableChoice.
    /// </summary>
    [HideInInspector] public int choiceID { get; private set; }

    public Color descTextColor = new Color();
    public Color descTextColorHighlight = new Color();
    public Color descTextColorPress = new Color();
    [HideInInspector] public bool choiceLocked;
    [HideInInspector] public bool locked = false;
    [HideInInspector] public bool QTEFail;
    [HideInInspector] public bool hideArrow = false;
    [HideInInspector] public bool consumed = false; // will be true the first time this is animated away

    private float maxWidth;
    /// <summary>
    /// When false, DeleteBubble does not advance the story. A choice click sets it back to true and
    /// plays the click sound only if it was false.
    /// </summary>
    [HideInInspector] public bool canCallContinue = true;

    public float appearAnimTime = 0.1f;

    public AudioClip[] hoverSounds;
    public AudioClip[] clicSounds;
    public AudioClip QTEFailSound;
    public AudioClip wrongQTEHoverSound;

    private bool isHovered;
    private bool pulsing;
    /// <summary>
    /// LeanTween id of the current grow or shrink tween; -1 means none is tracked.
    /// </summary>
    private int growTween;
    public int growAmount;
    /// <summary>
    /// Grow progress from 0 to 1. New tweens start from it, so reversing mid-animation does not
    /// jump.
    /// </summary>
    private float currentGrowValue;

    [HideInInspector] public Vector3 speakerPosition;
    [HideInInspector] public Vector3 specialPosition;
    [HideInInspector] public bool hasSpecialPosition;
    [HideInInspector] public CharacterData characterData;
    [HideInInspector] public BubbleGroup container;

    /// <summary>
    /// When clicked, such a bubble only disappears unless it is the last available choice (see
    /// OnBubbleClicked).
    /// </summary>
    public bool isLastResort;

    /// <summary>
    /// A tail is drawn only for bubbles that are not hidden-arrow, not choices, have a speaker, and
    /// have a tail sprite for the current mood.
    /// </summary>
    private bool hasTail 
    { 
        get 
        {
			if (hideArrow)
			{
				return false;
			}
			if (characterData == null)
            {
                return false;
            }
            if (isChoice)
	        {
                return false;
            }
            if (tailImages[(int) mood] == null)
            {
                return false;
            }

            return true;
        } 
    }

	/// <summary>
	/// Subscribing only while enabled lets option changes resize and restyle visible bubbles;
	/// OnDisable removes the handler.
	/// </summary>
	private void OnEnable()
	{
        OptionMenu.OnOptionChanged += UpdateFontSettings;
	}

	private void OnDisable()
	{
		OptionMenu.OnOptionChanged -= UpdateFontSettings;
	}

	/// <summary>
	/// The bubble stays unclickable with an invisible label until ShowText runs.
	/// </summary>
	public void Start()
    {
        choiceLocked = true;
        label.alpha = 0f;
    }

    /// <summary>
    /// In autoplay the button is disabled and choiceLocked stays true, so the bubble never takes
    /// clicks. Otherwise it is unlocked and the mouse tutorial is scheduled 2 s later. SetMoodTween
    /// starts the anger pulse if the mood is already ANGER.
    /// </summary>
    public void ShowText()
    {   
        if (GameManager.Instance.inkManager.autoPlay)
        {
            button.interactable = false;
        }
        else
        {
			choiceLocked = false;
			// If conditions are met, bubble can now be clicked
			if (GameManager.Instance.inkManager.inTutoMouse && !OptionMenu.Instance.gameData.dialogAuto)
			{
				Invoke("ShowTutoMouse", 2);
			}
		}
        
        label.alpha = 1f;
        SetMoodTween();
    }

    public void ShowTutoMouse()
    {
        if (GameManager.Instance.inkManager.inTutoMouse && !OptionMenu.Instance.gameData.dialogAuto)
        {
            GameManager.Instance.UI.vignetteView.DisplayTutoAction(true);
        }
    }

    // Animate the bubble to appear
    public void PlayAnim()
    {
        if (gameObject == null) return;

        // The container is frozen for the appear animation; UpdateBubbleWidth unfreezes and
        // refreezes it around resizing.
        if (container)
        {
            container.Freeze();
        }

        // The scale starts at zero, and ShowText runs once the scale-up finishes after
        // appearAnimTime seconds. The graphic hidden by InitBubble is shown again.
        rectTransform.localScale = Vector3.zero;
        button.targetGraphic.enabled = true;
        LeanTween.scale(gameObject, new Vector3(1f, 1f, 1f), appearAnimTime).setOnComplete(ShowText);

        compositeBubble.hasTail = hasTail;
        UpdateTailAngle();
    }

    public void LateUpdate()
    {
        UpdateTailAngle();
    }

    /// <summary>
    /// Converts the bubble's position into scene-root space and compares it with speakerPosition
    /// there. The signed Z angle from straight down gives 0 for a speaker directly below and 90 for
    /// one directly to the right.
    /// </summary>
    public void UpdateTailAngle()
    {
        var scenePosition = GameManager.Instance.UI.vignetteView.sceneRootRT.InverseTransformPoint(transform.position);

        var angle = Vector3.SignedAngle(Vector3.down, speakerPosition - scenePosition, Vector3.forward);

		var bubble = GetComponentInChildren<CompositeBubble>();
		bubble.SetRotation(angle);
	}

    /// <summary>
    /// hideArrow is OR-ed, so a true set earlier survives. With no speaker, the tail points at the
    /// origin and colours come from the scene's first character. autoAnimate plays the appear
    /// animation at once.
    /// </summary>
    public void InitBubble(string text, CharacterData data, bool hideArrow, bool autoAnimate = false)
    {
        button.targetGraphic.enabled = false;
        this.hideArrow |= hideArrow;
        label.text = text;
        UpdateFontSettings();

        characterData = data;
        if (characterData != null)
        {
            speakerPosition = GameManager.Instance.UI.vignetteView.GetSpeakerPosition(characterData.Name);
            ChangeColor(type, characterData);            
        }
        else
        {
            speakerPosition = new Vector3(0, 0, 0);
            ChangeColor(type, GameManager.Instance.currentSceneData.characters[0]);
        }

        if (autoAnimate)
        {
            PlayAnim();
        }
    }
   
    /// <summary>
    /// Returns the special position first, then the speaker's bubble position, and otherwise a
    /// fixed (0,300,0).
    /// </summary>
    public Vector3 GetPosition()
    {
        if (hasSpecialPosition)
        {
			return specialPosition;
		}

		if (characterData != null)
        {
            return GameManager.Instance.UI.vignetteView.GetBubblePosition(characterData.Name);
        }
        else
        {
            return new Vector3(0, 300, 0);
        }
    }
	public void InitChoice(int id)
	{
        isChoice = true;
        choiceID = id;
	}

    /// <summary>
    /// Turns the bubble into a locked non-choice bubble that does not continue the story. During a
    /// QTE, clicking it triggers the failure feedback.
    /// </summary>
    public void MultipleSpeakersBubble()
    {
        isChoice = false;
        canCallContinue = false;
		choiceID = 0;
        locked = true;
	}

    /// <summary>
    /// Character image shown while an unlocked bubble is hovered, and faded out on leaving or
    /// choosing.
    /// </summary>
    private bool hasHoverPreview = false;
    private string hoverPreviewName;
    private int hoverPreviewId;
	public void SetHoverPreview(string name, int id)
	{
        hasHoverPreview = true;
        hoverPreviewName = name;
        hoverPreviewId = id;
	}

	/// <summary>
	/// Reacts only to the first hover of a choice bubble. Moving the container and then the bubble
	/// to the last sibling draws them above the others. A locked bubble during a QTE plays the
	/// wrong-hover sound instead.
	/// </summary>
	public void OnBubbleHovered()
    {
        if (!isHovered && isChoice)
        {
            if(GameManager.Instance.inkManager.inQTE && locked == true)
            {
                AudioManager.Instance.PlaySound(wrongQTEHoverSound);
            }
            else
            {
                AudioManager.Instance.PlaySound(AudioManager.Instance.PickRandomSound(hoverSounds));
            }
            
            isHovered = true;
            container.transform.SetAsLastSibling();
            transform.SetAsLastSibling();

            if (!choiceLocked && !QTEFail && !consumed)
            {
                Grow();
            }
            if (hasHoverPreview && !choiceLocked) GameManager.Instance.UI.vignetteView.ChangeCharacterImage(hoverPreviewName, hoverPreviewId, true, 0.1f);
        }
    }

    /// <summary>
    /// Cancels the running grow or shrink tween, then tweens from the current progress to 1 over
    /// 0.1 s and calls onComplete if given.
    /// </summary>
    public void Grow(System.Action onComplete = null)
    {
        CancelGrowTween();
        growTween = LeanTween.value(gameObject, UpdateGrowAnimation, currentGrowValue, 1, 0.1f).setOnComplete(onComplete).id;
    }

    public void Shrink(System.Action onComplete = null)
    {
        CancelGrowTween();
        // Clearing pulsing here ends a MissClicPulse so it can fire again.
        if (pulsing) pulsing = false;
        growTween = LeanTween.value(gameObject, UpdateGrowAnimation, currentGrowValue, 0, 0.1f).setOnComplete(onComplete).id;
    }

    /// <summary>
    /// Example: a 200x100 rect with growAmount 10 gives maxSize (1.1, 1.2). At val 0.5 the body
    /// scales to (1.05, 1.1). The label uses the smaller factor, 1.1, giving a uniform 1.05 so the
    /// text is not stretched.
    /// </summary>
    public void UpdateGrowAnimation(float val)
    {
        currentGrowValue = val;

        Vector3 maxSize = new Vector3((rectTransform.rect.width + growAmount*2) / rectTransform.rect.width, (rectTransform.rect.height + growAmount*2) / rectTransform.rect.height, 1);
        compositeBubble.rectTransform.localScale = Vector3.Lerp(Vector3.one, maxSize, val);

        float labelScale = Mathf.Min(maxSize.x, maxSize.y);
        label.rectTransform.localScale = Vector3.Lerp(Vector3.one, new Vector3(labelScale, labelScale, 1), val);
    }

    public void CancelGrowTween()
    {
        if (growTween >= 0)
        {
            LeanTween.cancel(growTween);
            growTween = -1;
        }
    }

    public void StopHover()
    {
        isHovered = false;
        if (isChoice && !choiceLocked && !QTEFail)
        {
            Shrink();
        }
        if (hasHoverPreview && !choiceLocked) GameManager.Instance.UI.vignetteView.FadeOutCharacterImage(hoverPreviewName, 0.1f);
    }

    /// <summary>
    /// A locked bubble clicked during a QTE gives failure feedback once, because QTEFail then
    /// blocks repeats. Any pulse is shrunk. An unlocked, unconsumed bubble is consumed exactly
    /// once: its label is hidden and it scales out.
    /// </summary>
    public void OnBubbleClicked()
    {
        if (locked && GameManager.Instance.inkManager.inQTE && !QTEFail)
        {
            if (QTEFailSound != null)
            {
                AudioManager.Instance.PlaySound(QTEFailSound);
            }

            QTEFail = true;
            mood = BubbleMood.ANGER;
            SetMoodTween();
        }

        if (pulsing)
        {
            Shrink();
        }

        if (!choiceLocked && !locked && !consumed)
        {
            choiceLocked = true;
            consumed = true;
            label.alpha = 0f;
            // The scale-out takes 0.2 s normally and 0.1 s during a QTE.
            float animTime = 0.2f;
            if (GameManager.Instance.inkManager.inQTE)
            {
                animTime = 0.1f;
            }

            // A last-resort bubble that is not the only choice left just shrinks away without
            // DeleteBubble, so the story does not advance. It is removed from navigation, and
            // either navigation is rebuilt or gamepad focus moves to the first available bubble.
            if (isLastResort && !GameManager.Instance.inkManager.IsLastAvailableChoice(choiceID))
            {
                LeanTween.scale(gameObject, Vector3.zero, animTime);
				button.navigation = new Navigation() { mode = Navigation.Mode.None };

				if (!hasSpecialPosition)
				{
					GameManager.Instance.UI.vignetteView.RefreshExplicitNavigation();
				}
                else
                {
					if (GameManager.usingGamepad)
					{
						GameManager.Instance.UI.vignetteView.SelectFirstAvailableBubble();
					}
				}

                return;
			}
            // DeleteBubble runs only after the scale-out finishes.
            LeanTween.scale(gameObject, Vector3.zero, animTime).setOnComplete(DeleteBubble);

            if (isChoice)
            {
                LockChoiceColor();
                // Locks the other choices straight away, before the animation ends.
                GameManager.Instance.inkManager.LockOtherChoices(true);
                if(!canCallContinue) AudioManager.Instance.PlaySound(AudioManager.Instance.PickRandomSound(clicSounds));
                canCallContinue = true;
                if (hasHoverPreview) GameManager.Instance.UI.vignetteView.FadeOutCharacterImage(hoverPreviewName, 0.1f);
            }
			else
			{
				// For non-choice bubbles, the pending mouse tutorial is cancelled and any shown
				// tutorial prompt is hidden.
				CancelInvoke("ShowTutoMouse");
				if (GameManager.Instance.inkManager.inTutoMouse)
				{
					GameManager.Instance.UI.vignetteView.DisplayTutoAction(false);
				}
			}
        }
    }

    /// <summary>
    /// Clears the bubbles unless a flip is in progress. If canCallContinue is set, it then
    /// continues the story for dialogue or reports choiceID for a choice.
    /// </summary>
    public void DeleteBubble()
    {
        if(!GameManager.Instance.inkManager.bubbleFlip) //Don't delete if bubble is flipping
        {
            GameManager.Instance.UI.vignetteView.DeleteBubbles();
        }

        if (canCallContinue)
        {
            if (!isChoice)
            {
                GameManager.Instance.inkManager.PrepareContinueStory();
            }
            else
            {
                GameManager.Instance.inkManager.OnChoiceSelected(choiceID);
            }
        }
        
    }

    /// <summary>
    /// DESCRIPTION and LOCK use fixed colours with black text. Other types use the character's
    /// colours only when data is given; otherwise the button and label colours are left unchanged.
    /// </summary>
    public void ChangeColor(BubbleType newtype, CharacterData data = null)
    {
        type = newtype;

		ColorBlock cb = button.colors;
		if (type == BubbleType.DESCRIPTION)
        {
            cb.normalColor = descTextColor;
            cb.highlightedColor = descTextColorHighlight;
			cb.selectedColor = descTextColorHighlight;
			cb.pressedColor = descTextColorPress;
            cb.disabledColor = descTextColor;

			label.color = Color.black;
		}
		else if (type == BubbleType.LOCK)
		{
			cb.normalColor = Color.grey;
			cb.highlightedColor = Color.grey;
			cb.selectedColor = Color.grey;
			cb.pressedColor = Color.grey;
			cb.disabledColor = Color.grey;

			label.color = Color.black;
		}
		else if (data != null)
        {
            cb.normalColor = data.bubbleBGColor;
            cb.highlightedColor = data.bubbleBGHighlightColor;
            cb.selectedColor = data.bubbleBGHighlightColor;
            cb.pressedColor = data.bubbleBGPressedColor;
            cb.disabledColor = data.bubbleBGColor;

            label.color = data.textColor;
        }
        button.colors = cb;
	}

    /// <summary>
    /// Copies the pressed colour into the normal, highlighted and selected colours so the chosen
    /// bubble keeps its pressed look; disabledColor is left untouched.
    /// </summary>
    public void LockChoiceColor()
    {
		ColorBlock cb = button.colors;
		cb.normalColor = cb.pressedColor;
		cb.highlightedColor = cb.pressedColor;
		cb.selectedColor = cb.pressedColor;
		button.colors = cb;
	}

    /// <summary>
    /// The int is cast to BubbleMood and used to index bodyImages and tailImages, so both arrays
    /// must cover every mood value passed in.
    /// </summary>
    public void SetMood(int newMood)
    {
        mood = (BubbleMood)newMood;
        compositeBubble.bodySprite = bodyImages[(int)mood];
        compositeBubble.tailSprite = tailImages[(int)mood];

        SetMoodTween();
    }

    public void SetMoodTween()
    {
        if (mood == BubbleMood.ANGER)
        {
            CancelGrowTween();
            // Pulses 0→1 over 0.1 s in ping-pong for 6 repeats, then ResetQTEFail runs. This tween
            // is not stored in growTween, so CancelGrowTween does not stop it.
            LeanTween.value(gameObject, UpdateGrowAnimation, 0, 1, 0.1f).setRepeat(6).setLoopType(LeanTweenType.pingPong).setOnComplete(ResetQTEFail);
        }
    }

    /// <summary>
    /// VIDEOGAME mood uses the park fonts. WHISPER text is 8 points smaller, so 32 becomes 24. The
    /// width is recomputed afterwards because the size changed.
    /// </summary>
    public void UpdateFontSettings()
    {
        if(mood == BubbleMood.VIDEOGAME)
        {
			label.font = OptionMenu.Instance.baseSettings.parcFonts[OptionMenu.Instance.gameData.currentParcFont];
		}
        else
        {
            label.font = OptionMenu.Instance.baseSettings.fonts[OptionMenu.Instance.gameData.currentFont];
        }
        label.fontSize = OptionMenu.Instance.gameData.fontSize;
        if (mood == BubbleMood.WHISPER) label.fontSize -= 8;

        UpdateBubbleWidth();
    }

    /// <summary>
    /// Every registered text is measured, and the bubble is sized to the largest of them. With none
    /// registered, the size is the padding plus 1.
    /// </summary>
    List<string> textsToFit = new List<string>();
    public void RegisterTextToFit(string text) {
        // Add this text to the list of texts so we can choose the max width in UpdateBubbleWidth
        textsToFit.Add(text);
    }

    public void UpdateBubbleWidth()
    {
        if (container)
        {
            container.Unfreeze();
        }

        // Example: 40 and 48 both give 500, and a whispered 32 (24) gives 350. Sizes with no case
        // of their own, such as 36, fall back to 750.
        switch (label.fontSize)
        {
            case 24:
                maxWidth = 350;
                break;
            case 32:
                maxWidth = 400;
                break;
            case 40:
                maxWidth = 500;
                break;
            case 48:
                maxWidth = 500;
                break;
            case 56:
                maxWidth = 750;
                break;
            case 64:
                maxWidth = 750;
                break;
            default:
                maxWidth = 750;
                break;


        }

        var padding = GetComponent<VerticalLayoutGroup>().padding;
        // Text may use maxWidth minus the horizontal padding. Measuring with height 0 gives the
        // wrapped size at that width.
        var width = maxWidth - padding.horizontal;
        var maxBounds = Vector2.one;

        foreach (string t in textsToFit) {

			Vector2 bounds = label.GetPreferredValues(t, width, 0);

			maxBounds = Vector2.Max(maxBounds, bounds);
		}

        // The layout size is the largest measured text bounds plus the padding on each axis.
        GetComponent<LayoutElement>().preferredWidth = maxBounds.x + padding.horizontal;
        GetComponent<LayoutElement>().preferredHeight = maxBounds.y + padding.vertical;

        if (container)
        {
            container.Freeze();
        }
    }

    /// <summary>
    /// Sets the mood to NONE whatever it was before; the body and tail sprites are not changed
    /// here.
    /// </summary>
    public void ResetQTEFail()
    {
        QTEFail = false;
        mood = BubbleMood.NONE;
    }

	/// <summary>
	/// Grows and then shrinks back once, with Shrink clearing pulsing. It is skipped during a QTE,
	/// and while the bubble is locked, hovered, consumed or already pulsing.
	/// </summary>
	public void MissClicPulse()
	{
		if (pulsing || GameManager.Instance.inkManager.inQTE || choiceLocked || isHovered || consumed) return;

		Grow(() => { Shrink(); });

		pulsing = true;
	}
}
