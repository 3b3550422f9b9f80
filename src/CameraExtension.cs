/*
 * Gives an orthographic camera's visible world area as Bounds centred on it. Height is twice
 * orthographicSize, and width is height times the screen aspect ratio.
 */
using UnityEngine;

public static class CameraExtension
{
    public static Bounds OrthographicBounds(this Camera camera)
    {
        float screenAspect = (float)Screen.width / (float)Screen.height;
        float cameraHeight = camera.orthographicSize * 2;
        return new Bounds(camera.transform.position, new Vector3(cameraHeight * screenAspect, cameraHeight, 0));
    }
}
