// Stand-in for the NaughtyAttributes package (inspector attributes; the package is not rebuilt here).
// The game names the namespace only in using lines, so only the namespace exists.
namespace NaughtyAttributes
{
    internal static class NamespacePresent { }
}
