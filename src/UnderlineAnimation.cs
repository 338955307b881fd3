/*
 * Animates an underline image's fill toward 1 when its object is selected and back to 0 when it is
 * deselected, with pointer hover routed through selection. Tweens ignore time scale, so the effect
 * also plays while time scale is zero.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UnderlineAnimation : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler
{
    public Image underlineImage;
    public AudioClip hoverSound;
    float animationDuration = 0.15f;

    float thicknessRatio = 0.125f;
    float yOffsetRatio = -0.046875f;

    RectTransform _underlineRT;
    RectTransform underlineRT
    {
        get
        {
            if (_underlineRT == null)
            {
                _underlineRT = underlineImage.GetComponent<RectTransform>();
            }
            return _underlineRT;
        }
    }

    private EventTrigger eventTrigger;

    public TextMeshProUGUI matchFontSize;

    public void OnEnable()
    {
        UpdateFill(0f);
    }

    public void OnPointerEnter(PointerEventData e)
    {
        // Hover asks the top view to select this object instead of animating here.
        UIView.topView.ForceSelection(gameObject);
    }

    public void OnPointerExit(PointerEventData e)
    {
        if (Cursor.lockState != CursorLockMode.Locked)
            OnDeselect(e);
    }

    public void OnSelect(BaseEventData e)
    {
        if (matchFontSize != null && underlineRT != null)
        {
            // Thickness and offset follow the matched font size: at 32 points the line is 4 units
            // thick and sits 1.5 units lower.
            underlineRT.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, matchFontSize.fontSize * thicknessRatio);
            underlineRT.anchoredPosition = new Vector3(0, matchFontSize.fontSize * yOffsetRatio, 0);
        }

        LeanTween.cancel(gameObject);
        // Cancelling first stops an unfinished tween from fighting this one. The duration scales
        // with the distance left: from a fill of 0.4 it takes 0.6 × 0.15 = 0.09 s.
        LeanTween.value(gameObject, UpdateFill, underlineImage.fillAmount, 1f, (1 - underlineImage.fillAmount) * animationDuration).setIgnoreTimeScale(true);
        if (hoverSound != null)
        {
            AudioManager.Instance.PlaySound(hoverSound);
        }
    }

    public void OnDeselect(BaseEventData e)
    {
        LeanTween.cancel(gameObject);
        LeanTween.value(gameObject, UpdateFill, underlineImage.fillAmount, 0f, underlineImage.fillAmount * animationDuration).setIgnoreTimeScale(true);
    }

    public void UpdateFill(float value)
    {
        if(underlineImage == null)
        {
            return;
        }

        // Fill amount only works on Filled images, so other image types are logged and left
        // unchanged.
        if (underlineImage.type != Image.Type.Filled)
        {
            Debug.LogError("UnderlineAnimation requires the underline image type to be \"Filled\" in order to animate it");
            return;
        }

        underlineImage.fillAmount = value;
    }
}
