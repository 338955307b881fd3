/*
 * Stores default option values, font tables, build-specific flags and general timing and economy
 * values as one ScriptableObject asset.
 */
using UnityEngine;
using Wednesday.Localization;
using TMPro;

public class SettingsData : ScriptableObject
{
    [Header("Option Init settings")]
    public bool hideVisual;
    /// <summary>
    /// TextBubble.UpdateBubbleWidth maps sizes 24 to 64 in steps of 8 to a maximum bubble width;
    /// any other size gets 750.
    /// </summary>
    [Range(16, 64)]
    public int fontSize = 32;
    [Range(16, 64)]
    public int parcFontSize = 64;
    public int maxFontSize = 64;

    [Range(0.1f, 3f)]
    public float mouseSensitivity = 1f;
    public float ParcCursorSpeed=500;
    public bool fullscreen = true;
    public bool soundStereo = true;
    public int dialogAutoSpeed = 1;

    /// <summary>
    /// Index into fonts; TextBubble.UpdateFontSettings looks up fonts and parcFonts by a current
    /// index, so that index must stay within the array.
    /// </summary>
    public int currentFont;
    public int currentParcFont;
    public LANGUAGE language;
    [Range(0f, 1f)]
    public float musicVolume;
    [Range(0f, 1f)]
    public float sfxVolume;
    public int currentResolution;
    public bool dialogAuto;
    public float[] MinimumSentanceTime;
    public float[] timePerLetter;
    public bool hideCheatOption;
    public TMP_FontAsset[] fonts;
    public TMP_FontAsset[] parcFonts;
    public TMP_FontAsset stillHeroesTitle;

    public bool festimode = false;
    public bool selectAnyChapter = false;
    public bool hideSplashScreen = false;
    public bool isSteamDemo = false;
    public bool hideArte = false;

    [Header("General settings")]
    public float delayBetweenBubble = 0.5f;
    public float musicFadingTime = 1;
    public int startMoney = 5;
    public int minuteOfInactivity = 5;
    public bool allowSkipOrco = true;
    public float blinkSpeed = 0.2f;
}
