/*
 * Shows an enemy health bar while enemy HP events arrive and hides it when the character respawns
 * or becomes alive, when the level replays or when a disable event fires. Start subscribes before
 * deactivating the object. The subscriptions stay live while it is inactive, which is how the HP
 * handler can reactivate it.
 */
using UnityEngine;

public class HealthBarManager : MonoBehaviour
{
    public UISprite healthBarValueSprite;
    void Start()
    {
        EVENT.OnEnemyHPChanged += EVENT_OnEnemyHPChanged;
        EVENT.OnCharacterStateChanged += EVENT_OnCharacterStateChanged;
        EVENT.OnLevelStateChanged += EVENT_OnLevelStateChanged;
        EVENT.OnDisableEnemyHealthBar += EVENT_OnDisableEnemyHealthBar;
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        EVENT.OnEnemyHPChanged -= EVENT_OnEnemyHPChanged;
        EVENT.OnCharacterStateChanged -= EVENT_OnCharacterStateChanged;
        EVENT.OnLevelStateChanged -= EVENT_OnLevelStateChanged;
        EVENT.OnDisableEnemyHealthBar -= EVENT_OnDisableEnemyHealthBar;
    }

    void EVENT_OnEnemyHPChanged(float total, float current)
    {
        gameObject.SetActive(true);
        // The fill is current over total, so 30 of 120 gives 0.25.
        healthBarValueSprite.fillAmount = current / total;
    }

    void EVENT_OnCharacterStateChanged(object sender, CharacterStateChangedEventArgs e)
    {
        if (e.characterState == CharacterState.REPSAWN || e.characterState == CharacterState.ALIVE)
        {
            gameObject.SetActive(false);
        }
    }

    void EVENT_OnLevelStateChanged(object sender, LevelStateChangedEventArgs e)
    {
        if (e.levelState == LevelState.ND_HALF_REPLAYING)
        {
            gameObject.SetActive(false);
        }
    }

    void EVENT_OnDisableEnemyHealthBar()
    {
        gameObject.SetActive(false);
    }
}
