/*
 * Holds the editor-set values for one park decoration: text keys and sprite for the UI, its
 * animation, sounds, rarity, price and ID.
 */
using UnityEngine;

public class DecoData : ScriptableObject
{
    [Header("UI Informations")]
    public string nameKey;
    public string descriptionKey;
    public Sprite image;

    [Header("Parc variables")]
    public RuntimeAnimatorController animator;
    public AudioClip[] sounds;

    public Rarity rarity;
    public int price;
    public int decoID;

    public int dayUnlockID = 4;
}
