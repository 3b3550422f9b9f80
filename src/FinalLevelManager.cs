/*
 * Runs the final level's gate sequence. Each of the three side boss deaths sends a light orb from
 * the boss to its door symbol while camera and input are taken over, and the third lit symbol
 * opens both gates. The main boss's death also opens them and makes them reusable. FinalLevelGate
 * calls ThroughGate, which fades the character, moves it to the paired gate and may close both
 * gates before raising OnBattleIsReady. The replay states stop the tracked coroutines, close the
 * gates and clear the symbols so the sequence starts over.
 */
using System.Collections;
using UnityEngine;

public class FinalLevelManager : NB_Singleton<FinalLevelManager>
{
    [Header("Gates Symbol")]
    public GameObject gate1;
    public GameObject gate2;

    [Header("Door Symbol")]
    public SpriteRenderer activeSymbol1;
    public SpriteRenderer inactiveSymbol1;

    public SpriteRenderer activeSymbol2;
    public SpriteRenderer inactiveSymbol2;

    public SpriteRenderer activeSymbol3;
    public SpriteRenderer inactiveSymbol3;

    [Header("Effect")]
    public GameObject lightOrb;

    /// <summary>
    /// Number of orbs that have reached their symbol; reaching 3 opens the gates, and replay resets
    /// it to 0.
    /// </summary>
    private int _activeSymbolCount = 0;

    /// <summary>
    /// Starts as an empty delegate, so raising it with no subscribers does not throw.
    /// </summary>
    public static event System.Action<bool> OnBattleIsReady = delegate { };

    /// <summary>
    /// The replay handler uses these handles to stop coroutines still in flight; GoIntoGate fills
    /// the two close handles with the exit gate and then the entry gate, not with gate1 and gate2.
    /// </summary>
    private Coroutine _lightOrbCoroutine;
    private Coroutine _openGate1Coroutine;
    private Coroutine _openGate2Coroutine;
    private Coroutine _closeGate1Coroutine;
    private Coroutine _closeGate2Coroutine;
    private Coroutine _enterGateCoroutine;

    private void Start()
    {
        // Gates start closed and cannot be triggered; each animator stays disabled between clips,
        // so the gate keeps the pose its last clip left.
        gate1.GetComponent<Collider2D>().enabled = false;
        gate1.GetComponent<Animator>().enabled = false;

        gate2.GetComponent<Collider2D>().enabled = false;
        gate2.GetComponent<Animator>().enabled = false;

        // A clear color hides each lit symbol until an orb reaches it.
        activeSymbol1.color = Color.clear;
        activeSymbol2.color = Color.clear;
        activeSymbol3.color = Color.clear;

        PortraitSideBoss1.OnSideBoss1Died += OnSideBoss1Died;
        PortraitSideBoss2.OnSideBoss2Died += OnSideBoss2Died;
        PortraitSideBoss3.OnSideBoss3Died += OnSideBoss3Died;
        PortraitMainBoss.OnMainBossDied += OnMainBossDied;

        EVENT.OnLevelStateChanged += EVENT_OnLevelStateChanged;
        EVENT.OnCharacterStateChanged += EVENT_OnCharacterStateChanged;
    }

    private void OnDestroy()
    {
        PortraitSideBoss1.OnSideBoss1Died -= OnSideBoss1Died;
        PortraitSideBoss2.OnSideBoss2Died -= OnSideBoss2Died;
        PortraitSideBoss3.OnSideBoss3Died -= OnSideBoss3Died;
        PortraitMainBoss.OnMainBossDied -= OnMainBossDied;

        EVENT.OnLevelStateChanged -= EVENT_OnLevelStateChanged;
        EVENT.OnCharacterStateChanged -= EVENT_OnCharacterStateChanged;
    }

    #region Light Orb Movement
    private IEnumerator MoveLightOrb(Vector2 from, Transform to)
    {
        lightOrb.GetComponent<ParticleSystem>().emissionRate = 10;

        lightOrb.transform.position = from;
        lightOrb.SetActive(true);

        CameraFollow.Instance.enabled = false;
        // Camera follow and input stay off for the whole flight, and each tween's update calls
        // ControlCamera to keep the camera on the orb.
        InputManager.Instance.DisableInput();

        bool nextAction = false;

        // Each step sets nextAction from its completion callback, and WaitUntil polls that flag.
        // The rise (2 s), the delayed move (1 s delay, then 4 s) and the fade (1 s) therefore run
        // in turn, about 8 s in all.
        LeanTween.moveLocalY(lightOrb, lightOrb.transform.position.y + 4f, 2f).setOnUpdate((float val) =>
        {
            CameraFollow.Instance.ControlCamera(lightOrb.transform.position);
        }).setOnComplete(() =>
        {
            nextAction = true;
        });
        yield return new WaitUntil(() => nextAction == true);
        nextAction = false;

        LeanTween.move(lightOrb, to.transform, 4f).setDelay(1).setOnUpdate((float val) =>
        {
            CameraFollow.Instance.ControlCamera(lightOrb.transform.position);
        }).setOnComplete(() =>
        {
            nextAction = true;
        });
        yield return new WaitUntil(() => nextAction == true);

        lightOrb.GetComponent<ParticleSystem>().emissionRate = 0;

        // The renderer is enabled and made fully transparent first, so the fade to white starts
        // from invisible.
        to.GetComponent<SpriteRenderer>().enabled = true;
        to.GetComponent<SpriteRenderer>().color = Color.clear;

        nextAction = false;
        LeanTween.color(to.gameObject, Color.white, 1f).setOnUpdate((float val) =>
        {
            CameraFollow.Instance.ControlCamera(to.transform.position);
        }).setOnComplete(() =>
        {
            nextAction = true;
        });
        yield return new WaitUntil(() => nextAction == true);

        CameraFollow.Instance.enabled = true;
        InputManager.Instance.enabled = true;

        _activeSymbolCount++;
        // Example: after the first two orbs the count is 1 and then 2, and nothing opens; the
        // third orb brings it to 3 and both gates open.
        if (_activeSymbolCount == 3)
        {
            _openGate1Coroutine = StartCoroutine(OpenGate(gate1));
            _openGate2Coroutine = StartCoroutine(OpenGate(gate2));
        }
    }
    #endregion

    #region Gate Open/ Close
    private IEnumerator OpenGate(GameObject gate)
    {
        Animator animator = gate.GetComponent<Animator>();

        // The animator is switched on only after the one second wait; State 0 selects the opening
        // clip.
        yield return new WaitForSeconds(1f);

        animator.enabled = true;
        animator.SetInteger("State", 0);

        // Waiting the clip length plus 0.1 s lets the clip finish before the animator is disabled;
        // an unknown clip name gives 0, so only the 0.1 s wait remains.
        float length = GetGateAnimationLength(animator, "Gate_Open");
        yield return new WaitForSeconds(length + 0.1f);

        animator.enabled = false;
        
        // The gate becomes passable only after the animation, when FinalLevelGate turns its
        // collider on.
        gate.GetComponent<FinalLevelGate>().OpenGate();

        yield return null;
    }

    private IEnumerator CloseGate(GameObject gate)
    {
        Animator animator = gate.GetComponent<Animator>();

        yield return new WaitForSeconds(1f);

        animator.enabled = true;
        animator.SetInteger("State", 1);

        float length = GetGateAnimationLength(animator, "Gate_Close");
        yield return new WaitForSeconds(length + 0.1f);

        animator.enabled = false;

        // After the closing clip, this turns the gate's collider off and hides its hint.
        gate.GetComponent<FinalLevelGate>().CloseGate();
    }
    #endregion

    #region Boss Died - Open Gate
    private void OnMainBossDied(Transform from)
    {
        // Clearing cannotGoBack means passing through no longer closes the gates behind the
        // player; FinalLevelGate restores its own value on replay.
        gate1.GetComponent<FinalLevelGate>().cannotGoBack = false;
        gate2.GetComponent<FinalLevelGate>().cannotGoBack = false;
        _openGate1Coroutine = StartCoroutine(OpenGate(gate1));
        _openGate2Coroutine = StartCoroutine(OpenGate(gate2));
    }

    private void OnSideBoss3Died(Transform from)
    {
        _lightOrbCoroutine = StartCoroutine(MoveLightOrb(from.position, activeSymbol3.transform));
    }

    private void OnSideBoss2Died(Transform from)
    {
        _lightOrbCoroutine = StartCoroutine(MoveLightOrb(from.position, activeSymbol2.transform));
    }

    private void OnSideBoss1Died(Transform from)
    {
        _lightOrbCoroutine = StartCoroutine(MoveLightOrb(from.position, activeSymbol1.transform));
    }

    #endregion

    #region LevelState == Replaying - Reset Final Level
    private void EVENT_OnLevelStateChanged(object sender, LevelStateChangedEventArgs e)
    {
        if (e.levelState == LevelState.ST_HALF_REPLAYING || e.levelState == LevelState.ND_HALF_REPLAYING)
        {
            if (_closeGate1Coroutine != null)
            {
                StopCoroutine(_closeGate1Coroutine);
                _closeGate1Coroutine = null;
            }
            if(_closeGate2Coroutine != null)
            {
                StopCoroutine(_closeGate2Coroutine);
                _closeGate2Coroutine = null;
            }
            if (_openGate1Coroutine != null)
            {
                StopCoroutine(_openGate1Coroutine);
                _openGate1Coroutine = null;
            }
            if (_openGate2Coroutine != null)
            {
                StopCoroutine(_openGate2Coroutine);
                _openGate2Coroutine = null;
            }
            if (_enterGateCoroutine != null)
            {
                StopCoroutine(_enterGateCoroutine);
                _enterGateCoroutine = null;
            }

            gate1.GetComponent<Collider2D>().enabled = false;
            gate1.GetComponent<Animator>().enabled = false;
            // Both gates play their closing clip again and end with their colliders off.
            StartCoroutine(CloseGate(gate1));

            gate2.GetComponent<Collider2D>().enabled = false;
            gate2.GetComponent<Animator>().enabled = false;
            gate2.GetComponent<Animator>().Rebind();
            StartCoroutine(CloseGate(gate2));

            // With the count reset, all three side bosses must be beaten again before the symbols
            // open the gates.
            _activeSymbolCount = 0;

            if (_lightOrbCoroutine != null)
            {
                StopCoroutine(_lightOrbCoroutine);
                _lightOrbCoroutine = null;

                // Cancelling the orb's tweens stops their update callbacks from steering the
                // camera. Camera and input are given back here because the stopped coroutine never
                // reaches its own restore step.
                LeanTween.cancel(lightOrb);
                lightOrb.SetActive(false);

                CameraFollow.Instance.enabled = true;
                InputManager.Instance.enabled = true;
            }
            activeSymbol1.color = Color.clear;
            activeSymbol2.color = Color.clear;
            activeSymbol3.color = Color.clear;
        }
    }

    private void EVENT_OnCharacterStateChanged(object sender, CharacterStateChangedEventArgs e)
    {
        if (e.characterState == CharacterState.REPSAWN)
        {
            // After a respawn, both gates reopen if all three symbols were lit, so gates that
            // GoIntoGate closed behind the player become usable again.
            if(_activeSymbolCount == 3)
            {
                _openGate1Coroutine = StartCoroutine(OpenGate(gate1));
                _openGate2Coroutine = StartCoroutine(OpenGate(gate2));
            }
        }
    }

    #endregion

    private IEnumerator GoIntoGate(GameObject enterGate, GameObject exitGate, bool cannotGoBack)
    {
        // Turning both colliders off at once keeps either gate from being triggered again during
        // the transfer.
        if (cannotGoBack)
        {
            enterGate.GetComponent<Collider2D>().enabled = false;
            exitGate.GetComponent<Collider2D>().enabled = false;
        }

        InputManager.Instance.DisableInput();
        // The character fades out over 0.5 s, is moved to the exit gate while invisible, and fades
        // back in over 0.5 s.
        LeanTween.color(CharacterManager.Instance.gameObject, Color.clear, 0.5f);
        yield return new WaitForSeconds(0.5f);
        CharacterManager.Instance.transform.position = exitGate.transform.position;
        LeanTween.color(CharacterManager.Instance.gameObject, Color.white, 0.5f);
        yield return new WaitForSeconds(0.5f);

        if (cannotGoBack)
        {
            // Closing starts only after the move. Each close waits 1 s and then plays its clip, so
            // it ends after OnBattleIsReady has been raised.
            _closeGate1Coroutine = StartCoroutine(CloseGate(exitGate));
            _closeGate2Coroutine = StartCoroutine(CloseGate(enterGate));
        }

        yield return new WaitForSeconds(0.1f);
        InputManager.Instance.enabled = true;

        // Raised with true on every pass, whether or not the gates close.
        OnBattleIsReady(true);
    }

    #region Get Animation Clip Length
    private float GetGateAnimationLength(Animator animator, string clipName)
    {
        RuntimeAnimatorController controller = animator.runtimeAnimatorController;
        // Linear search by name over every clip of the controller; the first match wins.
        for (int i = 0; i < controller.animationClips.Length; i++)
        {
            if (controller.animationClips[i].name == clipName)
            {
                return controller.animationClips[i].length;
            }
        }

        return 0;
    }

    #endregion

    #region Enter Gate
    /// <summary>
    /// FinalLevelGate always passes its own cannotGoBack, so the default of true applies only to
    /// callers that leave it out.
    /// </summary>
    internal void ThroughGate(GameObject enterGate, GameObject exitGate, bool cannotGoBack = true)
    {
        _enterGateCoroutine = StartCoroutine(GoIntoGate(enterGate, exitGate, cannotGoBack));
    }
    #endregion
}
