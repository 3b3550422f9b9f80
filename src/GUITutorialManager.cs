/*
 * Runs the tutorial scene's HUD. Start resets the level state and time scale and subscribes to
 * game events, then starts a fade and a camera zoom; when the zoom ends the level becomes PLAYING
 * and the HUD appears. Events keep the key counter, coin total and hearts up to date. On COMPLETED
 * it marks the tutorial done, sets coins to 100 and loads the home scene after a dot transition.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class GUITutorialManager : NB_Singleton<GUITutorialManager> {

	Camera _camera;
	/// <summary>
	/// Coins picked up in this run; they are shown added to the saved total but are not saved here.
	/// </summary>
	int _levelCoin;

	[Header("Playing UI")]
	[Space(10)]
	public GameObject		playingUI;
	public UILabel			keyNumberLabel;
	public UILabel			totalCoinLabel;
	public UISprite[]		heartSprites;
	public string 			fullHealthSprite;
	public string 			emptyHealthSprite;

	void Start()
	{
		LevelStates.State = LevelState.INITIALIZATION;
		HomeManager.fromIntro = false;

		GC.Collect ();
		playingUI.SetActive (false);

		Time.timeScale = 1f;
		totalCoinLabel.text = SavedData.totalCoin.ToString ();
		
		EVENT.OnKeyNumberChanged += EVENT_OnKeyNumberChanged;
		EVENT.OnLevelStateChanged += EVENT_OnLevelStateChanged;
		EVENT.OnTakingCoin += EVENT_OnTakingCoin;
		EVENT.OnCharacterHPChanged += EVENT_OnCharacterHPChanged;

		_camera = FindObjectOfType<CameraFollow> ().GetComponent<Camera>();

		StartCoroutine (PrepareEditorTileMap());
	}
					
	/// <summary>
	/// Fade and zoom start together; EventInitializedMaps fires after the end of the frame and does
	/// not wait for them to finish.
	/// </summary>
	IEnumerator PrepareEditorTileMap()
	{
        NB_Singleton<TransitionController>.Instance.FadeTransition(Color.white, Color.clear, 1.5f, 
            new Vector3(_camera.transform.position.x, _camera.transform.position.y, 0f), () => 
		{                
		}, true);
        NB_Singleton<TransitionController>.Instance.ScaleCamera(_camera, 4.6f, 4.0f, 1.5f, () =>
		{
			LevelStates.State = LevelState.PLAYING;
			OnLevelStateChanged(LevelStates.State);
		});

		yield return new WaitForEndOfFrame ();

		EVENT.EventInitializedMaps ();
	}

	void OnDestroy()
	{	
		EVENT.OnKeyNumberChanged -= EVENT_OnKeyNumberChanged;
		EVENT.OnLevelStateChanged -= EVENT_OnLevelStateChanged;
		EVENT.OnTakingCoin -= EVENT_OnTakingCoin;
		EVENT.OnCharacterHPChanged -= EVENT_OnCharacterHPChanged;
	}
		
	void EVENT_OnKeyNumberChanged(object sender, KeyNumberChangedEventArgs e)
	{
		// Shows collected over total; e.g. 5 keys with 2 remaining gives "3/5".
		keyNumberLabel.text = (e.keyList.Count - e.remainNumber).ToString()+"/"+e.keyList.Count.ToString();
	}
		
	void EVENT_OnLevelStateChanged(object sender, LevelStateChangedEventArgs e)
	{
		OnLevelStateChanged (e.levelState);
	}

	void OnLevelStateChanged(LevelState levelState)
	{
		switch (levelState)
		{
			case LevelState.INITIALIZATION:
				playingUI.SetActive(false);
				break;
			case LevelState.PLAYING:
				playingUI.SetActive(true);
				break;
			case LevelState.COMPLETED:
				playingUI.SetActive(false);
				
				SavedData.tutorial = true;
                // Saved data is updated and the home scene loaded only when the transition
                // callback runs; this overwrites the coin total with 100.
                NB_Singleton<TransitionController>.Instance.DotTransition(0.75f, CharacterManager.Instance.transform.position, () =>
					{
						SavedData.firstSync = true;
						EVENT.EventFinishedTutorial();
                        EVENT.EventUnlockAchivement("GO_TO_CASTLE");
                        SavedData.totalCoin = 100;
						SceneManager.LoadSceneAsync(SceneName.HOME);
					}, true);
				break;
		}
	}

	void EVENT_OnTakingCoin(int quantity)
	{
		_levelCoin += quantity;
		totalCoinLabel.text = (SavedData.totalCoin + _levelCoin).ToString ();
        NB_Singleton<SFXManager>.Instance.PlayCoinSFXClip();
	}

	/// <summary>
	/// Hearts with index below maxHeal are shown and those below heal are full; e.g. heal 2,
	/// maxHeal 3 and five sprites give full, full, empty, hidden, hidden.
	/// </summary>
	void EVENT_OnCharacterHPChanged(int heal, int maxHeal)
	{
		for (int i=0; i<heartSprites.Length; ++i)
		{
			if (i >= maxHeal)
			{
				heartSprites[i].gameObject.SetActive(false);
				continue;
			}
			heartSprites[i].gameObject.SetActive(true);

			if (i < heal)
			{
				heartSprites[i].spriteName = fullHealthSprite;
				continue;
			}

			heartSprites[i].spriteName = emptyHealthSprite;
		}
	}
}
