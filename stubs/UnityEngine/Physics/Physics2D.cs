// Stand-in for UnityEngine 2D physics: the queries the scripts call and the step the engine runs.
namespace UnityEngine
{
    public static partial class Physics2D
    {
        internal static void Simulate(float dt)
        {
        }
    }
}
