/*
 * Menu slot for one chapter: SetDataFromScene copies a scene's name key and ID into it and
 * refreshes the label, and selecting the slot raises OnSelected.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HistoryMenuChapterSlot : MonoBehaviour, ISelectHandler
{
    Button _button;
    public Button button
    {
        get
        {
            if (_button == null)
            {
                _button = GetComponent<Button>();
            }
            return _button;
        }
    }

    public int sceneID;

    public AutoLocalizeLabel label;

    public UnityEvent OnSelected;
    public void OnSelect(BaseEventData e)
    {
        if (OnSelected != null)
            OnSelected.Invoke();
    }

    public void SetDataFromScene(SceneData sceneData)
    {
        label.textKey = sceneData.nameKey;
        // UpdateFont also reloads the text, so the new key shows at once.
        label.UpdateFont();
        sceneID = sceneData.sceneID;
    }
}
