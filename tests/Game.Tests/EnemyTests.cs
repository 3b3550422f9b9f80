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

    [Fact]
    public void Probe()
    {
        TestGame.Start("Level1_01_build");
        TestGame.Frames(60);
        var hero = CharacterManager.Instance;
        hero.transform.position = new Vector3(26f, 1.5f, 0f);
        TestGame.Frames(2); var sp = GameObject.Find("SpawnerEnemy").GetComponent<EnemyMain>();
        var hp = sp.GetComponent<EnemyHealth>();
        var bar = GameObject.Find("PlayingPanel").transform.Find("EnemyHealthBar/EnemyHealthValue").GetComponent<UISprite>();
        EVENT.OnEnemyHPChanged += (t, c) => Log("  hpbar " + c + "/" + t);
        EVENT.OnActiveFlashBang += () => Log("  flashbang");
        EVENT.OnActiveShakingCamera += (a, b) => Log("  shake " + a);
        for (int i = 0; i < 40; i++)
        {
            TestGame.Frames(15);
            if (i == 20) { TestGame.Do("axis Fire1 1"); }
            if (i >= 20 && sp.gameObject.activeSelf) sp.transform.position = new Vector3(29f, 1.6f, 0f);
            Log("t" + i + " hero " + hero.transform.position + " sp " + sp.GetState() + " " + sp.transform.position + " hp " + hp.GetCurrentHP() + "/" + hp.GetDefaultHP() + " active " + sp.gameObject.activeSelf
              + " bar " + bar.gameObject.activeInHierarchy + " " + bar.fillAmount + " mobs " + string.Join(",", UnityEngine.Object.FindObjectsOfType<FlyingEnemy>().Select(d => d.name + d.GetState() + d.transform.position)));
        }
        foreach (var e in Engine.Errors) Log(e.ToString());
    }
}
