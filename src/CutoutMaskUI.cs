using UnityEngine;
using UnityEngine.UI;

public class CutoutMaskUI : Image
{
    // When the mask is enabled, it needs to replace the "input" material with its own special material that has an appropriate
    // stencil setting set.
    public override Material materialForRendering
    {
        get
        {
            Material result = new Material(base.materialForRendering);
            // Comparison function for the mask is "NotEqual".
            result.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.NotEqual);
            return result;
        }
    }
}
