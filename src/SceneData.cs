/*
 * Holds the data for one story scene: localization keys, artwork, the ink story asset, characters,
 * audio, unlock prerequisites, and flags for final scenes and chapter selection.
 */
using UnityEngine;

public class SceneData : ScriptableObject
{
    public int sceneID;
    public string nameKey;
    public string descriptionKey;
    public Sprite sceneIcon;
    public Sprite sceneThumbnail;
    public Sprite sceneThumbnailLocked;
    public Sprite backgroundLayer;
    public TextAsset inkAsset;
    /// <summary>
    /// TextBubble.InitBubble takes characters[0] for the colours of bubbles with no speaker, so
    /// this array must not be empty for scenes that show such bubbles.
    /// </summary>
    public CharacterData[] characters;
    public int[] sceneUnlockedAfter;
    public AudioClip[] music;
    public AudioClip[] ambientSounds;
    public AudioClip[] soundEffects;
    public AudioClip choiceBranchSound;
    public Vector3[] specialPositions;
    public bool useLocalization;
    public string triggerWarningKey;
    public string triggerWarningExtendedKey;
    public Sprite[] scrollingBackgroundSprites;
    public bool preFinalScene;
    public bool isFinalScene;
    public bool visibleInChapterSelection;

    [Header ("Scene qui s'enchaine comme feu de l'amour / paolina")]
    public int followUpScene=-1;
}
