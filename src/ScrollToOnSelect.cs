/*
 * When a list item is selected with a gamepad, scrolls the parent ScrollRect so the item is
 * centred in the viewport. The item's offset is rebuilt by summing the heights of the active
 * siblings before it and the layout group's padding and spacing. That offset is then converted to
 * a normalized scroll position.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollToOnSelect : MonoBehaviour, ISelectHandler
{
	private ScrollRect parentScrollRect;
	private VerticalLayoutGroup parentLayoutGroup;

	public void Start()
	{
		parentScrollRect = GetComponentInParent<ScrollRect>();
		parentLayoutGroup = GetComponentInParent<VerticalLayoutGroup>();
	}
	
	public void OnSelect(BaseEventData e)
	{
		if (parentScrollRect == null)
		{
			return;
		}

		if (!GameManager.usingGamepad)
        {
			return;
        }


		// This is the scrollable distance; zero or less means the content already fits and nothing
		// is scrolled.
		float contentSize = (parentScrollRect.content.rect.height - parentScrollRect.viewport.rect.height);
		if (contentSize <= 0f)
		{
			return;
		}
		
		float buttonPosition = 0f;

		buttonPosition += parentLayoutGroup.padding.top;

		// Assumes the siblings are stacked by the parent VerticalLayoutGroup, so each active
		// earlier sibling adds its height plus one spacing.
		foreach (Transform child in transform.parent)
		{
            if (child.gameObject.activeSelf)
            {
				if (child == this.transform)
				{
					break;
				}
				buttonPosition += child.GetComponent<RectTransform>().rect.height;
				buttonPosition += parentLayoutGroup.spacing;
			}
		}
		// Subtracting half the viewport makes the target the viewport's centre rather than its
		// top.
		buttonPosition -= (parentScrollRect.viewport.rect.height / 2f);

		// Example: content 1000 and viewport 400 give contentSize 600. An item offset of 500 minus
		// 200 gives 300, so the position is 1 - 300/600 = 0.5.
		parentScrollRect.verticalNormalizedPosition = 1f - (buttonPosition / contentSize);
	}
}
