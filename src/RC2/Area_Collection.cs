/*
 * Gives global access to a single area collection asset, loaded from Resources on first use and
 * cached in a static field. Its list of area entries can be filtered by area type and by whether
 * the area prefab's AreaController has a joint facing a given direction. Each entry wraps an area
 * prefab with an id, name, type and size. It exposes the prefab's transform, positions and
 * controller, and looks the controller up once, then caches it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RC2
{
    public class AreaCollection : ScriptableObject
    {
        private static AreaCollection _Instance;
        public static AreaCollection Instance
        {
            get
            {
                // A missing asset leaves the field null, so the load is retried on every access
                // until the asset is found.
                if (_Instance == null)
                {
                    _Instance = Resources.Load("Collections/AreaCollection") as AreaCollection;
                }
                return _Instance;
            }
        }

		/// <summary>
		/// Entries are searched in list order, so selection results keep this order.
		/// </summary>
		public List<AreaEntity> areaEntities;

        /// <summary>
        /// Get all area has joint with JointDirection.
        /// </summary>
        /// <param name="direction">Joint direction need to find</param>
        /// <param name="type">Area type need to find</param>
        /// <returns></returns> AreaEntity List contain condition
        public List<AreaEntity> SelectAreaByJointDirection(JointDirection direction, AreaType type)
        {
            List<AreaEntity> result = new List<AreaEntity>();

            for (int i = 0; i < this.areaEntities.Count; i++)
            {
                if (this.areaEntities[i].areaType != type)
                    continue;

                // The component is read from the stored prefab on every call rather than cached.
                // Each matching entry is added only once, because the break stops scanning its
                // remaining joints after the first hit.
                var controller = this.areaEntities[i].area.GetComponent<AreaController>();
                var joints = controller.joints;
                for (int j = 0; j < joints.Count; j++)
                {
                    if (joints[j].direction == direction)
                    {
                        result.Add(this.areaEntities[i]);
                        break;
                    }
                }
            }
            return result;
        }
    }

    [System.Serializable]
    public class AreaEntity
    {
        [Header("Base properties")]
        public string id = string.Empty;
        public string name = string.Empty;

        public AreaType areaType;
        public GameObject area;
        public float width;
        public float height;

        /// <summary>
        /// Cached on the first access of areaController. The copy constructor does not copy it, so
        /// a copy looks the controller up again.
        /// </summary>
        private AreaController _areaController;
        public AreaController areaController
        {
            get
            {
                if (_areaController == null)
                {
                    _areaController = area.GetComponent<AreaController>();
                }
                return _areaController;
            }
        }

        public Transform transform
        {
            get
            {
                return area.transform;
            }
        }

        public Vector3 position
        {
            get
            {
                return area.transform.position;
            }
        }

        public Vector3 localPosition
        {
            get
            {
                return area.transform.localPosition;
            }
        }

        public AreaEntity()
        {

        }

        public AreaEntity(AreaEntity entity)
        {
            this.id = entity.id;
            this.name = entity.name;
            this.areaType = entity.areaType;
            // Copies the reference, so both entries point at the same GameObject.
            this.area = entity.area;
            this.width = entity.width;
            this.height = entity.height;
        }
    }
}
