/*
 * Describes one kind of debris as a ScriptableObject asset: its look, type and movement, spawn
 * chance and values, and what an interaction with it does.
 */
using UnityEngine;

public class DebrisData : ScriptableObject
{
    [Header("UI Informations")]
    public string NameKey;
    public string[] messageKeys;
    public Sprite image;
    public Sprite[] variousAppearances;
    public Sprite afterClicImage;
    public Color customColor = Color.white;
    public Vector2 customColiderSize;

    [Header("Parc variables")]
    public DebrisType type;
    public MoveType moveType;
    public RuntimeAnimatorController animator;
    public AudioClip[] soundEffects;
    public GameObject deleteFX;
    public float percentageSpawn = 10;
    public float speed;
    public int bonusValue;
    public int satisfactionValue;

    [Header("Interaction")]
    public bool hasInteraction = true;
    public bool deleteOnInteract = true;
    public bool leaveScreenBeforeDelete;
    public bool waitForEndOfAnimBeforeDelete;
    public float interactTime;
    public float delayedDestroyTime;
    public float autoDestroyTime;
}
