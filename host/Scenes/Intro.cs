/*
 * Builds the intro scene in code. It makes a UI root with the shared fade transition and a "Title"
 * label that tweens from 400 units above to the origin over one second. It then adds an
 * IntroUIController that is given the tap-to-start button, its label and the title.
 */
using UnityEngine;

public static partial class Scenes
{
    // The fade that every scene's UITransitionController plays.
    static UITransitionController Transition(Transform parent)
    {
        GameObject fade = Make.Object("Fade", parent);
        fade.AddComponent<UISprite>();
        fade.AddComponent<TweenColor>();
        fade.AddComponent<UITweenController>();
        fade.SetActive(false);
        // The controller gets the inactive fade object as its solidColorSprite.
        return Make.Add<UITransitionController>(Make.Object("UITransitionController", parent), ("solidColorSprite", fade));
    }

    static void Intro()
    {
        Transform ui = Make.Object("UI Root").transform;
        Transition(ui);
        GameObject gameName = Make.Label("GameName", ui, "Title").gameObject;
        Make.Add<TweenPosition>(gameName, ("from", new Vector3(0f, 400f, 0f)), ("to", Vector3.zero), ("duration", 1f));
        gameName.AddComponent<UITweenController>();
        // The controller is created before the button because the button's press handler is this
        // controller's TapToStart_Pressed.
        IntroUIController intro = Make.Add<IntroUIController>(Make.Object("IntroUIController", ui));
        GameObject button = Make.Button("TapToStartButton", ui, intro.TapToStart_Pressed);
        GameObject label = Make.Label("TapToStartLabel", ui, "Tap to start").gameObject;
        Make.Set(intro, "tapToStartButton", button);
        Make.Set(intro, "tapToStartLabel", label);
        Make.Set(intro, "gameName", gameName);
    }
}
