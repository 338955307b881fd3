/*
 * One row of the options menu. Clicking it applies its option through OptionMenu.ModifySetting.
 * While enabled, it redraws its font, value text and checkbox whenever any option changes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OptionMenuSlot : MonoBehaviour
{
    public Button SlotButton;

    public Image checkbox;

    public RectTransform rectTransform;
    public TextMeshProUGUI OptionValuePreview;
    public OptionList type;

    void OnEnable()
    {
        OptionMenu.OnOptionChanged += UpdateFont;
        UpdateFont();
    }

    void OnDisable()
    {
        OptionMenu.OnOptionChanged -= UpdateFont;
    }

    public void OnClick()
    {

        // Delete and default reset go through a confirm prompt with ModifySetting as its callback,
        // and every other type is applied at once. The click sound plays in all cases, before any
        // confirmation.
        if (type == OptionList.DELETE)
        {
            GameManager.Instance.UI.OpenConfirmPrompt("DeletePrompt", ModifySetting, null);
        }
        else if (type == OptionList.DEFAULT)
        {
            GameManager.Instance.UI.OpenConfirmPrompt("DefaultPrompt", ModifySetting, null);
        }
        else
        {
            ModifySetting();
        }

        AudioManager.Instance.PlaySound(GameManager.Instance.UI.clicSFX);
    }

    public void ModifySetting()
    {
        OptionMenu.Instance.ModifySetting(this);
    }

    public void UpdateValuePreview()
    {
        if (OptionValuePreview != null)
            OptionValuePreview.text = OptionMenu.Instance.GetOptionValueText(type);

        if (checkbox != null)
        {
            if (OptionMenu.Instance.GetOptionValue(type))
            {
                checkbox.sprite = GameManager.Instance.UI.settingsView.checkboxCheck;
            }
            else
            {
                checkbox.sprite = GameManager.Instance.UI.settingsView.checkboxUnchecked;
            }
        }
    }

    public void UpdateFont()
    {
        if(OptionValuePreview != null)
        {
            // The parc font choice is previewed in the parc font itself, and all other types use
            // the general font. The size always comes from the general font size.
            if(type == OptionList.PARCFONTID)
            {
                OptionValuePreview.font = OptionMenu.Instance.baseSettings.parcFonts[OptionMenu.Instance.gameData.currentParcFont];
            }
            else
            {
                OptionValuePreview.font = OptionMenu.Instance.baseSettings.fonts[OptionMenu.Instance.gameData.currentFont];
            }
            OptionValuePreview.fontSize = OptionMenu.Instance.gameData.fontSize;
        }
        // Runs last so the value text and checkbox are refreshed after each option change.
        UpdateValuePreview();
    }
}
