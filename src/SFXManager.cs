/*
 * Plays game sound effects through separate AudioSources grouped by origin: character, character
 * projectiles, enemies, enemy deaths, enemy projectiles and other effects. Other code reaches it
 * as a singleton and calls the Play methods, each of which does nothing while SavedData.muteSFX is
 * set. Start applies the saved mute flag to four sources and subscribes to level state changes,
 * which stop four sources when a half replay starts; OnDestroy removes that subscription.
 */
using UnityEngine;
using System.Collections;

public class SFXManager : NB_Singleton<SFXManager>
{
	[Header("Character's SFX")] [Space(10)]
	public AudioSource characterSFXSource;
	public AudioClip jumpClip;
	public AudioClip hurtClip;

	[Header("Character's Projecttile SFX")]
	public AudioSource characterProjecttileSFXSource;




	[Header("Enemy's SFX")]	[Space(10)]
	public AudioSource enemySFXSource;
	public AudioSource enemyDeadSFXSource;
	public AudioClip ghostPaintingClip;
	public AudioClip spawnMobSFXClip;

	[Header("Enemy's Projecttile SFX")]
	public AudioSource enemyProjecttileSFXSource;

	[Header("Other effects SFX")]
	public AudioSource otherSFXSource;
	public AudioClip disapearClip;
	public AudioClip teleportClip;
	public AudioClip coinSFXClip;
	public AudioClip healSFXClip;
	public AudioClip openDoor;
	public AudioClip pickUpKey;
	public AudioClip rankBreakClip;
	public AudioClip checkPointClip;
	public AudioClip chestOpenSFX;

	// Use this for initialization
	void Start()
	{
		// Mirrors the saved setting onto the sources' mute flags; the Play methods also check
		// SavedData.muteSFX themselves.
		MuteSFX(SavedData.muteSFX);
		EVENT.OnLevelStateChanged+= EVENT_OnLevelStateChanged;
	}

	private void OnDestroy()
	{
		// EVENT is reached through its type, so the handler must be removed here or the event
		// would keep calling into a destroyed component.
		EVENT.OnLevelStateChanged -= EVENT_OnLevelStateChanged;
	}
	/// <summary>
	/// Only the character, character projectile, other and enemy projectile sources are touched
	/// here.
	/// </summary>
	public void MuteSFX(bool mute)
	{
		characterSFXSource.mute = mute;
		characterProjecttileSFXSource.mute = mute;
		otherSFXSource.mute = mute;
		enemyProjecttileSFXSource.mute = mute;
	}

	void EVENT_OnLevelStateChanged(object sender, LevelStateChangedEventArgs e)
	{
		switch (e.levelState)
		{
			// Only this state stops sound; enemyDeadSFXSource and enemyProjecttileSFXSource keep
			// playing.
			case LevelState.ST_HALF_REPLAYING:
				characterSFXSource.Stop();
				characterProjecttileSFXSource.Stop();
				enemySFXSource.Stop();
				otherSFXSource.Stop();
				break;
		}
	}

	
	internal void PlayCharacterProjectileStartSFX(AudioClip clip)
	{
		// Start, end and hit clips share one source; PlayOneShot lets them overlap rather than cut
		// each other off.
		if (SavedData.muteSFX)
			return;
		this.characterProjecttileSFXSource.PlayOneShot(clip);
	}


	internal void PlayCharacterProjecttileEndSFX(AudioClip clip)
	{
		if (SavedData.muteSFX)
			return;
		this.characterProjecttileSFXSource.PlayOneShot(clip);
	}
	internal void PlayCharacterProjecttileHitSFX(AudioClip clip)
	{
		if (SavedData.muteSFX)
			return;
		this.characterProjecttileSFXSource.PlayOneShot(clip);
	}
	internal void PlayJumpClip()
	{
		if (SavedData.muteSFX)
			return;
		this.characterSFXSource.PlayOneShot(jumpClip);
	}

	internal void PlayCharacterIsHurtSFX()
	{
		if (SavedData.muteSFX)
			return;
		this.characterSFXSource.PlayOneShot(hurtClip);
	}

	internal void PlayTeleportClip()
	{
		if (SavedData.muteSFX)
			return;
		this.otherSFXSource.PlayOneShot(teleportClip);
	}

	internal void PlayDisapearClip()
	{
		if (SavedData.muteSFX)
			return;
		this.otherSFXSource.PlayOneShot(disapearClip);
	}

	internal void PlayCoinSFXClip()
	{
		if (SavedData.muteSFX)
			return;
		this.otherSFXSource.PlayOneShot(coinSFXClip);
	}

	internal void PlayHealSFXClip()
	{
		if (SavedData.muteSFX)
			return;
		this.otherSFXSource.PlayOneShot(healSFXClip);
	}

	internal void PlayOpenDoorSFX()
	{
		if (SavedData.muteSFX)
			return;
		this.otherSFXSource.PlayOneShot(openDoor);
	}

	internal void PlayPickUpKeySFX()
	{
		if (SavedData.muteSFX)
			return;
		this.otherSFXSource.PlayOneShot(pickUpKey);
	}

	internal void PlayRankBreakSFX()
	{
		if (SavedData.muteSFX)
			return;
		this.otherSFXSource.PlayOneShot(rankBreakClip);
	}

	internal void PlayCheckPointSFX()
	{
		if (SavedData.muteSFX)
			return;
		this.otherSFXSource.PlayOneShot(checkPointClip);
	}
	internal void PlayChestOpenSFX()
	{
		if (SavedData.muteSFX)
			return;
		this.otherSFXSource.PlayOneShot(chestOpenSFX);
	}

	internal void PlayGhostPaintingActive()
	{
		if (SavedData.muteSFX)
			return;
		this.enemySFXSource.PlayOneShot(ghostPaintingClip);

	}

	internal void PlayEnemyDeadSFX(AudioClip clip, bool loop = false,float time = 0)
	{
		if (SavedData.muteSFX)
			return;
		// Clearing loop also lets a clip still looping from an earlier call end after its current
		// pass.
		if (!loop)
		{
			enemyDeadSFXSource.loop = loop;
			enemyDeadSFXSource.PlayOneShot(clip);
		}
		else
		{
			// Looping needs the source's own clip and Play, since PlayOneShot ignores loop;
			// StopSound ends it after time seconds, e.g. time 2 stops the loop two seconds later.
			enemyDeadSFXSource.clip = clip;
			enemyDeadSFXSource.loop = loop;
			enemyDeadSFXSource.Play();

			StartCoroutine(StopSound(enemyDeadSFXSource, time));
		}
		
	}

	IEnumerator StopSound(AudioSource source,float time)
	{
		// Stop halts everything on the source, including any one-shots started on it meanwhile.
		yield return new WaitForSeconds(time);
		source.Stop();

	}

	internal void PlaySpawnMobSFX()
	{
		if (SavedData.muteSFX)
			return;
		this.enemySFXSource.PlayOneShot(spawnMobSFXClip);
	}

	internal void PlayEnemySFX(AudioClip clip)
	{
		if (SavedData.muteSFX)
			return;
		this.enemySFXSource.PlayOneShot(clip);
	}

	internal void PlayEnemyProjectileStartSFX(AudioClip clip)
	{
		if (SavedData.muteSFX)
			return;
		this.enemyProjecttileSFXSource.PlayOneShot(clip);


	}

	internal void PlayEnemyProjecttileEndSFX(AudioClip clip)
	{
		if (SavedData.muteSFX)
			return;
		this.enemyProjecttileSFXSource.PlayOneShot(clip);
	}
}
