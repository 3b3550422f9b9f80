/*
 * Pools enemy projectile objects by id and creates them from epCollection when no reusable one
 * exists. Callers get an entry from GetAvailableEP and handle its isUsing flag and active state
 * themselves. A scene load or the ND_HALF_REPLAYING state deactivates every pooled projectile and
 * marks it free.
 */
using WeltaFen;
using System.Collections.Generic;
using UnityEngine;

public class EnemyProjectileManager : NB_Singleton<EnemyProjectileManager>
{
    public EnemyProjectileCollection epCollection;
    public List<Fish<EProjectileEntity>> _epPool = new List<Fish<EProjectileEntity>>();
    int _count = 0;

    private void Start()
    {
        EVENT.OnLevelStateChanged += EVENT_OnLevelStateChanged;
        EVENT.OnSceneLoaded += EVENT_OnSceneLoaded;
    }

    private void OnDestroy()
    {
        EVENT.OnLevelStateChanged -= EVENT_OnLevelStateChanged;
        EVENT.OnSceneLoaded -= EVENT_OnSceneLoaded;
    }

    internal Fish<EProjectileEntity> GetAvailableEP(string id)
    {
        for (int i = 0; i < _epPool.Count; i++)
        {
            if (_epPool[i].dataObj.id == id)
            {
                // An entry counts as free when isUsing is false or when its object has been
                // deactivated, so a projectile switched off elsewhere is reclaimed even if its
                // flag was left set.
                if (!_epPool[i].isUsing || !_epPool[i].dataObj.projectile.activeSelf)
                {
                    return _epPool[i];
                }
            }
        }
        for (int i = 0; i < epCollection.eps.Count; i++)
        {
            if (epCollection.eps[i].id == id)
            {
                EProjectileEntity entity = new EProjectileEntity(epCollection.eps[i]);
                GameObject bullet = Instantiate(epCollection.eps[i].projectile);
                bullet.transform.parent = transform;
                bullet.name = entity.id + " #" + _count;
                _count++;
                entity.projectile = bullet;

                // The new entry is returned with isUsing false; nothing here marks it or changes
                // its active state.
                Fish<EProjectileEntity> fish = new Fish<EProjectileEntity>(entity, false);

                _epPool.Add(fish);
                return fish;
            }
        }
        // An unknown id is logged and gives null, so callers must handle a missing projectile.
        Debug.Log(id + " is not existed");
        return null;
    }

    private void EVENT_OnLevelStateChanged(object sender, LevelStateChangedEventArgs e)
    {
        if (e.levelState == LevelState.ND_HALF_REPLAYING)
        {
            for (int i = 0; i < _epPool.Count; i++)
            {
                _epPool[i].isUsing = false;
                _epPool[i].dataObj.projectile.SetActive(false);
            }
        }
    }

    private void EVENT_OnSceneLoaded(string sceneName)
    {
        for (int i = 0; i < _epPool.Count; i++)
        {
            _epPool[i].isUsing = false;
            _epPool[i].dataObj.projectile.SetActive(false);
        }
    }
}
