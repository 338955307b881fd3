/*
 * Shows a content warning with an optional spoiler extension. Open stores the keys and callback,
 * applies the saved font and size, shows the base text with the show-more button and scrolls to
 * the top. TryShowMore asks for confirmation only until the spoiler flag is saved. ShowMore
 * appends the extra text, and the scrollbar steps are recomputed after each text change. Close
 * pops the view and runs the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Wednesday.Localization;

public class ContentWarningView : UIView
{
    public TMPro.TextMeshProUGUI warningText;
    public AutoLocalizeLabel warningTitleLabel;
    public AutoLocalizeLabel nameLabel;
    public GameObject showMoreButton;
    public GameObject coloredLayer;
    public ScrollRect scrollRect;

    private string titleKey;
    private string contentKey;
    private string extraContentKey;
    private bool showMore;
    private Action OnCloseCallback;

    public void Open(string titleKey, string contentKey, string extraContentKey, Action onClose)
    {
        this.titleKey = titleKey;
        this.contentKey = contentKey;
        this.extraContentKey = extraContentKey;
        this.OnCloseCallback = onClose;

        // currentFont indexes the fonts array, so it must be in range for every label set here.
        nameLabel.label.font = OptionMenu.Instance.baseSettings.fonts[OptionMenu.Instance.gameData.currentFont];
        warningText.font = OptionMenu.Instance.baseSettings.fonts[OptionMenu.Instance.gameData.currentFont];
        warningTitleLabel.label.font = OptionMenu.Instance.baseSettings.fonts[OptionMenu.Instance.gameData.currentFont];
        warningText.fontSize = OptionMenu.Instance.gameData.fontSize;
        showMore = false;
        UpdateTexts();
        // showMore was just cleared, so the button is always shown on open.
        showMoreButton.SetActive(!showMore);
        // 1 is the top of a ScrollRect.
        scrollRect.verticalNormalizedPosition = 1;
        EnterView();
        // Runs after EnterView has activated the view and after UpdateTexts has set the text it
        // measures.
        RebuildScrollbarSteps();
    }

    public void TryShowMore()
    {
        if (OptionMenu.Instance.gameData.spoilerWarningSeenOnce)
        {
            ShowMore();
        }
        else
        {
            // ShowMore is the confirm callback, so the extra text appears only if the prompt is
            // confirmed.
            GameManager.Instance.UI.OpenConfirmPrompt("SpoilerWarning", ShowMore);
            AudioManager.Instance.PlaySound(GameManager.Instance.UI.clicSFX);
        }
    }

    public void ShowMore()
    {
        showMoreButton.SetActive(false);
        showMore = true;
        if (GameManager.usingGamepad)
        {
            ForceSelection(defaultSelection);
        }
        UpdateTexts();
        RebuildScrollbarSteps();
        // Set on both routes, so any later TryShowMore skips the prompt.
        OptionMenu.Instance.gameData.spoilerWarningSeenOnce = true;
    }

    private void RebuildScrollbarSteps()
    {
        // The text is rebuilt before its parent so the parent's layout uses the text's new size.
        LayoutRebuilder.ForceRebuildLayoutImmediate(warningText.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(warningText.transform.parent.GetComponent<RectTransform>());

        float contentHeight = scrollRect.content.rect.height;
        float viewportHeight = scrollRect.viewport.rect.height;
        // Five steps per viewport height, rounded up on the ratio: content 900 over viewport 400
        // gives 2.25 × 5 = 11.25, so 12 steps.
        scrollRect.verticalScrollbar.numberOfSteps = Mathf.CeilToInt(5 * (contentHeight / viewportHeight));
    }

    public void UpdateTexts()
    {
        nameLabel.textKey = titleKey;
        // An empty title key clears the visible text before UpdateLang runs.
        if (titleKey == "")
        {
            nameLabel.label.text = "";
        }
        nameLabel.UpdateLang();
        if (showMore)
        {
            // The extra text is appended directly with no separator.
            warningText.text = Localization_Manager.Get_Text(contentKey) + Localization_Manager.Get_Text(extraContentKey);
        }
        else
        {
            warningText.text = Localization_Manager.Get_Text(contentKey);
        }
    }

    public void Close()
    {
        // Close presses are ignored until the entry delay has set acceptInput.
        if (!acceptInput)
        {
            return;
        }
        ExitView();
        if (OnCloseCallback != null)
        {
            OnCloseCallback();
        }
        AudioManager.Instance.PlaySound(GameManager.Instance.UI.clicSFX);
    }

    public override void CancelHandler()
    {
        Close();
    }
}
