using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class BossTests
{
    readonly ITestOutputHelper output;
    public BossTests(ITestOutputHelper output) { this.output = output; }

    void Errors() { foreach (var e in Engine.Errors) output.WriteLine(e.ToString()); Engine.Errors.Clear(); }

    [Fact]
    public void Scratch()
    {
        TestGame.Start(Scenes.BOSS_LEVEL);
        TestGame.Seconds(3);
        Errors();
        var hero = CharacterManager.Instance.transform;
        output.WriteLine("hero " + hero.position + " state " + LevelStates.State + " cam " + CameraFollow.Instance.currentAreaIndex);
        foreach (var b in Object.FindObjectsOfType<EnemyMain>()) output.WriteLine(b.name + " " + b.transform.position + " " + b.GetState() + " active " + b.gameObject.activeInHierarchy);
        hero.position = new Vector3(10f, 1.5f, 0f);
        for (int i = 0; i < 10; i++) { TestGame.Seconds(0.5f); output.WriteLine("t " + Time.time + " hero " + hero.position + " " + CharacterManager.Instance.GetCharState() + " boss1 " + GameObject.Find("PortraitSideBoss1")?.transform.position); }
        Errors();
    }
}
