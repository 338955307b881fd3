// Namespaces only named in using lines of the game (InkManager): empty here.
namespace Wednesday.Debugging
{
}

namespace UI.Dialogs
{
}
