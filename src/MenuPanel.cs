/*
 * Forwards each home-menu button press to the UIController singleton, which switches the visible
 * home panel.
 */
using UnityEngine;

public class MenuPanel : NB_Singleton<MenuPanel>
{
	public MenuPanel()
	{

	}
	/// <summary>
	/// Each handler only sets the state; UIController ignores a press for the panel already shown.
	/// </summary>
	public void CampaignButton_Pressed()
	{
		NB_Singleton<UIController>.Instance.SetState(HomeUIState.CAMPAIGN);
	}

	public void CreditButton_Pressed()
	{
		NB_Singleton<UIController>.Instance.SetState(HomeUIState.CREDIT);
	}
	public void StatisticsButton_Presss()
	{
		NB_Singleton<UIController>.Instance.SetState(HomeUIState.STATISTICS);
	}
	public void LeaderboardButton_Pressed()
	{
		NB_Singleton<UIController>.Instance.SetState(HomeUIState.LEADERBOARD);
	}
	public void SettingButton_Pressed()
	{
		NB_Singleton<UIController>.Instance.SetState(HomeUIState.SETTING);
	}
}
