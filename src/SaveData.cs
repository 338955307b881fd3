/*
 * Gathers every persisted setting, progress flag and carried-over ink value into one serializable
 * class. A new instance takes its values from the field initializers: stereo, fullscreen and
 * drag-and-drop on, font sizes 32 and 64, and empty progress arrays.
 */
using System;
using UnityEngine;

// Sauvegarde du joueur : reglages + progression, ecrite en JSON (JsonUtility) dans gamedata.json
[Serializable]
public class SaveData
{
    // Reglages (SetDefaultSettings)
    public float musicVolume;
    public float soundEffectVolume;
    public bool soundStereo = true;
    /// <summary>
    /// Localization_Manager.Get_Text reads column language + 1 of a row and falls back to column 1
    /// (English) when that cell is missing or empty; for example, 1 (FR) reads column 2.
    /// </summary>
    public int language; // index de Wednesday.Localization.LANGUAGE : 0 EN, 1 FR, 2 DE, 3 ES, 4 PT
    public int currentFont;
    public int currentParcFont;
    public int fontSize = 32;
    public int parcFontSize = 64;
    public float mouseSensitivity = 1f;
    public float ParcCursorSpeed = 500;
    public bool hideVisual;
    public bool dialogAuto;
    public int dialogAutoSpeed = 1;
    public bool fullscreen = true;
    public int currentResolution;
    public bool allowDragDrop = true;

    // Premier lancement / rappels
    public bool configInit;
    public bool dontshowreminder;
    public bool spoilerWarningSeenOnce;
    public bool tutoPauseSeen;
    public bool gameBeaten;

    // Chapitres
    public bool[] scenesSeen = new bool[0];
    public bool[] scenesFinished = new bool[0];
    public string[] historyChapter = new string[0];
    public int lastLaunchedScene;

    // Parc
    public bool parcInited;
    public int currentDay;
    public int money;
    public int numberOfAttraction;
    public int numberOfDecoration;
    public bool parcDestroyed;
    public int[] slotSave = new int[0];
    public bool[] attractionUnlockSave = new bool[0];
    public int[] decoSlotSave = new int[0];
    public bool[] decoUnlockSave = new bool[0];
    /// <summary>
    /// debrisID and debrisPosition start null on a new instance, while the other arrays here start
    /// empty.
    /// </summary>
    public string[] debrisID;
    public Vector3Int[] debrisPosition;
    public Vector3Int[] islandTiles = new Vector3Int[0];

    // Variables ink gardees d'un chapitre a l'autre
    public string PoupouName = "";
    public string PoupouTitle = "";
    /// <summary>
    /// Starts as the text "null", not a null reference, while the other strings here start empty.
    /// </summary>
    public string ReasonForWall = "null";
    public string timGrade = "";
    public string augustinGrade = "";
    public string angeloStory = "";
    public string paolinaValue = "";
    public bool paolinaSleep;
    public string paolinaReply = "";
}
