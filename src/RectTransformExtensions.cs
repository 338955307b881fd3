/*
 * Compares RectTransforms in world space. Each one is turned into an axis-aligned world Rect, and
 * Rect.Overlaps tests the pair, with allowInverse passed through for negative sizes.
 */
using UnityEngine;

public static class RectTransformExtensions
{
	public static bool Overlaps (this RectTransform a, RectTransform b)
	{
		return a.WorldRect().Overlaps(b.WorldRect());
	}
	
	public static bool Overlaps (this RectTransform a, RectTransform b, bool allowInverse)
	{
		return a.WorldRect().Overlaps(b.WorldRect(), allowInverse);
	}
	
	/// <summary>
	/// Size is scaled by lossyScale and centred on the world position of the local rect centre, so
	/// rotation is ignored. Example: a 100x50 rect at scale 2 centred at (10,10) gives x=-90,
	/// y=-40, w=200, h=100.
	/// </summary>
	public static Rect WorldRect(this RectTransform rectTransform)
	{
		Vector2 size = rectTransform.rect.size;
		Vector2 pivot = rectTransform.pivot;
		float rectTransformWidth = size.x * rectTransform.lossyScale.x;
		float rectTransformHeight = size.y * rectTransform.lossyScale.y;
		
		Vector3 position = rectTransform.TransformPoint(rectTransform.rect.center);
		
		float x = position.x - rectTransformWidth * 0.5f;
		float y = position.y - rectTransformHeight * 0.5f;
		
		Rect rect = new Rect(x, y, rectTransformWidth, rectTransformHeight);
		return rect;
	}
}
