using UnityEngine;
using UnityEngine.UI;

// Le fond d'une bulle : un corps et une queue qui pointe vers celui qui parle.
public class CompositeBubble : MonoBehaviour
{
    [Header("Parts")]
    public Image body;
    public Image tail;
    // Tourne autour du centre de la bulle ; la queue est dessous (vers le bas quand l'angle vaut 0).
    public RectTransform tailPivot;

    private bool _hasTail = true;

    public RectTransform rectTransform
    {
        get { return (RectTransform)transform; }
    }

    public bool hasTail
    {
        get { return _hasTail; }
        set
        {
            _hasTail = value;
            if (tail != null)
            {
                tail.gameObject.SetActive(value && tail.sprite != null);
            }
        }
    }

    public Sprite bodySprite
    {
        get { return body != null ? body.sprite : null; }
        set
        {
            if (body != null)
            {
                body.sprite = value;
            }
        }
    }

    public Sprite tailSprite
    {
        get { return tail != null ? tail.sprite : null; }
        set
        {
            if (tail != null)
            {
                tail.sprite = value;
                tail.gameObject.SetActive(_hasTail && value != null);
            }
        }
    }

    // angle in degrees, from "down" towards the speaker (see TextBubble.UpdateTailAngle)
    public void SetRotation(float angle)
    {
        RectTransform pivot = tailPivot != null ? tailPivot : (tail != null ? tail.rectTransform : null);
        if (pivot == null)
        {
            return;
        }
        pivot.localRotation = Quaternion.Euler(0f, 0f, angle);
    }
}
