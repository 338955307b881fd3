// Stand-in for Unity's UI Toolkit (UnityEngine.UIElements; Unity is not rebuilt here).
// The game names the namespace only in a using line, so only the namespace exists.
namespace UnityEngine.UIElements
{
    internal static class NamespacePresent { }
}
