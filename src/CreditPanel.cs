/*
 * Button handlers that open the two credited music URLs from Credits through Application.OpenURL.
 */
using UnityEngine;

public class CreditPanel: MonoBehaviour
{
	public void OpenLink_StartScreenMusic_Pressed()
	{
		Application.OpenURL(Credits.START_SCREEN_MUSIC);
	}

	public void OpenLink_GameScreenMusic_Pressed()
	{
		Application.OpenURL(Credits.GAME_SCREEN_MUSIC);
	}
}
