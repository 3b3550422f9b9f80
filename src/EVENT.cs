/*
 * Static event hub. Each event starts with an empty delegate, so raising it needs no null check.
 * Outside code can only add or remove handlers, so that empty delegate stays. Each Event* method
 * raises its event synchronously, so handlers run before the method returns. A handler that throws
 * propagates to the caller and stops later handlers. Static events keep subscribers reachable, so
 * components unsubscribe in OnDestroy, as AdSuggestionWidget does.
 */
using UnityEngine;
using System;

public static class EVENT
{
    public static event Action<string> OnSceneLoaded = delegate {};
    /// <summary>
    /// AdSuggestionWidget listens here for CharacterState.REPSAWN.
    /// </summary>
    public static event EventHandler<CharacterStateChangedEventArgs> OnCharacterStateChanged = delegate {};
    public static event EventHandler<CharacterIsHitEventArgs> OnCharacterIsHit = delegate {};
    /// <summary>
    /// Arguments are passed as (hp, maxHp).
    /// </summary>
    public static event Action<int, int> OnCharacterHPChanged = delegate {};
    public static event Action OnCharacterJumpDown = delegate {};
    public static event Action OnBossDied = delegate {};
    public static event Action OnTrapDoorActived = delegate {};
    /// <summary>
    /// Order is (totalHP, currentHP), with the total first, unlike the character HP event.
    /// </summary>
    public static event Action<float, float> OnEnemyHPChanged = delegate {};
    public static event Action OnDisableEnemyHealthBar = delegate {};
    public static event EventHandler<KeyNumberChangedEventArgs> OnKeyNumberChanged = delegate {};
    public static event EventHandler<LevelStateChangedEventArgs> OnLevelStateChanged = delegate {};
    public static event Action OnEnteredNextLevelDoor = delegate {};
    public static event Action OnExitTheFinalDoor = delegate {};
    public static event Action<int> OnTakingCoin = delegate {};
    public static event Action<int> OnTakingHealItem = delegate {};
    public static event Action OnCharacterReachedCheckPoint = delegate {};

    /// <summary>
    /// Arguments follow EventSpawningItem: position, quantity, onlyHeal flag, time.
    /// </summary>
    public static event Action<Vector3, int, bool, float> OnSpawingItem = delegate {};
    public static event Action OnDroppedKeys= delegate {};

    public static event Action<bool> OnBoughtAnItem = delegate {};
    public static event Action OnInitializedTileMaps = delegate {};

    // Tutorial State
    public static event Action OnFinishedTutorial = delegate {};

    // FlashBang
    public static event Action OnActiveFlashBang = delegate {};

    // camera
    public static event Action<Bounds> OnCurrentCameraAreaChanged = delegate {}; 
    /// <summary>
    /// Arguments are (time, intensity), as passed by EventActiveShakingCamera.
    /// </summary>
    public static event Action<float, float> OnActiveShakingCamera = delegate {}; 

    // gamesparks
    public static event Action<string> OnUnlockAchievment = delegate {}; 
    /// <summary>
    /// Payload carries the player's name and id; see PlayerConnectedEventArgs.
    /// </summary>
    public static event EventHandler<PlayerConnectedEventArgs> OnPlayerConnected = delegate {};
    public static event EventHandler<PlayerHadNewRecordEventArgs> OnPlayerHadNewRecord = delegate {};

    public static void EventSceneLoaded(string sceneName){
        OnSceneLoaded(sceneName);
    }

    /// <summary>
    /// The sender is forwarded unchanged so handlers can tell which object raised it.
    /// </summary>
    public static void EventCharacterStateChanged(object sender, CharacterStateChangedEventArgs eventArgs){
        OnCharacterStateChanged(sender, eventArgs);
    }

    public static void EventCharacterIsHit(object sender, CharacterIsHitEventArgs evenArgs){
        OnCharacterIsHit(sender, evenArgs);
    }

    public static void EventCharacterHPChanged(int hp, int maxHp){
        OnCharacterHPChanged(hp, maxHp);
    }

    public static void EventCharacterJumpDown(){
        OnCharacterJumpDown();
    }

    public static void EventBossDied(){
        OnBossDied();
    }

    public static void EventTrapDoorActived(){
        OnTrapDoorActived();
    }

    public static void EventEnemyHPChanged(float totalHP, float currentHP){
        OnEnemyHPChanged(totalHP, currentHP);
    }

    public static void EventDisableEnemyHealthBar(){
        OnDisableEnemyHealthBar();
    }

    public static void EventKeyNumberChanged(object sender, KeyNumberChangedEventArgs eventArgs){
        OnKeyNumberChanged(sender, eventArgs);
    }

    public static void EventLevelStateChanged(object sender, LevelStateChangedEventArgs evenArgs){
        OnLevelStateChanged(sender, evenArgs);
    }

    public static void EventEnteredNextLevelDoor(){
        OnEnteredNextLevelDoor();
    }

    public static void EventExitTheFinalDoor(){
        OnExitTheFinalDoor();
    }

    public static void EventTakingCoin(int quantity){
        OnTakingCoin(quantity);
    }

    public static void EventTakingHealItem(int quantity){
        OnTakingHealItem(quantity);
    }

    public static void EventCharacterReachedCheckPoint(){
        OnCharacterReachedCheckPoint();
    }

    public static void EventSpawningItem(Vector3 position, int quantity, bool onlyHeal, float time){
        OnSpawingItem(position, quantity, onlyHeal, time);
    }

    public static void EventDroppedKeys(){
        OnDroppedKeys();
    }

    public static void EventBoughtAnItem(bool isBought){
        OnBoughtAnItem(isBought);
    }

    public static void EventInitializedMaps(){
        OnInitializedTileMaps();
    }

    public static void EventFinishedTutorial(){
        OnFinishedTutorial();
    }

    public static void EventActiveFlashBang(){
        OnActiveFlashBang();
    }

    /// <summary>
    /// Handlers get the Bounds by value, so changing it does not affect the caller's copy.
    /// </summary>
    public static void EventCurrentCameraAreaChanged(Bounds bound){
        OnCurrentCameraAreaChanged(bound);
    }

    public static void EventActiveShakingCamera(float time, float intensity){
        OnActiveShakingCamera(time, intensity);
    }

    public static void EventUnlockAchivement(string key){
        OnUnlockAchievment(key);
    }

    public static void EventPlayerConnected(object sender, PlayerConnectedEventArgs evenArgs){
        OnPlayerConnected(sender, evenArgs);
    }

    public static void EventPlayerHadNewRecord(object sender, PlayerHadNewRecordEventArgs evenArgs){
        OnPlayerHadNewRecord(sender, evenArgs);
    }
}
