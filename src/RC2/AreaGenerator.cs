/*
 * Builds a level by chaining room prefabs at their doorways, placing one room per frame from a
 * coroutine. GenerateAreas places a start room, attaches normal rooms with occasional quest rooms,
 * then one end room, and seals the doorways left unused. Each attachment takes the oldest free
 * JointPoint, picks a shuffled template with a doorway facing back, lines both doorways up and
 * rejects the room if it overlaps any placed room. Rejected instances are hidden and reused before
 * a new copy is made. None of the three lists is cleared here, so a second run adds to the first
 * one's data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RC2
{
    public class AreaGenerator : NB_Singleton<AreaGenerator>
    {
        /// <summary>
        /// Target count of normal rooms; fewer are placed if GenerateAreaRandomly fails first.
        /// </summary>
        public int normalAreaNumber;
        /// <summary>
        /// Upper limit on quest rooms; each is tried only after a passing roll, so fewer may be
        /// placed.
        /// </summary>
        public int questAreaNumber;
        /// <summary>
        /// Every recorded doorway, joined or not; isJoined false marks one still available for
        /// attachment, and those are sealed at the end.
        /// </summary>
        [SerializeField]
        private List<JointPoint> _allJoints = new List<JointPoint>();
        /// <summary>
        /// Placed rooms, used for overlap tests, per-type counts and the numeric suffix in instance
        /// names.
        /// </summary>
        [SerializeField]
        private List<AreaEntity> _validAreas = new List<AreaEntity>();
        /// <summary>
        /// Rejected instances, kept inactive so GenerateAreaRandomly can reuse them instead of
        /// instantiating again.
        /// </summary>
        [SerializeField]
        private List<AreaEntity> _invalidAreas = new List<AreaEntity>();

        /// <summary>
        /// Empty; generation runs only when another component starts GenerateAreas, as Syncer does.
        /// </summary>
        void Start()
        {

        }

        /// <summary>
        /// Yields one frame after each placement step. The end room is added only after
        /// normalAreaNumber normal rooms are placed or no further normal room fits, and remaining
        /// doorways are sealed only after that.
        /// </summary>
        internal IEnumerator GenerateAreas()
        {
            GenerateStartArea(AreaType.START_AREA);
            yield return null;
            // The count is recomputed by scanning _validAreas on every pass, and only normal rooms
            // count toward the target.
            while (_validAreas.FindAll(m => m.areaType == AreaType.NORMAL_AREA).Count < normalAreaNumber)
            {
                // A false result means no free joint, or no template of this type facing the first
                // free joint; the loop then stops and the end room is still attempted.
                if (!GenerateAreaRandomly(AreaType.NORMAL_AREA))
                    break;
                yield return null;

                // Random.Range with ints excludes the upper bound, so roll is 0..99. Only 81..99
                // pass, which gives about a 19% chance per normal room to try a quest room.
                int roll = Random.Range(0, 100);
                if (roll > 80)
                {
                    // The quest placement result is ignored, so a quest room that does not fit
                    // neither stops the loop nor is retried.
                    if (_validAreas.FindAll(m => m.areaType == AreaType.QUEST_AREA).Count < questAreaNumber)
                    {
                        GenerateAreaRandomly(AreaType.QUEST_AREA);
                        yield return null;
                    }
                }
            }
            // Its result is ignored too; with no free joint left the level ends without an end
            // room.
            GenerateAreaRandomly(AreaType.END_AREA);
            yield return null;

            // Runs last, so the doorways used by the end room are already marked joined and stay
            // open.
            CloseAllRemainingJoints();
            yield return null;
        }

        /// <summary>
        /// Instantiates one random template of the given type and records the doorways opened on it
        /// as free joints; with no template of that type, areas[0] throws.
        /// </summary>
        private void GenerateStartArea(AreaType type)
        {
            List<AreaEntity> areas = AreaCollection.Instance.areaEntities.FindAll(m => m.areaType == type);
            RandomExtension.Shuffle(new System.Random(), areas);
            int index = 0;
            var area = Instantiate(areas[index].area);
            AreaEntity liveArea = DuplicateAreaDataToLive(areas[index], area.gameObject);
            // One doorway is requested here; each doorway returned becomes a free JointPoint
            // below.
            List<AreaJointController> joints = liveArea.areaController.ActiveRandomJoints(1, true, null);

            // The suffix is _validAreas.Count before the add, so the first room's name ends in _0.
            area.name = string.Format("{0}_{1}", liveArea.name, _validAreas.Count);
            for (int i = 0; i < joints.Count; i++)
            {
                JointPoint jt = new JointPoint();
                jt.areaController = liveArea.areaController;
                // Room size is stored with the joint so a later placement can offset from this
                // room's centre without looking the room up.
                jt.areaWidth = liveArea.width;
                jt.areaHeight = liveArea.height;
                jt.joint = joints[i];
                jt.isJoined = false;
                _allJoints.Add(jt);
                Debug.Log("Added " + jt.joint.gameObject.name);
            }
            _validAreas.Add(liveArea);
        }

        /// <summary>
        /// Generate new area by a joint randomly
        /// </summary>
        private bool GenerateAreaRandomly(AreaType type)
        {
            // A snapshot of the free joints; index stays 0, so the earliest-added free joint is
            // the one tried.
            List<JointPoint> freeJoint = _allJoints.FindAll(m => m.isJoined == false);
            int index = 0;

            if (freeJoint.Count == 0)
            {
                Debug.Log("There is no free joint");
                return false;
            }
            bool done = false;

            // done is set to true at the start of each pass. The loop repeats only when every
            // candidate failed on this joint and another free joint remains (see the check near
            // the end).
            while (done == false)
            {
                done = true;
                JointPoint jt = freeJoint[index];
                // The new room needs a doorway facing the opposite way: a RIGHT doorway on the
                // placed room is met by a LEFT one on the new room.
                JointDirection nextJointDirection = JointDirection.LEFT;
                if (jt.joint.direction == JointDirection.LEFT)
                    nextJointDirection = JointDirection.RIGHT;
                if (jt.joint.direction == JointDirection.RIGHT)
                    nextJointDirection = JointDirection.LEFT;
                if (jt.joint.direction == JointDirection.UP)
                    nextJointDirection = JointDirection.DOWN;
                if (jt.joint.direction == JointDirection.DOWN)
                    nextJointDirection = JointDirection.UP;
                Debug.Log("Creating new joint " + nextJointDirection + " of type " + type);

                List<AreaEntity> entities = AreaCollection.Instance.SelectAreaByJointDirection(nextJointDirection, type);
                // Returns false at once, without trying any other free joint.
                if (entities.Count == 0)
                {
                    Debug.Log("Not found any area in condition");
                    return false;
                }

                RandomExtension.Shuffle(new System.Random(), entities);
                int idx = 0;
                bool foundArea = false;
                // Templates are tried in shuffled order until one fits or all are rejected.
                while (foundArea == false && idx < entities.Count)
                {
                    foundArea = true;
                    // A rejected instance of entities[idx] with a doorway in this direction is
                    // reused first. In that case entities[idx] is not instantiated again.
                    AreaEntity liveArea = GetAreaFromInvalidList(nextJointDirection, entities[idx].id);
                    if (liveArea != null)
                    {
                        // A reused instance keeps doorway states from its earlier attempt, so they
                        // are reset before it is tried again.
                        liveArea.areaController.DeactiveAllJoints();
                        _invalidAreas.Remove(liveArea);
                    }
                    else
                    {
                        var area = Instantiate(entities[idx].area);
                        liveArea = DuplicateAreaDataToLive(entities[idx], area.gameObject);
                    }

                    // Only doorways facing back toward jt can form the connection; they are tried
                    // one by one in SortJoints order.
                    List<AreaJointController> sort_neighbours = liveArea.areaController.SortJoints().FindAll(m => m.direction == nextJointDirection);
                    liveArea.areaController.DeactiveAllJoints();
                    liveArea.area.name = string.Format("{0}_{1}", liveArea.id, _validAreas.Count);
                    liveArea.area.SetActive(true);
                    int jdx = 0;
                    bool isOverlap = true;
                    while (isOverlap && jdx < sort_neighbours.Count)
                    {
                        isOverlap = false;
                        // Centres are spaced by half of each room's size on the joining axis.
                        // Example: the placed room is 20 wide at x = 0 and the new one 10 wide
                        // with a LEFT doorway, so pos.x = 0 + 10 + 5 = 15, to its right.
                        var pos = (Vector2)jt.areaController.transform.position;
                        if (nextJointDirection == JointDirection.LEFT)
                        {
                            pos.x += jt.areaWidth / 2 + liveArea.width / 2;
                        }
                        else if (nextJointDirection == JointDirection.RIGHT)
                        {
                            pos.x -= jt.areaWidth / 2 + liveArea.width / 2;
                        }
                        else if (nextJointDirection == JointDirection.UP)
                        {
                            pos.y -= jt.areaHeight / 2 + liveArea.height / 2;
                        }
                        else if (nextJointDirection == JointDirection.DOWN)
                        {
                            pos.y += jt.areaHeight / 2 + liveArea.height / 2;
                        }
                        // The room is moved before alignment so the doorway's world position read
                        // below reflects the new placement.
                        liveArea.area.transform.position = pos;
                        sort_neighbours[jdx].Open();
                        if (nextJointDirection == JointDirection.LEFT || nextJointDirection == JointDirection.RIGHT)
                        {
                            // Shifts along the other axis by the gap between the two doorways: if
                            // the new doorway sits at y = 3 and the old one at y = 1, pos.y drops
                            // by 2 and they line up.
                            pos.y = pos.y - (sort_neighbours[jdx].transform.position.y - jt.joint.transform.position.y);
                        }
                        else if (nextJointDirection == JointDirection.UP || nextJointDirection == JointDirection.DOWN)
                        {
                            pos.x = pos.x - (sort_neighbours[jdx].transform.position.x - jt.joint.transform.position.x);
                        }
                        liveArea.area.transform.position = pos;
                        // The new room is checked against every placed room; the first overlap
                        // closes this doorway and moves on to the next candidate doorway.
                        for (int i = 0; i < _validAreas.Count; i++)
                        {
                            isOverlap = liveArea.areaController.CheckOverlapWithAnother(_validAreas[i].areaController);
                            if (isOverlap)
                            {
                                Debug.Log(liveArea.id + " is overlaping with " + _validAreas[i].id);
                                sort_neighbours[jdx].Close();
                                jdx++;
                                if (jdx == sort_neighbours.Count)
                                {
                                    Debug.Log(liveArea.id + " is out of valid joint");
                                    foundArea = false;
                                }
                                break;
                            }
                        }
                    }

                    // Rejected: the instance is hidden and kept for reuse, and the next template
                    // is tried.
                    if (foundArea == false)
                    {
                        _invalidAreas.Add(liveArea);
                        liveArea.area.SetActive(false);
                        idx++;
                        // Every template failed on this joint, so the joint is dropped from
                        // _allJoints and from its room's joint list and is never chosen again.
                        if (idx == entities.Count)
                        {
                            Debug.Log(jt.areaController.name + " prev area is wrong in every way");
                            _allJoints.Remove(jt);
                            jt.areaController.joints.Remove(jt.joint);
                            freeJoint.Remove(jt);
                            // When no free joint remains, the same room is asked for another
                            // doorway, passing the failed direction, so later calls still have
                            // somewhere to grow. These joints go only into _allJoints, not
                            // freeJoint, so this call then ends and returns true with no room
                            // placed.
                            if (freeJoint.Count == 0)
                            {
                                List<AreaJointController> ajts = jt.areaController.ActiveRandomJoints(1, false, new List<JointDirection> { nextJointDirection });
                                for (int i = 0; i < ajts.Count; i++)
                                {
                                    JointPoint newJt = new JointPoint();
                                    newJt.areaController = jt.areaController;
                                    newJt.areaWidth = jt.areaWidth;
                                    newJt.areaHeight = jt.areaHeight;
                                    newJt.joint = ajts[i];
                                    newJt.isJoined = false;
                                    _allJoints.Add(newJt);
                                }
                            }
                            // The removal moved the next free joint down to index, so it is tried there.
                            if (index < freeJoint.Count)
                            {
                                Debug.Log("Choose another free joint");
                                done = false;
                            }
                            // The dropped doorway is shown as a wall.
                            jt.joint.Close();
                        }
                    }
                    else
                    {
                        // Both ends of the connection are marked joined, so neither is chosen
                        // again or sealed by CloseAllRemainingJoints.
                        jt.isJoined = true;
                        JointPoint newJt = new JointPoint();
                        newJt.areaController = liveArea.areaController;
                        newJt.areaWidth = liveArea.width;
                        newJt.areaHeight = liveArea.height;
                        newJt.joint = sort_neighbours[jdx];
                        newJt.isJoined = true;
                        _allJoints.Add(newJt);
                        // Random.Range with ints excludes the upper bound: for a room with 4
                        // doorways this asks for 1 to 3 more to be opened.
                        int numberOpenJoint = Random.Range(1, liveArea.areaController.joints.Count);
                        List<AreaJointController> ajts = liveArea.areaController.ActiveRandomJoints(numberOpenJoint, false, new List<JointDirection>());
                        for (int i = 0; i < ajts.Count; i++)
                        {
                            newJt = new JointPoint();
                            newJt.areaController = liveArea.areaController;
                            newJt.areaWidth = liveArea.width;
                            newJt.areaHeight = liveArea.height;
                            newJt.joint = ajts[i];
                            newJt.isJoined = false;
                            _allJoints.Add(newJt);
                        }
                        // From here on, later placements test for overlap against this room.
                        _validAreas.Add(liveArea);
                    }
                }
            }
            // Also reached when every template failed on the last tried joint, so true does not
            // guarantee that a room was placed.
            return true;
        }

        /// <summary>
        /// Closes every doorway never joined, turning it into a wall through
        /// AreaJointController.Close.
        /// </summary>
        private void CloseAllRemainingJoints()
        {
            for (int i = 0; i < _allJoints.Count; i++)
            {
                if (_allJoints[i].isJoined == false)
                {
                    _allJoints[i].joint.Close();
                }
            }
        }

        /// <summary>
        /// Returns the first rejected instance, in rejection order, of this entity that has any joint
        /// facing the given direction.
        /// </summary>
        private AreaEntity GetAreaFromInvalidList(JointDirection direction, string id)
        {
            for (int i = 0; i < _invalidAreas.Count; i++)
            {
                if (_invalidAreas[i].id == id)
                {
                    // Only the direction is checked, not whether that joint is open.
                    var joint = _invalidAreas[i].areaController.joints.Find(m => m.direction == direction);
                    if (joint != null)
                    {
                        return _invalidAreas[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Copies the template entity and points the copy at the new instance, leaving the
        /// template's own area untouched.
        /// </summary>
        private AreaEntity DuplicateAreaDataToLive(AreaEntity rootEntity, GameObject liveArea)
        {
            AreaEntity trimedArea = new AreaEntity(rootEntity);
            trimedArea.area = liveArea;
            return trimedArea;
        }
    }
}
