using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Xunit.Abstractions;

public class TutorialTests
{
    readonly ITestOutputHelper output;
    public TutorialTests(ITestOutputHelper output) { this.output = output; }

    [Fact]
    public void Scratch()
    {
        TestGame.Start(SceneName.TUTORIAL);
        TestGame.Seconds(3);
        var hero = CharacterManager.Instance.transform;
        string[] hints = { "JumpWidget", "DoubleJumpWidget", "WallJumpWidget", "JumpDownWidget", "AttackWidget", "KeyWidget", "GoRightArrow", "GoUpArrow", "GoDownArrow" };
        Input.SetAxis("Horizontal", 1f);
        for (int i = 0; i < 120; i++)
        {
            Input.SetAxis("Jump", hero.position.x > 10.5f && hero.position.x < 11.2f || i > 70 && i < 74 ? 1f : 0f); if (i == 60) Input.SetAxis("Horizontal", -1f);
            TestGame.Seconds(0.1f);
            output.WriteLine($"t {Time.time:F1} {hero.position} {LevelStates.State} hints {string.Join(",", hints.Where(h => GameObject.Find(h) != null))} keys {GameObject.Find("KeyNumberLabel")?.GetComponent<UILabel>().text} coins {GameObject.Find("TotalCoinLabel")?.GetComponent<UILabel>().text} scene {SceneManager.GetActiveScene().name}");
        }
        foreach (var e in Engine.Errors) output.WriteLine(e.ToString());
    }
}
