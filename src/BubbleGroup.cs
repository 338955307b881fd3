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

    public void Add(TextBubble bubble, int siblingIndex = -1)
    {
        bubble.container = this;
        bubble.transform.SetParent(transform, false);
        bubble.transform.localPosition = Vector3.zero;
        if (siblingIndex >= 0)
        {
            bubble.transform.SetSiblingIndex(siblingIndex);
            bubbles.Insert(siblingIndex, bubble);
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
        bubble.container = null;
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
    private void Arrange()
    {
        float total = -spacing;
        foreach (TextBubble bubble in bubbles)
        {
            if (bubble.gameObject.activeSelf)
            {
                total += HeightOf(bubble) + spacing;
            }
        }

        float y = total / 2f;
        foreach (TextBubble bubble in bubbles)
        {
            if (bubble.gameObject.activeSelf)
            {
                float height = HeightOf(bubble);
                bubble.transform.localPosition = new Vector3(0f, y - height / 2f, 0f);
                y -= height + spacing;
            }
        }
    }

    private float HeightOf(TextBubble bubble)
    {
        return bubble.GetComponent<LayoutElement>().preferredHeight;
    }
}
