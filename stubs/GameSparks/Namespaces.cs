// Stand-in for GameSparks: src names these namespaces in using directives but uses none of their types.
namespace GameSparks.Api.Messages
{
    internal static class NamespaceMarker
    {
    }
}

namespace GameSparks.RT
{
    internal static class NamespaceMarker
    {
    }
}
