using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Un groupe de bulles posé au même endroit de la vignette : les bulles y sont empilées de haut en bas.
// Freeze fige la disposition (pendant qu'une bulle s'anime ou change de taille), Unfreeze la relâche.
public class BubbleGroup : MonoBehaviour
{
    public float spacing = 20f;

    [HideInInspector]
    public List<TextBubble> bubbles = new List<TextBubble>();

    private bool frozen = false;

    public RectTransform rectTransform
    {
        get { return (RectTransform)transform; }
    }

    public bool isFrozen
    {
        get { return frozen; }
    }

    public void Add(TextBubble bubble, int siblingIndex = -1)
    {
        bubble.container = this;
        bubble.transform.SetParent(transform, false);
        bubble.transform.localPosition = Vector3.zero;
        if (siblingIndex >= 0)
        {
            bubble.transform.SetSiblingIndex(siblingIndex);
            bubbles.Insert(Mathf.Min(siblingIndex, bubbles.Count), bubble);
        }
        else
        {
            bubbles.Add(bubble);
        }
        Arrange();
    }

    public void Remove(TextBubble bubble)
    {
        bubbles.Remove(bubble);
        if (bubble != null && bubble.container == this)
        {
            bubble.container = null;
        }
        Arrange();
    }

    public void Freeze()
    {
        Arrange();
        frozen = true;
    }

    public void Unfreeze()
    {
        frozen = false;
    }

    private void LateUpdate()
    {
        if (!frozen)
        {
            Arrange();
        }
    }

    // Empile les bulles, centrées sur le groupe, dans l'ordre de la liste (pas celui des enfants : une bulle survolée
    // passe devant les autres sans changer de place).
    public void Arrange()
    {
        List<RectTransform> children = new List<RectTransform>();
        List<float> heights = new List<float>();
        float total = 0f;

        foreach (TextBubble bubble in bubbles)
        {
            if (bubble == null || !bubble.gameObject.activeSelf)
            {
                continue;
            }
            RectTransform child = (RectTransform)bubble.transform;
            float height = HeightOf(child);
            children.Add(child);
            heights.Add(height);
            total += height;
        }
        if (children.Count == 0)
        {
            return;
        }
        total += spacing * (children.Count - 1);

        float y = total / 2f;
        for (int i = 0; i < children.Count; i++)
        {
            children[i].localPosition = new Vector3(0f, y - heights[i] / 2f, 0f);
            y -= heights[i] + spacing;
        }
    }

    private float HeightOf(RectTransform child)
    {
        LayoutElement element = child.GetComponent<LayoutElement>();
        if (element != null && element.preferredHeight > 0)
        {
            return element.preferredHeight;
        }
        return child.rect.height;
    }
}
