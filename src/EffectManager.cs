/*
 * Pools particle and animator effects by id and plays them at a target transform, either for a
 * given time or for the length of their animation. Play and PlayAnimation get an entry from
 * GetAvailableFX, which reuses an idle pooled entry or instantiates a new one from
 * effectCollection. They then hand it to a Timing coroutine that sets isUsing while the effect
 * runs and clears it at the end. A scene load or the ND_HALF_REPLAYING state stops every in-use
 * effect and returns it to the pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WeltaFen;
using MovementEffects;

public class EffectManager : NB_Singleton<EffectManager>
{
    const string SMOKE = "enemy_dead_smoke";
    const string BLOOD = "enemy_dead_bloody_red";

    public EffectCollection effectCollection;
    /// <summary>
    /// Entries are added by GetAvailableFX and not removed here; an entry's isUsing flag is what
    /// keeps two plays from sharing one instance.
    /// </summary>
    public List<Fish<EffectEntity>> fxPool = new List<Fish<EffectEntity>>();
    /// <summary>
    /// One counter is shared by every id, so instance names stay distinct within the manager: the
    /// first two instances created are named "id #0" and "id #1" even when their ids differ.
    /// </summary>
    int _count = 0;

    void Start()
    {
        EVENT.OnLevelStateChanged += EVENT_OnLevelStateChanged;
        EVENT.OnSceneLoaded += EVENT_OnSceneLoaded;
    }

    private void OnDestroy()
    {
        EVENT.OnLevelStateChanged -= EVENT_OnLevelStateChanged;
        EVENT.OnSceneLoaded -= EVENT_OnSceneLoaded;
    }

    private void EVENT_OnLevelStateChanged(object sender, LevelStateChangedEventArgs e)
    {
        if (e.levelState == LevelState.ND_HALF_REPLAYING)
        {
            for (int i = 0; i < fxPool.Count; i++)
            {
                if (fxPool[i].isUsing)
                {
                    fxPool[i].dataObj.Stop();
                    fxPool[i].isUsing = false;
                }
            }
        }
    }

    private void EVENT_OnSceneLoaded(string sceneName)
    {
        for (int i = 0; i < fxPool.Count; i++)
        {
            if (fxPool[i].isUsing)
            {
                fxPool[i].dataObj.Stop();
                fxPool[i].isUsing = false;
            }
        }
    }

    internal void Play(string id, Transform target, float time, int intensity = 0, Action onFinish = null)
    {
        // When the saved blood setting is off, the blood effect is swapped for smoke before the
        // lookup, so callers can always request the blood id.
        if(!SavedData.bloody && id == BLOOD)
        {
            id = SMOKE;
        }
        Fish<EffectEntity> fish = GetAvailableFX(id);
        // An id found in neither the pool nor effectCollection gives null, and the play is skipped
        // without an error.
        if (fish != null)
        {
            Timing.RunCoroutine(IEPLay(fish, target, time, intensity, onFinish));
        }
    }

    internal void PlayAnimation(string id, Transform target, Action onFinish = null)
    {
        Fish<EffectEntity> fish = GetAvailableFX(id);
        if (fish != null)
        {
            Timing.RunCoroutine(IEPlayAnimation(fish, target, onFinish));
        }
    }



    IEnumerator<float> IEPLay(Fish<EffectEntity> fish, Transform target, float time, int intensity, Action onFinish = null)
    {
        fish.dataObj.effect.transform.position = target.position;
        fish.dataObj.effect.transform.rotation = target.rotation;

        fish.isUsing = true;

        if (fish.dataObj.particle != null)
        {
            fish.dataObj.particle.Clear();
            fish.dataObj.particle.Play();
            // An intensity above zero adds an immediate burst of that many particles on top of the
            // system's own emission; for example, 20 emits 20 particles at once.
            if (intensity > 0)
            {
                fish.dataObj.particle.Emit(intensity);
            }
            var em =  fish.dataObj.particle.emission;
            em.enabled = true;
        }
        else
        {
            Debug.Log("particle is null");
        }
        if (fish.dataObj.animator != null)
        {
            fish.dataObj.effect.SetActive(true);
            // Rebind resets the animator so a reused instance restarts its animation instead of
            // continuing from the previous play.
            fish.dataObj.animator.Rebind();
        }

        yield return Timing.WaitForSeconds(time);

        if (fish.dataObj.particle != null)
        {
            if (intensity > 0)
            {
                fish.dataObj.particle.Emit(0);
            }
            var em = fish.dataObj.particle.emission;
            em.enabled = false;
            fish.dataObj.particle.Stop();
        }
        if (fish.dataObj.animator != null)
        {
            fish.dataObj.effect.SetActive(false);
        }

        if (onFinish != null)
        {
            onFinish();
        }

        // Parking the object at (-10000, -10000) keeps lingering particles of an object that stays
        // active out of view until its next use.
        fish.dataObj.effect.transform.position = Vector2.one * -10000;
        fish.isUsing = false;
    }

    IEnumerator<float> IEPlayAnimation(Fish<EffectEntity> fish, Transform target, Action onFinish = null, float coefficient = 1f)
    {
        fish.dataObj.effect.transform.position = target.position;
        fish.dataObj.effect.transform.rotation = target.rotation;

        fish.isUsing = true;

        fish.dataObj.effect.SetActive(true);
        fish.dataObj.animator.Rebind();
        // The length of the layer 0 state after Rebind sets how long the instance stays in use;
        // coefficient scales it, but PlayAnimation always leaves it at 1.
        var info = fish.dataObj.animator.GetCurrentAnimatorStateInfo(0);
        yield return Timing.WaitForSeconds(info.length * coefficient);

        if (fish.dataObj.animator != null)
        {
            fish.dataObj.effect.SetActive(false);
        }

        if (onFinish != null)
        {
            onFinish();
        }
        fish.isUsing = false;
    }

    internal Fish<EffectEntity> GetAvailableFX(string id)
    {
        // Reuse needs an exact id match on an entry whose isUsing is false; the first such entry
        // in list order wins.
        for (int i = 0; i < fxPool.Count; i++)
        {
            if(fxPool[i].dataObj.id == id && !fxPool[i].isUsing)
            {
                return fxPool[i];
            }
        }
        for (int i = 0; i < effectCollection.effects.Count; i++)
        {
            if (id == effectCollection.effects[i].id)
            {
                EffectEntity entity = new EffectEntity(effectCollection.effects[i]);
                GameObject effectObject = Instantiate(effectCollection.effects[i].effect);
                effectObject.transform.parent = transform;
                effectObject.name = entity.id + " #" + _count;
                _count++;
                entity.effect = effectObject;

                // New entries start with isUsing false, and both play coroutines mark them in use
                // when they start.
                Fish<EffectEntity> fish = new Fish<EffectEntity>(entity, false);
                fxPool.Add(fish);

                return fish;
            }
        }
        return null;
    }
}
