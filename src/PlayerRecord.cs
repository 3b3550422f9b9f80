/*
 * Fills one leaderboard row with rank, name, time text and passed count, tinting all four labels
 * with color for the current player.
 */
using UnityEngine;

public class PlayerRecord : MonoBehaviour {

    public UILabel  rankLabel;
    public UILabel  nameLabel;
    public UILabel  averageTimeLabel;
    public UILabel  passedLevelLabel;
    public Color    color;

    internal void Assign(short rank, string name, string time, short passed, bool isCurrentPlayer = false) {
        rankLabel.text          = rank.ToString ();
        nameLabel.text          = name;
        averageTimeLabel.text   = time;
        passedLevelLabel.text   = passed.ToString ();
        if (isCurrentPlayer) {
            rankLabel.color = color;
            nameLabel.color = color;
            averageTimeLabel.color = color;
            passedLevelLabel.color = color;
        }

        // Checked after the label is set, so an empty or null name is shown as Noname.
        if (string.IsNullOrEmpty (name)) {
            nameLabel.text = "Noname";
        }
    }
}
