/*
 * Stores, as a ScriptableObject asset, the line keys the advisor can say, grouped under Inspector
 * headers by moment of the game, with the sprites and clips those lines pick by index. Most fields
 * are arrays of keys; whereToBuild and noMoney hold a single key.
 */
using UnityEngine;

// Les tirades de l'advisor : chaque ligne est une cle de localisation,
// le texte traduit peut finir par des params "#mood_1#sound_0#card#bgbubble"
public class AdvisorData : ScriptableObject
{
    /// <summary>
    /// The N of a line's mood_N or sound_N tag is an array index here, so reordering emotions or
    /// sounds changes which sprite or clip existing lines get.
    /// </summary>
    [Header("Visuals and sounds")]
    public Sprite[] emotions; // index = mood_N
    public AudioClip[] sounds; // index = sound_N
    public AudioClip IDCardSound;

    /// <summary>
    /// A new SaveData has currentDay 0, so a fresh save reads the first key here.
    /// </summary>
    [Header("Calendar")]
    public string[] dateKeys; // une cle par jour (gameData.currentDay)

    [Header("Tutorial")]
    public string[] introTutoSteps;
    public string[] buildTutoSteps;
    public string[] buildTutoSteps2;
    public string[] buildEndsTutoSteps;
    public string whereToBuild;
    public string[] triggerWarningTutoSteps;
    public string[] triggerWarningTutoPart2;
    public string[] tutoCamFail;
    public string[] tutoCamSucceed;
    public string[] tutoPause;
    public string[] tutoDecoBegin;
    public string[] tutoDecoClick;
    public string[] tutoDecoMenu;
    public string[] tutoCantBuy;

    [Header("Shop")]
    public string noMoney;
    public string[] decoTooExpensive;

    /// <summary>
    /// Each day has its own field rather than one nested array, so another day needs another field.
    /// </summary>
    [Header("Back to the parc, by day")]
    public string[] backToParcTutoSteps;
    public string[] attractionBuilt2;
    public string[] attractionBuilt3;
    public string[] attractionBuilt4;
    public string[] attractionBuilt5;
    public string[] attractionBuilt6;
    public string[] attractionBuilt7;
    public string[] attractionBuilt8;
    public string[] attractionBuilt9;
    public string[] attractionBuilt10;
    public string[] attractionBuilt11;
    public string[] attractionBuilt12;
    public string[] attractionBuilt13;
    public string[] attractionBuilt14;
    public string[] attractionBuilt15;
    public string[] attractionBuilt16;
    public string[] attractionBuilt17;
    public string[] attractionBuilt18;
    public string[] attractionBuilt19;
    public string[] attractionBuilt20;
    public string[] endDemoTxt;

    /// <summary>
    /// The candidates are attractionBuilt and its eight Alt variants.
    /// </summary>
    [Header("After a build (one picked at random)")]
    public string[] attractionBuilt;
    public string[] attractionBuiltAlt;
    public string[] attractionBuiltAlt2;
    public string[] attractionBuiltAlt3;
    public string[] attractionBuiltAlt4;
    public string[] attractionBuiltAlt5;
    public string[] attractionBuiltAlt6;
    public string[] attractionBuiltAlt7;
    public string[] attractionBuiltAlt8;

    [Header("Ending")]
    public string[] beforeGiovanniLines;
    public string[] beforeEndingScene;
    public string[] beforeEndingScenePart2;
    public string[] OrcoLastWords;
}
