using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Wednesday.Localization;

// Une vignette du menu de sélection des chapitres.
public class ChapterSelectionEntry : MonoBehaviour
{
    public TextMeshProUGUI nameLabel;
    public Image thumbnail;
    public GameObject lockedIcon;

    private SceneData scene;
    private bool unlocked;

    public void SetDataFromScene(SceneData sceneData)
    {
        scene = sceneData;
        gameObject.SetActive(true);
        nameLabel.text = Localization_Manager.Get_Text(scene.nameKey);
        UpdateThumbnail();
    }

    public void SetUnlocked(bool isUnlocked)
    {
        unlocked = isUnlocked;
        UpdateThumbnail();
        if (lockedIcon != null)
        {
            lockedIcon.SetActive(!unlocked);
        }
    }

    private void UpdateThumbnail()
    {
        if (scene == null || thumbnail == null)
        {
            return;
        }
        thumbnail.sprite = unlocked ? scene.sceneThumbnail : scene.sceneThumbnailLocked;
    }

    // Wired to the entry's Button.
    public void OnClick()
    {
        if (scene == null || !unlocked || GameManager.Instance.UI.isFading)
        {
            return;
        }

        AudioManager.Instance.PlaySound(GameManager.Instance.UI.clicSFX);
        GameManager.Instance.fromParc = false;
        GameManager.Instance.FadeToChapter(scene.sceneID);
    }
}
