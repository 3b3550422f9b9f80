using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class TrapTests
{
    readonly ITestOutputHelper output;
    public TrapTests(ITestOutputHelper output) { this.output = output; }

    void Log(string s) { output.WriteLine(s); }

    [Fact]
    public void Probe()
    {
        TestGame.Start("Level1_01_build");
        TestGame.Frames(60);
        UnityEngine.Object.Destroy(GameObject.Find("Content").transform.Find("Enemies").gameObject);
        var hero = CharacterManager.Instance;
        hero.transform.position = new Vector3(20f, 1.5f, 0f);
        TestGame.Frames(5);
        var v = GameObject.Find("VerticalSaw").transform;
        for (int i = 0; i < 20; i++)
        {
            TestGame.Frames(20);
            if (i == 10) hero.transform.position = new Vector3(26f, 1.5f, 0f);
            Log("t" + i + " hero " + hero.transform.position + " vsaw " + v.position + " " + v.localScale + " saw " + GameObject.Find("MovingSaw")?.transform.position + " laser " + GameObject.Find("LaserTrap")?.transform.position);
        }
        foreach (var e in Engine.Errors) Log(e.ToString());
    }
}
