// Stand-in for the tweening library: Tools_Pick imports its namespace and calls nothing from it.
namespace DG.Tweening
{
}
