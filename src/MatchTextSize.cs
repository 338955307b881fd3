/*
 * Every frame, sizes and places this RectTransform to follow the target text's RectTransform plus
 * padding, and collapses it to zero size while the target is inactive.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MatchTextSize : MonoBehaviour
{

    public TextMeshProUGUI target;

    public RectOffset padding;

    RectTransform _selfRT;
    public RectTransform selfRT
    {
        get
        {
            if (!_selfRT)
            {
                _selfRT = GetComponent<RectTransform>();
            }
            return _selfRT;
        }
    }

    RectTransform _targetRT;
    RectTransform targetRT
    {
        get
        {
            if (!_targetRT)
            {
                _targetRT = target.GetComponent<RectTransform>();
            }
            return _targetRT;
        }
    }

    /// <summary>
    /// Any value above -1 replaces the target's size on that axis; -1 follows the target.
    /// </summary>
    public float fixedWidth = -1f;
    public float fixedHeight = -1f;

    public void Update()
    {
        if (target == null)
        {
            return;
        }

        if (!target.isActiveAndEnabled)
        {
            selfRT.sizeDelta = Vector2.zero;
            return;
        }

        Vector2 newSize = new Vector2(fixedWidth > -1f ? fixedWidth : targetRT.sizeDelta.x, fixedHeight > -1f ? fixedHeight : targetRT.sizeDelta.y);

        newSize.x += padding.horizontal;
        newSize.y += padding.vertical;

        // Moves the center so each padding stays on its own side: left 4 and right 10 add 14 to
        // the width and shift it 3 to the right.
        Vector2 offset = new Vector2(padding.right - padding.left, padding.top - padding.bottom) * 0.5f;

        selfRT.sizeDelta = newSize;
        selfRT.anchoredPosition = targetRT.anchoredPosition + offset;
    }
}
