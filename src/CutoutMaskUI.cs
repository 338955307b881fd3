using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An Image whose rendering material uses a NotEqual stencil test, so it draws only where the
/// stencil does not match the mask's value.
/// </summary>
public class CutoutMaskUI : Image
{
    // One material for rendering, made anew only when the input material changes.
    private Material cutoutMaterial;
    private Material cutoutBaseMaterial;

    // When the mask is enabled, it needs to replace the "input" material with its own special material that has an appropriate
    // stencil setting set.
    public override Material materialForRendering
    {
        get
        {
            Material baseMaterial = base.materialForRendering;
            // The copy is rebuilt only when the base material changes, so the stencil edit is not
            // redone every frame. The previous copy is destroyed before it is replaced.
            if (cutoutMaterial == null || cutoutBaseMaterial != baseMaterial)
            {
                Destroy(cutoutMaterial);
                cutoutBaseMaterial = baseMaterial;
                cutoutMaterial = new Material(baseMaterial);
                // Comparison function for the mask is "NotEqual".
                cutoutMaterial.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.NotEqual);
            }
            return cutoutMaterial;
        }
    }
}
