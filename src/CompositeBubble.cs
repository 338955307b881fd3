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

    public RectTransform rectTransform
    {
        get { return (RectTransform)transform; }
    }

    public bool hasTail
    {
        set { tail.gameObject.SetActive(value); }
    }

    public Sprite bodySprite
    {
        set { body.sprite = value; }
    }

    public Sprite tailSprite
    {
        set { tail.sprite = value; }
    }

    // angle in degrees, from "down" towards the speaker (see TextBubble.UpdateTailAngle)
    public void SetRotation(float angle)
    {
        tailPivot.localRotation = Quaternion.Euler(0f, 0f, angle);
    }
}
