/*
 * A ScriptableObject asset holding one character's data: its name keys, the image layers that
 * VignetteView.ChangeCharacterImage picks by id, its bubble colours and its voice clips.
 */
using UnityEngine;

public class CharacterData : ScriptableObject
{
    [Header("Identity")]
    public string Name; // nom utilise dans les lignes ink ("Tim @ texte")
    public string nameKey;

    [Header("Images")]
    public Sprite[] charaLayers;
    public int firstImageID;

    [Header("Bubble colors")]
    public Color bubbleBGColor = Color.white;
    public Color bubbleBGHighlightColor = Color.white;
    public Color bubbleBGPressedColor = Color.white;
    public Color textColor = Color.black;

    [Header("Sounds")]
    public AudioClip[] voiceClips;
}
