// Stand-in for 2D Toolkit (tk2d): the sprite collection type that src/tk2dRuntime names; it holds nothing.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
}
