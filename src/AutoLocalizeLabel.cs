/*
 * Keeps a TextMeshPro label's text and font in step with the option menu. While enabled it listens
 * to OnOptionChanged. UpdateFont first reloads the localized text through UpdateLang, then picks
 * the font and size from the game data, using the parc font list and parc size when parcFont is
 * set. Both handlers read OptionMenu.Instance, so it must exist when they run.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AutoLocalizeLabel : MonoBehaviour
{
    /// <summary>
    /// Language read from the game data at the last UpdateLang; it starts as NONE and is only
    /// recorded here, never used for the lookup.
    /// </summary>
    [HideInInspector]
    public Wednesday.Localization.LANGUAGE currentLang = Wednesday.Localization.LANGUAGE.NONE;

    public TMP_Text label;
    public string textKey;
    public bool parcFont;

    public bool fixedSize;
    public int sizeFactor;

    public bool isTitle;

    void OnEnable()
    {
        OptionMenu.OnOptionChanged += UpdateLang;
        OptionMenu.OnOptionChanged += UpdateFont;
        // When the option menu is not yet available, the refresh is retried once after 0.01 s
        // through Invoke by method name, so renaming UpdateFont would break that retry.
        if (OptionMenu.Instance != null)
            UpdateFont();
        else
            Invoke("UpdateFont", 0.01f);

        if (parcFont && OptionMenu.Instance != null)
        {
            UpdateLang();
        }

    }

    void OnDisable()
    {
        OptionMenu.OnOptionChanged -= UpdateLang;
        OptionMenu.OnOptionChanged -= UpdateFont;
    }

    public void UpdateLang()
    {
        if (textKey == "")
            return;

        currentLang = (Wednesday.Localization.LANGUAGE)OptionMenu.Instance.gameData.language;
        label.text = Wednesday.Localization.Localization_Manager.Get_Text(textKey);
    }

    public void UpdateFont()
    {
        UpdateLang();
        if (parcFont)
        {
            if (label.font != OptionMenu.Instance.baseSettings.parcFonts[OptionMenu.Instance.gameData.currentParcFont])
                label.font = OptionMenu.Instance.baseSettings.parcFonts[OptionMenu.Instance.gameData.currentParcFont];
            if (label.fontSize != OptionMenu.Instance.gameData.parcFontSize)
            {
                if (!fixedSize)
                {
                    // Each sizeFactor step adds 8 points: a base size of 24 with sizeFactor 2
                    // gives 40.
                    float fontBoost = sizeFactor * 8;
                    label.fontSize = OptionMenu.Instance.gameData.parcFontSize + fontBoost;
                }
            }
                
        }
        else
        {
            if (label.font != OptionMenu.Instance.baseSettings.fonts[OptionMenu.Instance.gameData.currentFont])
                label.font = OptionMenu.Instance.baseSettings.fonts[OptionMenu.Instance.gameData.currentFont];
            if (OptionMenu.Instance.gameData.currentFont == 0 && isTitle)
            {
                label.font = OptionMenu.Instance.baseSettings.stillHeroesTitle;
            }
            if (label.fontSize != OptionMenu.Instance.gameData.fontSize)
            {
                if (!fixedSize)
                {
                    float fontBoost = sizeFactor * 8;
                    label.fontSize = OptionMenu.Instance.gameData.fontSize + fontBoost;
                }
                    
            }
                
        }
         
    }
}
