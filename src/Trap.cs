/*
 * Enables its GameObject only while its x and y lie strictly inside the current camera area
 * bounds, and disables it otherwise.
 */
using UnityEngine;

public class Trap : MonoBehaviour
{
    protected virtual void Awake()
    {
        // The subscription lasts until OnDestroy, so a trap switched off here still receives the
        // next area change and can switch itself back on.
        EVENT.OnCurrentCameraAreaChanged += EVENT_OnCurrentCameraAreaChanged;
    }

    protected virtual void OnDestroy()
    {
        EVENT.OnCurrentCameraAreaChanged -= EVENT_OnCurrentCameraAreaChanged;
    }

    protected virtual void EVENT_OnCurrentCameraAreaChanged(Bounds bound)
    {
        var x = transform.position.x;
        var y = transform.position.y;

        var center = bound.center;
        var extents = bound.extents;

        if (x > center.x - extents.x && x < center.x + extents.x &&
            y > center.y - extents.y && y < center.y + extents.y)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
