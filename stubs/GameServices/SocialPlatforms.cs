// Stand-in for Unity's social platforms: src names the namespace UnityEngine.SocialPlatforms but uses none of its types.
namespace UnityEngine.SocialPlatforms
{
    internal static class NamespaceMarker
    {
    }
}
