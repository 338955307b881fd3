// Stand-in for the A* Pathfinding Project package (AstarPath, namespace Pathfinding); the package is not rebuilt here.
// No graph is built: Scan does nothing.

public class AstarPath : UnityEngine.MonoBehaviour
{
    public static AstarPath active { get; private set; }

    void Awake() { active = this; }
    void OnDestroy() { if (ReferenceEquals(active, this)) active = null; }

    public void Scan() { }
}

namespace Pathfinding
{
    internal static class NamespacePresent { }
}
