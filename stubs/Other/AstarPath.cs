// Stand-in for the A* Pathfinding Project package (AstarPath, namespace Pathfinding); the package is not rebuilt here.
// No graph is built: Scan only counts the scans.

public class AstarPath : UnityEngine.MonoBehaviour
{
    public static AstarPath active { get; private set; }

    [System.NonSerialized] public int scanCount;

    void Awake() { active = this; }
    void OnDestroy() { if (ReferenceEquals(active, this)) active = null; }

    public void Scan() { scanCount++; }
}

namespace Pathfinding
{
    internal static class NamespacePresent { }
}
