/*
 * Shows a suggestion box for 4.5 seconds after the character respawns while free keys remain.
 * Pressing it plays an interstitial ad whose callback sends a key toward the character. Start
 * subscribes to the character-state event and OnDestroy unsubscribes. Both entry points do nothing
 * when GS.Available is false.
 */
using UnityEngine;
using System.Collections;
using GameSparks.Core;

public class AdSuggestionWidget : MonoBehaviour
{
    public GameObject suggestionBox;

    /// <summary>
    /// Holds the running hide timer so that a later respawn can cancel it.
    /// </summary>
    Coroutine _boxShown;

    void Start()
    {
        EVENT.OnCharacterStateChanged += EVENT_OnCharacterStateChanged;
        suggestionBox.SetActive(false);
    }

    void OnDestroy()
    {
        EVENT.OnCharacterStateChanged -= EVENT_OnCharacterStateChanged;
    }

    void EVENT_OnCharacterStateChanged (object sender, CharacterStateChangedEventArgs e)
    {
        if(!GS.Available)
            return;

        if(e.characterState == CharacterState.REPSAWN)
        {
            int availableKeyNumber = ObjectGenerator.Instance.GetNumberOfFreeKey();

            if(availableKeyNumber > 0)
            {
                suggestionBox.SetActive(true);

                // Stopping the older timer keeps the box up for a full 4.5 s from the latest
                // respawn, so an earlier coroutine cannot hide it too soon.
                if(_boxShown != null)
                    StopCoroutine(_boxShown);
                
                _boxShown = StartCoroutine(IE_DisableBox());
            }
        }
    }

    IEnumerator IE_DisableBox()
    {
        yield return new WaitForSeconds(4.5f);
        suggestionBox.SetActive(false);
    }

    public void Suggestion_Pressed()
    {
        if(!GS.Available)
            return;

        if(AdsService.Instance != null)
        {
            // The callback picks a key, tweens it over 3 seconds toward the character's transform
            // if one was found, and hides the box even when no key was returned.
            AdsService.Instance.ShowCBInterstial(() => {
                var key = ObjectGenerator.Instance.GetRandomFarestKey();

                if(key != null)
                {
                    LeanTween.move(key.gameObject, CharacterManager.Instance.transform, 3f);
                }

                suggestionBox.SetActive(false);
            });
        }
    }
}
