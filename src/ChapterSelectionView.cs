/*
 * Fills the chapter selection menu when it opens. Each scene flagged visibleInChapterSelection
 * takes the next ChapterSelectionEntry child in scenelist order. An entry is unlocked if its scene
 * is finished, the game is beaten or the selectAnyChapter setting is on, and leftover entries are
 * hidden.
 */
using UnityEngine;

public class ChapterSelectionView : UIView
{
    public override void OnEnter()
    {
        // Passing true also returns inactive children.
        ChapterSelectionEntry[] entries = transform.GetComponentsInChildren<ChapterSelectionEntry>(true);

        int sceneEntryCount = 0;
        foreach (SceneData scene in GameManager.Instance.scenelist)
        {
            if (scene.visibleInChapterSelection)
            {
                // Visible scenes beyond the number of entries are logged and skipped, so the array
                // is never indexed past its end.
                if (sceneEntryCount >= entries.Length)
                {
                    Debug.LogError("Cannot show scene \"" + scene.nameKey + "\" in the chapter selection menu, add more ChapterSelectionEntry");
                    continue;
                }

                ChapterSelectionEntry entry = entries[sceneEntryCount];
                sceneEntryCount++;

                entry.SetDataFromScene(scene);
                // scenesFinished is indexed by sceneID, so every visible scene's sceneID must be a
                // valid index.
                bool unlocked = OptionMenu.Instance.gameData.scenesFinished[scene.sceneID];
                unlocked |= OptionMenu.Instance.gameData.gameBeaten;
                unlocked |= OptionMenu.Instance.baseSettings.selectAnyChapter;
                entry.SetUnlocked(unlocked);
                // Moving each filled entry to the end leaves the filled entries in scenelist order
                // among their siblings.
                entry.transform.SetAsLastSibling();
            }
        }

        for (int i = sceneEntryCount; i < entries.Length; i++)
        {
            entries[i].gameObject.SetActive(false);
        }

        // entries[0] is selected even when no scene was visible, so at least one entry child is
        // required.
        defaultSelection = entries[0].gameObject;
        ForceSelection(defaultSelection);
    }

    public void Close()
    {
        GameManager.Instance.UI.GoToState("mainMenu");
        AudioManager.Instance.PlaySound(GameManager.Instance.UI.clicSFX);
    }

    public override void CancelHandler()
    {
        Close();
    }
}
