using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An empty graphic that doesn't draw anything.  Can be used as a Mask, for example.
/// </summary>
public class NonDrawingGraphic : Graphic
{
    /// <summary>
    /// Both overrides are empty, so changes never trigger a rebuild. The mesh stays empty while the
    /// graphic can still serve as a mask.
    /// </summary>
    public override void SetMaterialDirty() { }
    public override void SetVerticesDirty() { }

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();
    }
}
