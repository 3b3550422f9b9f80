/*
 * Enemy tests on the level "Level1_01_build". Each test calls Alone to strip the level down to the
 * enemies it names and place the hero at a chosen x, then drives frames and buttons through
 * TestGame. It checks enemy state, HP events, projectile pools, and what a replay or the level's
 * end resets. Handlers added to EVENT are removed before the asserts run, and every test ends by
 * requiring Engine.Errors to be empty.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests
{
    // The level with only the named enemies left (and no traps), the hero standing at x on the floor.
    static Transform Alone(float x, params string[] keep)
    {
        TestGame.Start("Level1_01_build");
        TestGame.Frames(60);
        Transform enemies = GameObject.Find("Content").transform.Find("Enemies");
        // Children are kept by exact name, so every enemy whose name is in keep stays. Destroy
        // takes effect only at the end of the frame, so destroying children inside this foreach
        // does not disturb the loop; the two frames below let the removals happen.
        foreach (Transform t in enemies)
        {
            if (!keep.Contains(t.name))
            {
                Object.Destroy(t.gameObject);
            }
        }
        Object.Destroy(GameObject.Find("Traps"));
        CharacterManager.Instance.transform.position = new Vector3(x, 1.5f, 0f);
        TestGame.Frames(2);
        // Callers pick their enemy out of this transform by name.
        return enemies;
    }

    [Fact]
    public void WalkerPatrolsDiesDropsAndComesBackOnReplay()
    {
        EnemyMain walker = Alone(11f, "WalkingEnemy").Find("WalkingEnemy").GetComponent<EnemyMain>();
        // Both bounds start at 18, the walker's starting x, which the replay check below restores.
        // The patrol assert then needs at least half a unit of travel on each side of 18.
        float min = 18f, max = 18f;
        for (int i = 0; i < 240; i++)
        {
            TestGame.Frames(1);
            min = Mathf.Min(min, walker.transform.position.x);
            max = Mathf.Max(max, walker.transform.position.x);
        }
        Assert.Equal(EnemyState.ACTIVE, walker.GetState());
        Assert.True(min < 17.5f && max > 18.5f, "patrols both ways: " + min + ".." + max);

        // Three units to the walker's left, the hero holds fire for at most 300 frames or until
        // the walker dies.
        CharacterManager.Instance.transform.position = new Vector3(walker.transform.position.x - 3f, 1.5f, 0f);
        TestGame.Do("press FireButton");
        for (int i = 0; i < 300 && walker.GetState() != EnemyState.DEAD; i++)
        {
            TestGame.Frames(1);
        }
        TestGame.Do("release FireButton");
        Assert.Equal(EnemyState.DEAD, walker.GetState());
        TestGame.Seconds(1f);
        Assert.False(walker.gameObject.activeSelf);
        Assert.NotEmpty(Object.FindObjectsOfType<DropingItem>());

        TestGame.Do("click PauseButton");
        TestGame.Do("click ReplayButton");
        TestGame.Seconds(2f);
        Assert.Equal(LevelState.PLAYING, LevelStates.State);
        Assert.True(walker.gameObject.activeSelf);
        // The replay puts the walker back at its start with its full 2 HP.
        Assert.Equal(new Vector3(18f, 1.4f, 0f), walker.transform.position);
        Assert.Equal(2f, walker.GetComponent<EnemyHealth>().GetCurrentHP());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void GunnerBulletsHurtTheHeroAndAreReusedAtTheSameSpeed()
    {
        Alone(26f, "WalkingFireEnemy");
        List<int> hp = new List<int>();
        // Only the current HP is kept, so the expected 2 then 1 means each of the first two hits
        // costs one point.
        System.Action<int, int> onHP = (current, total) => hp.Add(current);
        EVENT.OnCharacterHPChanged += onHP;
        EnemyProjectileManager pool = Object.FindObjectOfType<EnemyProjectileManager>();
        List<float> speeds = new List<float>();
        bool flying = false;
        for (int i = 0; i < 600 && speeds.Count < 3; i++)
        {
            TestGame.Frames(1);
            // The hero is held at x 26 every frame so he stays in the gunner's line.
            CharacterManager.Instance.transform.position = new Vector3(26f, CharacterManager.Instance.transform.position.y, 0f);
            // Only the pool's first entry is watched; the Single assert at the end proves the pool
            // never held more than one.
            Rigidbody2D body = pool._epPool.Count == 0 ? null : pool._epPool[0].dataObj.projectile.GetComponent<Rigidbody2D>();
            bool now = body != null && body.gameObject.activeSelf && !body.isKinematic;
            // A bullet that was parked (inactive or kinematic) and is now flying starts a new
            // flight at speed 0. For example, fly, park, fly gives two entries.
            if (now && !flying)
            {
                speeds.Add(0f);
            }
            if (now)
            {
                // Each flight keeps its highest horizontal speed, so direction does not matter.
                speeds[speeds.Count - 1] = Mathf.Max(speeds[speeds.Count - 1], Mathf.Abs(body.velocity.x));
            }
            flying = now;
        }
        EVENT.OnCharacterHPChanged -= onHP;
        Assert.Equal(3, speeds.Count);
        Assert.All(speeds.Take(2), speed => Assert.Equal(8f, speed, 0.01f));
        Assert.Equal(new[] { 2, 1 }, hp.Take(2));
        Assert.Equal("bullet", pool._epPool.Single().dataObj.id);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TurretWithAnUnknownProjectileFiresNothingAndCarriesOn()
    {
        NotMovingFireEnemy turret = Alone(34f, "NotMovingFireEnemy").Find("NotMovingFireEnemy").GetComponent<NotMovingFireEnemy>();
        // The turret's private projectile id is replaced by one the pool has no projectile for.
        // Four seconds later the turret is still active and nothing has been pooled.
        Make.Set(turret, "_projectileId", "sprea");
        TestGame.Seconds(4f);
        Assert.Equal(EnemyState.ACTIVE, turret.GetState());
        Assert.Empty(Object.FindObjectOfType<EnemyProjectileManager>()._epPool);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PaintingStopsItsAttackWhenTheHeroDiesAndWaitsForHimAgain()
    {
        EnemyMain painting = Alone(28f, "PaintingEnemy").Find("PaintingEnemy").GetComponent<EnemyMain>();
        Vector3 place = painting.transform.position;
        Transform hero = CharacterManager.Instance.transform;
        // The hero takes the checkpoint (x 28), then stands under the painting until its attacks kill him.
        TestGame.Seconds(0.3f);
        hero.position = new Vector3(33f, 1.5f, 0f);
        // The loop allows up to 1200 frames for the painting's attacks to kill the hero.
        for (int i = 0; i < 1200 && CharacterManager.Instance.GetCharState() == CharacterState.ALIVE; i++)
        {
            TestGame.Frames(1);
        }
        Assert.Equal(CharacterState.DEAD, CharacterManager.Instance.GetCharState());
        TestGame.Seconds(3f);
        // Three seconds after his death he is back at the checkpoint's x, and the painting is back
        // where it hung.
        Assert.Equal(28f, hero.position.x, 1);
        Assert.Equal(place, painting.transform.position);

        // Under it again, he is found and attacked by a painting that his throws can hurt.
        hero.position = new Vector3(33f, 1.5f, 0f);
        TestGame.Seconds(1.5f);
        // Having left its place, the painting shows that it went for the hero.
        Assert.NotEqual(place, painting.transform.position);
        Assert.Equal(EnemyState.ACTIVE, painting.GetState());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SpawnerSummonsItsMobsLosesItsPhasesWithTheBarAndTakesTheMobsAlong()
    {
        EnemyMain spawner = Alone(26f, "SpawnerEnemy").Find("SpawnerEnemy").GetComponent<EnemyMain>();
        List<float> bar = new List<float>();
        // The handler's arguments come as (total, current), so each event is stored as a fraction
        // of the full bar.
        System.Action<float, float> onBar = (total, current) => bar.Add(current / total);
        EVENT.OnEnemyHPChanged += onBar;
        int flashes = 0;
        System.Action flash = () => flashes++;
        EVENT.OnActiveFlashBang += flash;
        TestGame.Seconds(3f);
        Assert.Equal(EnemyState.ACTIVE, spawner.GetState());
        FlyingEnemy[] mobs = Object.FindObjectsOfType<FlyingEnemy>();
        Assert.InRange(mobs.Length, 1, 2);

        // It hovers down to the hero's height, within reach of his throws.
        spawner.transform.position = new Vector3(29f, 1.6f, 0f);
        TestGame.Do("press FireButton");
        for (int i = 0; i < 600 && spawner.GetState() != EnemyState.DEAD; i++)
        {
            TestGame.Frames(1);
            // The hero is held at x 26 while he throws.
            CharacterManager.Instance.transform.position = new Vector3(26f, CharacterManager.Instance.transform.position.y, 0f);
        }
        TestGame.Do("release FireButton");
        EVENT.OnActiveFlashBang -= flash;
        EVENT.OnEnemyHPChanged -= onBar;
        Assert.Equal(EnemyState.DEAD, spawner.GetState());
        // The bar drops in halves from full to empty, refills, and empties again: six events over
        // two phases, with a single flash bang.
        Assert.Equal(new[] { 1f, 0.5f, 0f, 1f, 0.5f, 0f }, bar);
        Assert.Equal(1, flashes);
        Assert.All(mobs, mob => Assert.Equal(EnemyState.DEAD, mob.GetState()));
        TestGame.Seconds(2f);
        // Its white flash has faded out.
        Assert.Equal(0f, GameObject.Find("FlashBang").GetComponent<UISprite>().alpha);
        Assert.False(spawner.gameObject.activeSelf);
        Assert.Equal(2f, spawner.GetComponent<EnemyHealth>().GetCurrentHP());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ASpawnCutShortByTheLevelsEndBringsNoMob()
    {
        Alone(26f, "SpawnerEnemy", "SpawnEffect");
        // The hero stands on each Key for 0.2 s before he is sent to the exit door, which the test
        // expects to complete the level.
        foreach (Key key in Object.FindObjectsOfType<Key>())
        {
            CharacterManager.Instance.transform.position = key.transform.position;
            TestGame.Seconds(0.2f);
        }
        CharacterManager.Instance.transform.position = new Vector3(26f, 1.5f, 0f);
        // The loop waits up to 600 frames for the first spawn effect to show up under its name.
        for (int i = 0; i < 600 && GameObject.Find("SpawnEffect") == null; i++)
        {
            TestGame.Frames(1);
        }
        // The level ends while the first mob's spawn effect plays.
        CharacterManager.Instance.transform.position = GameObject.FindGameObjectWithTag(Tag.EXIT_DOOR).transform.position;
        TestGame.Seconds(3f);
        Assert.Equal(LevelState.COMPLETED, LevelStates.State);
        Assert.Empty(Object.FindObjectsOfType<FlyingEnemy>());
        Assert.Empty(Engine.Errors);
    }
}
