using System;
using System.Collections.Generic;
using System.Linq;
using RC2;
using UnityEngine;
using Xunit;

public class RoomsTests : IDisposable
{
    List<AreaEntity> _collection;

    [Fact]
    public void RoomsJoinedHeroSpawnedAndFollowedFromRoomToRoom()
    {
        string log = TestGame.Printed(() =>
        {
            TestGame.Start(Scenes.ROOMS);
            TestGame.Frames(30);
        });
        List<AreaController> rooms = Placed();
        AreaController start = rooms.Single(r => r.GetComponentsInChildren<Transform>().Any(t => t.CompareTag(Tag.ENTER_DOOR)));
        // The five normal rooms asked for and the end room, unless every open doorway was tried and no room fitted.
        if (!log.Contains("There is no free joint"))
        {
            Assert.Equal(5, rooms.Count(r => new[] { "hall", "drop", "shaft", "cellar" }.Any(r.name.StartsWith)));
            Assert.Single(rooms, r => r.name.StartsWith("end_01"));
        }
        AssertJoinedAndSealed(rooms);

        Transform hero = CharacterManager.Instance.transform;
        Vector3 door = GameObject.FindGameObjectWithTag(Tag.ENTER_DOOR).transform.position;
        Assert.Equal(door.x, hero.position.x, 2);
        Assert.Equal(door.y - 0.5f, hero.position.y, 2);
        Assert.Same(start, RoomOf(rooms, hero.position));
        AssertCameraIn(start);

        // The start room opens one doorway; the hero walks out through it into the next room, and the camera with him.
        AreaJointController exit = start.joints.Single(j => j.opened);
        TestGame.Do(exit.direction == JointDirection.RIGHT ? "press RightButton" : "press LeftButton");
        for (int i = 0; i < 600 && RoomOf(rooms, hero.position) == start; i++)
        {
            TestGame.Frames(1);
        }
        TestGame.Frames(30);
        AreaController next = RoomOf(rooms, hero.position);
        Assert.NotSame(start, next);
        AssertCameraIn(next);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DoorwaysMeetAcrossFloorsAndWalls()
    {
        Arrange(2,
            Area("start_v", AreaType.START_AREA, 24, 12, (JointDirection.DOWN, 6f)),
            Area("shaft_v", AreaType.NORMAL_AREA, 20, 24, (JointDirection.UP, 0f), (JointDirection.RIGHT, -9.5f)),
            Area("hall_v", AreaType.NORMAL_AREA, 24, 12, (JointDirection.LEFT, -3.5f), (JointDirection.DOWN, 9f)));
        TestGame.Frames(30);
        List<AreaController> rooms = Placed();
        // Below the start's floor doorway, then beside the shaft's wall doorway, floors level with it.
        Assert.Equal(new Vector3(6f, -18f, 0f), rooms.Single(r => r.name.StartsWith("shaft_v")).transform.position);
        Assert.Equal(new Vector3(28f, -24f, 0f), rooms.Single(r => r.name.StartsWith("hall_v")).transform.position);
        Assert.Equal(3, rooms.Count);
        AssertJoinedAndSealed(rooms);
        Assert.NotNull(GameObject.FindGameObjectWithTag(Tag.PLAYER));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void GenerationEndsWhenNoRoomFits()
    {
        // Every room that fits the tall room's other doorways would lie over the start room.
        Arrange(5,
            Area("start_b", AreaType.START_AREA, 24, 12, (JointDirection.RIGHT, -3.5f)),
            Area("tall_b", AreaType.NORMAL_AREA, 24, 36, (JointDirection.LEFT, -3.5f), (JointDirection.LEFT, 5.5f), (JointDirection.LEFT, -12.5f)),
            Area("nook_b", AreaType.NORMAL_AREA, 24, 12, (JointDirection.RIGHT, -3.5f)));
        TestGame.Frames(30);
        List<AreaController> rooms = Placed();
        Assert.Equal(new[] { "start_b_0", "tall_b_1" }, rooms.Select(r => r.name).OrderBy(n => n));
        AssertJoinedAndSealed(rooms);
        Assert.NotNull(GameObject.FindGameObjectWithTag(Tag.PLAYER));

        // No room has a doorway facing the start's.
        Arrange(5,
            Area("start_c", AreaType.START_AREA, 24, 12, (JointDirection.RIGHT, -3.5f)),
            Area("east_c", AreaType.NORMAL_AREA, 24, 12, (JointDirection.RIGHT, -3.5f)));
        TestGame.Frames(30);
        rooms = Placed();
        Assert.Single(rooms);
        AssertJoinedAndSealed(rooms);
        Assert.NotNull(GameObject.FindGameObjectWithTag(Tag.PLAYER));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ARejectedRoomGivesWayToTheOthers()
    {
        // Right of the start, then up, then left over the start: the tall rooms would lie over it, the one low room fits,
        // and whichever tall room is tried first, once rejected it must give way to the others.
        List<AreaEntity> areas = new List<AreaEntity>
        {
            Area("start_t", AreaType.START_AREA, 24, 12, (JointDirection.RIGHT, 0f)),
            Area("up_t", AreaType.NORMAL_AREA, 24, 12, (JointDirection.LEFT, 0f), (JointDirection.UP, 0f)),
            Area("back_t", AreaType.NORMAL_AREA, 24, 12, (JointDirection.DOWN, 0f), (JointDirection.LEFT, 0f)),
            Area("low_t", AreaType.NORMAL_AREA, 24, 12, (JointDirection.RIGHT, 0f)),
        };
        for (int i = 0; i < 19; i++)
        {
            areas.Add(Area("tall_t" + i, AreaType.NORMAL_AREA, 24, 18, (JointDirection.RIGHT, 0f)));
        }
        Arrange(3, areas.ToArray());
        TestGame.Frames(30);
        List<AreaController> rooms = Placed();
        Assert.Equal(new[] { "back_t", "low_t", "start_t", "up_t" }, rooms.Select(r => r.name.Substring(0, r.name.LastIndexOf('_'))).OrderBy(n => n));
        AssertJoinedAndSealed(rooms);
        Assert.Empty(Engine.Errors);
    }

    public void Dispose()
    {
        if (_collection != null)
        {
            AreaCollection.Instance.areaEntities = _collection;
        }
    }

    // The RC2 scene with these rooms in its collection, before its first frame.
    void Arrange(int normalAreas, params AreaEntity[] areas)
    {
        TestGame.Start(Scenes.ROOMS);
        _collection ??= AreaCollection.Instance.areaEntities;
        AreaCollection.Instance.areaEntities = areas.ToList();
        AreaGenerator.Instance.normalAreaNumber = normalAreas;
    }

    static AreaEntity Area(string id, AreaType type, float w, float h, params (JointDirection, float)[] joints)
    {
        return new AreaEntity { id = id, name = id, areaType = type, area = Scenes.Room(id, w, h, joints), width = w, height = h };
    }

    static List<AreaController> Placed()
    {
        return UnityEngine.Object.FindObjectsOfType<AreaController>().ToList();
    }

    static AreaController RoomOf(List<AreaController> rooms, Vector3 p)
    {
        return rooms.Single(r => r.boundary.bounds.min.x < p.x && p.x < r.boundary.bounds.max.x && r.boundary.bounds.min.y < p.y && p.y < r.boundary.bounds.max.y);
    }

    // No two rooms overlap; each open doorway meets the open doorway of another room facing it; every other doorway is sealed.
    static void AssertJoinedAndSealed(List<AreaController> rooms)
    {
        foreach (AreaController a in rooms)
        {
            foreach (AreaController b in rooms.Where(b => b != a))
            {
                Bounds p = a.boundary.bounds, q = b.boundary.bounds;
                Assert.False(p.min.x < q.max.x - 0.01f && q.min.x < p.max.x - 0.01f && p.min.y < q.max.y - 0.01f && q.min.y < p.max.y - 0.01f, a.name + " overlaps " + b.name);
            }
            foreach (AreaJointController joint in a.GetComponentsInChildren<AreaJointController>())
            {
                bool blocked = joint.transform.Find("Block").gameObject.activeSelf;
                Assert.Equal(!joint.opened, blocked);
                Assert.Equal(joint.opened, joint.transform.Find("Open").gameObject.activeSelf);
                var partners = rooms.Where(b => b != a).SelectMany(b => b.GetComponentsInChildren<AreaJointController>())
                    .Where(j => j.opened && (j.transform.position - joint.transform.position).magnitude < 0.01f).ToList();
                if (joint.opened)
                {
                    Assert.Single(partners);
                    Assert.Equal(Opposite(joint.direction), partners[0].direction);
                }
                else
                {
                    Assert.Empty(partners);
                }
            }
        }
    }

    static JointDirection Opposite(JointDirection d)
    {
        return d == JointDirection.LEFT ? JointDirection.RIGHT : d == JointDirection.RIGHT ? JointDirection.LEFT : d == JointDirection.UP ? JointDirection.DOWN : JointDirection.UP;
    }

    // The camera shows only that room: its view lies inside the room's boundary.
    static void AssertCameraIn(AreaController room)
    {
        Camera cam = Camera.main;
        Vector3 c = cam.transform.position;
        Vector2 half = new Vector2(cam.orthographicSize * cam.aspect, cam.orthographicSize);
        Bounds b = room.boundary.bounds;
        Assert.InRange(c.x, b.min.x + half.x - 0.01f, b.max.x - half.x + 0.01f);
        Assert.InRange(c.y, b.min.y + half.y - 0.01f, b.max.y - half.y + 0.01f);
    }
}
