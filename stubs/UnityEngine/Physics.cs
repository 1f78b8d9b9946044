// Stand-in for the Unity engine's physics (headless): collider overlap and ray tests on bounds, no dynamics.
namespace UnityEngine
{
    public static class Physics
    {
        internal static void Step() { }
    }
}
