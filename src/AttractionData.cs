using UnityEngine;

public class AttractionData : ScriptableObject
{
    [Header("UI Informations")]
    public string nameKey;
    public string descriptionKey;
    public string typeKey;
    public string relationTypeKey;
    public string quoteKey;
    public Sprite image;
    public Sprite focusImage;
    [Range(1, 3)]
    public int dangerLevel = 1;

    [Header("Parc variables")]
    public RuntimeAnimatorController animator;
    public AudioClip[] sounds;

    public int price;
    public int attractionID;
    public int sceneID; // le souvenir (chapitre) joue quand on construit l'attraction
    public int slodId = -1; // slot ou l'attraction est deja construite au debut, -1 si aucun
}
