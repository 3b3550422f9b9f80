/*
 * Toggles the credit panel from the side menu and opens the achievements view through
 * GameServices.
 */
using UnityEngine;

public class SideMenuManager : NB_Singleton<SideMenuManager>
{
	public GameObject root;
	[Header("Credit")]
	public GameObject creditPanel;

	// Use this for initialization
	void Start()
	{
		creditPanel.SetActive(false);
	}

	public void OpenCreditPanel_Pressed()
	{

		if (creditPanel.activeSelf)
		{
			creditPanel.SetActive(false);
		}
		else
		{
			// The tween controller is started only when the panel is being shown, not when it is
			// hidden.
			creditPanel.SetActive(true);
			creditPanel.GetComponent<UITweenController>().EnableManually(() => { }, () => { }, 0);
		}
		
	}

	public void CloseCreditPanel_Pressed()
	{
		creditPanel.SetActive(false);
	}

	public void OpenAchivement_Pressed()
	{
		NB_Singleton<GameServices>.Instance.ShowAchivement();
	}
}
