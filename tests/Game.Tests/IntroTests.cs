/*
 * Starts the intro scene and checks its timing: no title at first, then the title after about
 * three seconds, then the tap-to-start button with its label about a second later.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class IntroTests
{
    [Fact]
    public void TitleThenTapToStart()
    {
        TestGame.Start(SceneName.INTRO);
        GameObject title = GameObject.Find("GameName");
        Assert.Null(title);
        TestGame.Seconds(3.1f);
        Assert.NotNull(GameObject.Find("GameName"));
        Assert.Null(GameObject.Find("TapToStartButton"));
        TestGame.Seconds(1.1f);
        Assert.NotNull(GameObject.Find("TapToStartButton"));
        Assert.Equal("Tap to start", GameObject.Find("TapToStartLabel").GetComponent<UILabel>().text);
    }
}
