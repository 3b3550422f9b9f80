/*
 * Shows the object only while its current position lies strictly inside the camera area from the
 * camera-area event, and hides it otherwise. It listens from Awake until destruction.
 */
using UnityEngine;

public class OneSidePlatform : MonoBehaviour {
    protected virtual void Awake() {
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
        var center = (Vector2)bound.center;
        var extent = (Vector2)bound.extents;
        // A position exactly on the area's edge counts as outside.
        if (x > center.x - extent.x && x < center.x + extent.x && y > center.y - extent.y && y < center.y + extent.y)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
