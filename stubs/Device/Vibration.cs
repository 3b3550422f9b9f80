// Stand-in for the device's vibration plugin: prints the call.
public static class Vibration
{
    public static void Vibrate(long milliseconds)
    {
        UnityEngine.Debug.Log("[device] vibrate " + milliseconds + " ms");
    }
}
