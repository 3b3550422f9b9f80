/*
 * Manages one level area: its joints, its 2D boundary box and its two generator components. Joints
 * can all be closed, sorted by distance from the area's origin, or opened as a random subset that
 * skips joints already open or facing excluded directions. Two areas' boundaries are compared with
 * an axis-aligned overlap test. Enemy and object creation run as coroutines on this component,
 * using generator references fetched in Start.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RC2
{
    public class AreaController : MonoBehaviour
    {
        public List<AreaJointController> joints = new List<AreaJointController>();
        public BoxCollider2D boundary;


        private AreaObjectGenerator _areaObjectGenerator;
        private AreaEnemyGenerator _areaEnemyGenerator;

        void Start()
        {
            this._areaObjectGenerator = GetComponent<AreaObjectGenerator>();
            this._areaEnemyGenerator = GetComponent<AreaEnemyGenerator>();
        }

        /// <summary>
        /// Opens up to count joints chosen in random order and returns only the ones it opened.
        /// count is first capped at the number of joints. Every candidate that is already open, or
        /// whose direction is in exceptions, raises count by one so the next candidate is tried
        /// instead. Example: four joints, count 2, first candidate already open: count becomes 3,
        /// candidates 1 and 2 open, and the loop stops at i = 3. When candidates run out, the
        /// result can be shorter than requested.
        /// </summary>
        public List<AreaJointController> ActiveRandomJoints(int count, bool deactiveAll, List<JointDirection> exceptions = null)
        {
            if(this.joints.Count < count)
            {
                count = this.joints.Count;
            }

            if(deactiveAll)
                this.DeactiveAllJoints();

            // Random list.
            var randomList = new List<AreaJointController>(this.joints);
            // The copy is what gets passed to Shuffle, so joints itself keeps its order.
            new System.Random().Shuffle(randomList);

            var result = new List<AreaJointController>();

            for (int i = 0; i < randomList.Count; i++)
            {
                if (i >= count)
                    break;

                if (!randomList[i].opened && (exceptions == null || !exceptions.Contains(randomList[i].direction)))
                {
                    randomList[i].Open();
                    result.Add(randomList[i]);
                }
                else
                {
                    count++;
                }
            }
            return result;
        }

        public List<AreaJointController> SortJoints()
        {
            // Orders joints by squared distance from the parent origin, which gives the same order
            // as plain distance without a square root. The field is replaced and that same list is
            // returned.
            this.joints = this.joints.OrderBy(m => m.transform.localPosition.sqrMagnitude).ToList();
            return this.joints;
        }

        internal void DeactiveAllJoints()
        {
            for (int i = 0; i < this.joints.Count; i++)
            {
                this.joints[i].Close();
            }
        }
        
        internal bool CheckOverlapWithAnother(AreaController another)
        {
            bool overlap = false;

            // Two boxes overlap only when their centers are closer than the sum of their
            // half-sizes on both x and y. The comparison is strict, so boxes that only touch do
            // not count. Example: centers at x 0 and 10 with extents 5 each give 10 < 10, which is
            // false.
            if (Mathf.Abs(another.boundary.bounds.center.x - this.boundary.bounds.center.x) < Mathf.Abs(another.boundary.bounds.extents.x + this.boundary.bounds.extents.x))
            {
                if (Mathf.Abs(another.boundary.bounds.center.y - this.boundary.bounds.center.y) < Mathf.Abs(another.boundary.bounds.extents.y + this.boundary.bounds.extents.y))
                {
                    overlap = true;
                }
            }
            return overlap;
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.yellow;
            // Extents times two gives the full box size that DrawWireCube expects.
            Gizmos.DrawWireCube(this.boundary.bounds.center, this.boundary.bounds.extents * 2);
        }

        /// <summary>
        /// Needs Start to have run first, since the generator references are fetched there. The
        /// coroutine runs on this component, so it stops if this object is deactivated or
        /// destroyed.
        /// </summary>
        internal void CreateEnemy()
        {
            StartCoroutine(_areaEnemyGenerator.IECreateEnemy());
        }

        internal void CreateObject()
        {
            StartCoroutine(_areaObjectGenerator.IECreateObject());
        }
    }
}
