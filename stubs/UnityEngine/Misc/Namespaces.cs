// Stand-in for the Unity engine: namespaces that app files import and take nothing from.
namespace UnityEngine.SceneManagement
{
    internal static class Placeholder
    {
    }
}

namespace UnityEngine.Playables
{
    internal static class Placeholder
    {
    }
}

namespace UnityEngine.Windows
{
    internal static class Placeholder
    {
    }
}
