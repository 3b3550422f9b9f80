/*
 * Parallax background. Every frame, each layer's material texture offset scrolls by xOffset times
 * the camera's horizontal velocity. The layer also moves vertically by yOffset times the vertical
 * velocity, limited above by cellPosition and below by floorPosition - 0.5. Offsets are wrapped
 * with % 1 at Start and after each frame's update so they stay within (-1, 1).
 */
using UnityEngine;

[System.Serializable]
public class BackgroundLayer
{
    public Transform layer;
    public Material material;
    public float xOffset;
    public float yOffset;
}

public class BackgroundController : MonoBehaviour
{
    /// <summary>
    /// Upper limit for a layer's local y; a layer that would pass it is snapped to this value.
    /// </summary>
    public float cellPosition;
    /// <summary>
    /// Lower limit is this value minus 0.5.
    /// </summary>
    public float floorPosition;
    public BackgroundLayer[] backgroundLayers;

    void Start()
    {
        for (int i = 0; i < backgroundLayers.Length; i++)
        {
            Vector3 mainTexture = backgroundLayers[i].material.mainTextureOffset;
            // Float % in C# keeps the sign, so an offset of -1.3 becomes -0.3 and 2.7 becomes 0.7.
            backgroundLayers[i].material.mainTextureOffset = new Vector3(mainTexture.x % 1, mainTexture.y % 1, mainTexture.z % 1);
        }
    }

    void Update()
    {
        for (int i = 0; i < backgroundLayers.Length; i++)
        {
            // Read from the CameraFollow singleton, which must exist before the first Update.
            var cameraVelocity = NB_Singleton<CameraFollow>.Instance.velocity;
            var textureOffset = backgroundLayers[i].material.mainTextureOffset;

            if(textureOffset.x > 10)
                backgroundLayers[i].material.mainTextureOffset = new Vector2(0 + backgroundLayers[i].xOffset * cameraVelocity.x, textureOffset.y);
            else
                backgroundLayers[i].material.mainTextureOffset = new Vector2(textureOffset.x + backgroundLayers[i].xOffset * cameraVelocity.x, textureOffset.y);

            var layerPosition = backgroundLayers[i].layer.localPosition;

            if(cameraVelocity.y > 0)
            {
                // The test adds only yOffset, not yOffset times velocity. Example: y = 2, yOffset
                // = 0.1, cellPosition = 3, velocity.y = 5 gives 2.1 < 3, so the new y is 2 + 0.5 =
                // 2.5.
                if(layerPosition.y + backgroundLayers[i].yOffset < cellPosition)
                    backgroundLayers[i].layer.localPosition = new Vector3(layerPosition.x, layerPosition.y + backgroundLayers[i].yOffset * cameraVelocity.y, layerPosition.z);
                else
                    backgroundLayers[i].layer.localPosition = new Vector3(layerPosition.x, cellPosition, layerPosition.z);
            }
            else
            {
                // Moving down or standing still uses the floor limit. A layer whose y + yOffset is
                // at or below floorPosition - 0.5 is pinned there.
                if(layerPosition.y + backgroundLayers[i].yOffset > floorPosition - .5f)
                    backgroundLayers[i].layer.localPosition = new Vector3(layerPosition.x, layerPosition.y + backgroundLayers[i].yOffset * cameraVelocity.y, layerPosition.z);
                else
                    backgroundLayers[i].layer.localPosition = new Vector3(layerPosition.x, floorPosition - .5f, layerPosition.z);
            }

            Vector3 mainTexture = backgroundLayers[i].material.mainTextureOffset;
            backgroundLayers[i].material.mainTextureOffset = new Vector3(mainTexture.x % 1, mainTexture.y % 1, mainTexture.z % 1);
        }
    }
}
