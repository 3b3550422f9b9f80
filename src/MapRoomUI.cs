/*
 * Shows one minimap room. Hidden rooms keep their sprite and glow off, and unlocked rooms show the
 * sprite and play a glow tween while current.
 */
using UnityEngine;

public class MapRoomUI : MonoBehaviour
{

	public UISprite roomSprite, glowSprite;
	public TweenAlpha glowTween;
	public bool hidden = true;

	private void OnEnable()
	{
		if (hidden)
		{
			roomSprite.enabled = false;
			glowSprite.gameObject.SetActive(false);
		}
		else
		{
			roomSprite.enabled = true;
			glowSprite.enabled = true;
		}
	}

	internal void Active()
	{
		if (!hidden)
		{
			roomSprite.enabled = true;
			glowSprite.gameObject.SetActive(true);
			glowTween.enabled = true;
			glowTween.PlayForward();
		}
	}

	internal void Deactive()
	{
		if (!hidden)
		{
			glowTween.ResetToBeginning();
			glowTween.enabled = false;
			glowSprite.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// This only clears the flag; the sprite appears on the next Active call or OnEnable.
	/// </summary>
	internal void Unlock()
	{
		hidden = false;
	}

	internal void Lock()
	{
		hidden = true;
		roomSprite.enabled = false;
		glowSprite.gameObject.SetActive(false);
	}
}
