/*
 * Serializable record of a joint, its area and the area's size, plus a joined flag and an index.
 */
using UnityEngine;

namespace RC2
{
    [System.Serializable]
    public class JointPoint
    {
        public AreaJointController joint;
        public AreaController areaController;
        public float areaWidth;
        public float areaHeight;
        public bool isJoined;
        public int index;
    }
}
