using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class EnemyTests
{
    readonly ITestOutputHelper output;
    public EnemyTests(ITestOutputHelper output) { this.output = output; }

    void Log(string s) { output.WriteLine(s); }

    static GameObject Only(string name)
    {
        Transform enemies = GameObject.Find("Content").transform.Find("Enemies");
        foreach (Transform t in enemies) if (t.name != name) UnityEngine.Object.Destroy(t.gameObject);
        UnityEngine.Object.Destroy(GameObject.Find("Traps"));
        return enemies.Find(name).gameObject;
    }

    [Theory]
    [InlineData("PaintingEnemy", 33f)]
    [InlineData("FlyingFireEnemy", 33f)]
    [InlineData("NotMovingFireEnemy", 34f)]
    [InlineData("FlowerTurret", 34f)]
    [InlineData("WalkingFireEnemy", 26f)]
    [InlineData("FlyingEnemy", 14f)]
    public void Probe(string name, float x)
    {
        TestGame.Start("Level1_01_build");
        TestGame.Frames(60);
        var en = Only(name).GetComponent<EnemyMain>();
        var hero = CharacterManager.Instance;
        hero.transform.position = new Vector3(x, 1.5f, 0f);
        EVENT.OnCharacterHPChanged += (a, b) => Log("  heroHP " + a + "/" + b);
        for (int i = 0; i < 24; i++)
        {
            TestGame.Frames(15);
            Log("t" + i + " hero " + hero.transform.position + " " + en.GetState() + " " + en.transform.position + " sc " + en.transform.localScale.x + " active " + en.gameObject.activeSelf
              + " P " + string.Join(",", UnityEngine.Object.FindObjectsOfType<Rigidbody2D>().Where(r => r.gameObject.layer == Layers.EnemyProjectile).Select(d => d.name + d.transform.position)));
        }
        foreach (var e in Engine.Errors) Log(e.ToString());
    }
}
