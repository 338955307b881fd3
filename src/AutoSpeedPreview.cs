using UnityEngine;

// L'aperçu de la vitesse du dialogue automatique, dans les réglages.
public class AutoSpeedPreview : MonoBehaviour
{
    public void Hide()
    {
        StopAllCoroutines();
        CancelInvoke();
        gameObject.SetActive(false);
    }
}
