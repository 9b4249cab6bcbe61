// Stand-in for the Unity engine's UnityEngine.UI namespace. The scripts only write
// "using UnityEngine.UI;" and use nothing from it: this one empty type exists so that the
// namespace resolves.
namespace UnityEngine.UI
{
    public static class Placeholder
    {
    }
}
