using System.Collections;
using TMPro;
using UnityEngine;
using Wednesday.Localization;

// L'aperçu de la vitesse du dialogue automatique, dans les réglages : une phrase reste affichée le temps
// que le texte automatique lui laisserait (GameManager.GetMessageDuration), puis la suivante, en boucle.
public class AutoSpeedPreview : MonoBehaviour
{
    public TextMeshProUGUI label;
    public string textKey;

    public void Show()
    {
        gameObject.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(PlayPreview());
    }

    IEnumerator PlayPreview()
    {
        while (true)
        {
            string line = Localization_Manager.Get_Text(textKey);
            label.text = line;
            yield return new WaitForSecondsRealtime(GameManager.Instance.GetMessageDuration(line));
            label.text = "";
            yield return new WaitForSecondsRealtime(OptionMenu.Instance.baseSettings.delayBetweenBubble);
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
