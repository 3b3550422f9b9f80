/*
 * Marks a checkpoint when the player first enters its trigger, saves the collider's center as
 * SavedData.checkPoint and broadcasts it. Every other checkpoint whose center differs from the
 * saved one then reverts to its unactive sprite and shows its text again.
 */
using UnityEngine;

public class CheckPoint : MonoBehaviour
{
	public GameObject text;
	public Sprite unactiveCheckPoint;
	public Sprite activeCheckPoint;


	bool _isActive;
	SpriteRenderer _spriteRenderer;
	// Use this for initialization
	void Start()
	{
		EVENT.OnCharacterReachedCheckPoint += EVENT_OnReachedCheckPoint;
		EVENT.OnLevelStateChanged += EVENT_OnLevelStateChanged;

		text.SetActive(true);
		_spriteRenderer = GetComponent<SpriteRenderer>();
		_spriteRenderer.sprite = unactiveCheckPoint;
	}

	void OnDestroy()
	{
		EVENT.OnCharacterReachedCheckPoint -= EVENT_OnReachedCheckPoint;
		EVENT.OnLevelStateChanged -= EVENT_OnLevelStateChanged;
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		// Once active, further entries are ignored until another checkpoint or a replay resets it.
		if (_isActive)
			return;
		if (other.CompareTag(Tag.PLAYER))
		{
			_isActive = true;
			text.SetActive(false);
			// z is left at 0; EVENT_OnReachedCheckPoint compares against this same 2D center.
			SavedData.checkPoint = new Vector3(GetComponent<BoxCollider2D>().bounds.center.x, GetComponent<BoxCollider2D>().bounds.center.y);
			EVENT.EventCharacterReachedCheckPoint();
			_spriteRenderer.sprite = activeCheckPoint;
			NB_Singleton<SFXManager>.Instance.PlayCheckPointSFX();
		}
	}

	void EVENT_OnLevelStateChanged(object sender, LevelStateChangedEventArgs e)
	{
		if (e.levelState == LevelState.ND_HALF_REPLAYING)
		{
			_isActive = false;
			text.SetActive(true);
			_spriteRenderer.sprite = unactiveCheckPoint;

		}
	}
	void EVENT_OnReachedCheckPoint()
	{
		// Exact vector equality against this checkpoint's own center decides whether it is still
		// the saved one.
		if (SavedData.checkPoint!= new Vector3(GetComponent<BoxCollider2D>().bounds.center.x, GetComponent<BoxCollider2D>().bounds.center.y))
		{
			_isActive = false;
			text.SetActive(true);
			_spriteRenderer.sprite =unactiveCheckPoint;
		}
	}
}
