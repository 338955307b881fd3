/*
 * Shows one chapter as a thumbnail in the selection menu and, on click, fades into it.
 * SetDataFromScene must run before SetUnlocked, which reads the stored scene's thumbnails.
 */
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
    /// <summary>
    /// False until SetUnlocked runs, so a fresh entry ignores clicks.
    /// </summary>
    private bool unlocked;

    public void SetDataFromScene(SceneData sceneData)
    {
        scene = sceneData;
        gameObject.SetActive(true);
        nameLabel.text = Localization_Manager.Get_Text(scene.nameKey);
    }

    public void SetUnlocked(bool isUnlocked)
    {
        unlocked = isUnlocked;
        thumbnail.sprite = unlocked ? scene.sceneThumbnail : scene.sceneThumbnailLocked;
        lockedIcon.SetActive(!unlocked);
    }

    // Wired to the entry's Button.
    public void OnClick()
    {
        // Ignoring clicks during a fade keeps a second click from starting another FadeToChapter.
        if (!unlocked || GameManager.Instance.UI.isFading)
        {
            return;
        }

        AudioManager.Instance.PlaySound(GameManager.Instance.UI.clicSFX);
        GameManager.Instance.fromParc = false;
        GameManager.Instance.FadeToChapter(scene.sceneID);
    }
}
