/*
 * A reward box for a coin amount: Close shows closeSprite and hides the label, and Open shows
 * openSprite and the label and replays its tweens.
 */
using UnityEngine;

public class RoulleteReward : MonoBehaviour {

    public 	UILabel 			rewardLabel;
    public 	UITweenController 	tweenController;
    public	int					coinReward;
    public 	string 				openSprite;
    public 	string				closeSprite;

    void Start () {
        rewardLabel.text = " +" + coinReward + " coins";
        rewardLabel.enabled = false;
    }

    internal void Open () {
        GetComponent<UISprite> ().spriteName = openSprite;
        rewardLabel.enabled = true;
        // Duration 0 means the first tweener's own duration; the finish callback is empty.
        tweenController.PlayForwardManually (()=> { }, 0, true);
    }

    internal void Close () {
        GetComponent<UISprite> ().spriteName = closeSprite;
        rewardLabel.enabled = false;
    }
}
