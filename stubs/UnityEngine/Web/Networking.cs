// Stand-in for the Unity engine (UnityEngine.Networking): app files import it and take nothing from it.
namespace UnityEngine.Networking
{
    internal static class Placeholder
    {
    }
}
