using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The camera areas of a level: the bounds of the "Area Boundary" boxes, gathered on first use.
/// The list is kept, so an index stays the same area for the whole level.
/// </summary>
public class CameraAreas : NB_Singleton<CameraAreas>
{
    List<Bounds> _areas;

    internal List<Bounds> GetAreas()
    {
        if (_areas == null)
        {
            _areas = new List<Bounds>();
            var areaBorder = GameObject.FindGameObjectsWithTag(Tag.AREA_BOUNDAY);
            for (int i = 0; i < areaBorder.Length; i++)
            {
                _areas.Add(areaBorder[i].GetComponent<BoxCollider2D>().bounds);
            }
        }
        return _areas;
    }

    internal Bounds GetArea(int index)
    {
        return GetAreas()[index];
    }
}
