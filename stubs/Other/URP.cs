// Stand-in for Unity's Universal Render Pipeline package (the URP is not rebuilt here): the values of the
// 2D pixel perfect camera, kept as set. The game names UnityEngine.Rendering.Universal only in a using line.
namespace UnityEngine.Experimental.Rendering.Universal
{
    public class PixelPerfectCamera : MonoBehaviour
    {
        public int assetsPPU = 100;
        public int refResolutionX = 320;
        public int refResolutionY = 180;
    }
}

namespace UnityEngine.Rendering.Universal
{
    internal static class NamespacePresent { }
}
