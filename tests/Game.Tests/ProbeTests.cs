using System;
using UnityEngine;
using Xunit;

public class ProbeTests
{
    [Fact]
    public void SecondVisit()
    {
        OnlineTests.Fresh(SceneName.HOME);
        TestGame.Seconds(1.6f);
        TestGame.Do("scene " + SceneName.HOME);
        TestGame.Seconds(1.6f);
        Console.WriteLine("ads: " + UnityEngine.Object.FindObjectsOfType<AdsService>().Length + " gs: " + UnityEngine.Object.FindObjectsOfType<GameSparksService>().Length);
        int closed = 0;
        AdsService.Instance.ShowCBInterstial(() => closed++);
        TestGame.Frames(3);
        Console.WriteLine("closed " + closed);
        foreach (var e in Engine.Errors) Console.WriteLine("ERR " + e);
    }
}
