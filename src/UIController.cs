/*
 * Switches between the home screen's panels: menu button handlers call SetState, the _State setter
 * forwards only real changes to OnHomeUIStateChanged, and that method activates the panel for the
 * new state and deactivates the others. The menu panel is switched on in Start and is never hidden
 * by this class.
 */
using UnityEngine;

public class UIController : NB_Singleton<UIController>
{

	/// <summary>
	/// Starts at the enum's default value, so setting that value first triggers no panel change.
	/// </summary>
	private HomeUIState _state;
	HomeUIState _State
	{
		get
		{
			return _state;
		}
		set
		{
			// Setting the current state again does nothing, so repeated presses of the same button
			// do not re-run the panel switch.
			if (_state != value)
			{
				_state = value;
				OnHomeUIStateChanged(value);
			}
		}
	}

    public MenuPanel menuPanel;
    public LeaderboardPanel leaderboardPanel;
    public CreditPanel_V2 creditPanel;
    public SettingPanel settingPanel;
    public StatisticsPanel statisticsPanel;
    public CampaignPanel campaignPanel;

    
	// Use this for initialization
	void Start()
	{
		menuPanel.gameObject.SetActive(true);
    }

	void OnHomeUIStateChanged(HomeUIState state)
	{
		// Each case sets all five panels explicitly, so the result does not depend on which panel
		// was open before; NONE hides all of them. A state with no case leaves the panels as they
		// are.
		switch (state)
		{
			case HomeUIState.NONE:
                campaignPanel.gameObject.SetActive(false);
                leaderboardPanel.gameObject.SetActive(false);
                statisticsPanel.gameObject.SetActive(false);
                settingPanel.gameObject.SetActive(false);
                creditPanel.gameObject.SetActive(false);
                break;
			case HomeUIState.CAMPAIGN:
                campaignPanel.gameObject.SetActive(true);
                leaderboardPanel.gameObject.SetActive(false);
                statisticsPanel.gameObject.SetActive(false);
                settingPanel.gameObject.SetActive(false);
                creditPanel.gameObject.SetActive(false);
                break;
			case HomeUIState.CREDIT:
                campaignPanel.gameObject.SetActive(false);
                leaderboardPanel.gameObject.SetActive(false);
                statisticsPanel.gameObject.SetActive(false);
                settingPanel.gameObject.SetActive(false);
                creditPanel.gameObject.SetActive(true);
                break;
			case HomeUIState.LEADERBOARD:
                campaignPanel.gameObject.SetActive(false);
                leaderboardPanel.gameObject.SetActive(true);
                statisticsPanel.gameObject.SetActive(false);
                settingPanel.gameObject.SetActive(false);
                creditPanel.gameObject.SetActive(false);
                break;
			case HomeUIState.SETTING:
                campaignPanel.gameObject.SetActive(false);
                leaderboardPanel.gameObject.SetActive(false);
                statisticsPanel.gameObject.SetActive(false);
                settingPanel.gameObject.SetActive(true);
                creditPanel.gameObject.SetActive(false);
                break;
			case HomeUIState.STATISTICS:
                campaignPanel.gameObject.SetActive(false);
                leaderboardPanel.gameObject.SetActive(false);
                statisticsPanel.gameObject.SetActive(true);
                settingPanel.gameObject.SetActive(false);
                creditPanel.gameObject.SetActive(false);
                break;

		}
	}

    /// <summary>
    /// Only entry point for other classes; the property itself is private.
    /// </summary>
    internal void SetState(HomeUIState state)
    {
        _State = state;
    }
}
