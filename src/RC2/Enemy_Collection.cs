/*
 * An asset that lists enemy definitions. Each definition pairs a prefab and type with base stats
 * and per-level rates, plus level ranges mapped to form ids. Each Get method scales one base stat
 * linearly: base times (1 + level × rate).
 */
using System.Collections.Generic;
using UnityEngine;

namespace RC2
{
    public class EnemyCollection : ScriptableObject
    {
        public List<EnemyDefinition> enemyDefinitions;

    }

    [System.Serializable]
    public class EnemyDefinition
    {
        public string id;
        public string displayName;
        public EnemyType enemyType;
        /// <summary>
        /// Each form covers a level range from minLevel to maxlevel and carries a form id. Nothing
        /// in these classes picks a form for a given level.
        /// </summary>
        public EnemyLevelForm[] levelForms;
        public GameObject enemyPrefab;

        public int maxLevel;
        public float basicHP;
        public float minBasicMoveSpeed;
        public float maxBasicMoveSpeed;
        public float minBasicDamage;
        public float maxBasicDamage;
        public float minBasicFireSpeed;
        public float maxBasicFireSpeed;
        public float damageLevelRate;
        public float moveSpeedLevelRate;
        public float fireSpeedLevelRate;
        public float healthPointLevelRate;

        /// <summary>
        /// Example: basicHP 100, rate 0.1 and level 3 give 100 + 3 × 0.1 × 100 = 130. Level 0
        /// returns the base value, and maxLevel is not applied here.
        /// </summary>
        internal float GetHP(int level)
        {
            return this.basicHP + level * this.healthPointLevelRate * this.basicHP;
        }

        internal float GetMinDamage(int level)
        {
            return this.minBasicDamage + level * this.damageLevelRate * this.minBasicDamage;
        }

        internal float GetMaxDamage(int level)
        {
            return this.maxBasicDamage + level * this.damageLevelRate * this.maxBasicDamage;
        }

        internal float GetMinFireSpeed(int level)
        {
            return this.minBasicFireSpeed + level * this.fireSpeedLevelRate * this.minBasicFireSpeed;
        }
        internal float GetMaxFireSpeed(int level)
        {
            return this.maxBasicFireSpeed + level * this.fireSpeedLevelRate * this.maxBasicFireSpeed;
        }

        internal float GetMinMoveSpeed(int level)
        {
            return this.minBasicMoveSpeed + level * this.moveSpeedLevelRate * this.minBasicMoveSpeed;
        }

        internal float GetMaxMoveSpeed(int level)
        {
            return this.maxBasicMoveSpeed + level * this.moveSpeedLevelRate * this.maxBasicMoveSpeed;
        }
    }

    [System.Serializable]
    public class EnemyLevelForm
    {
    	public int minLevel;
    	public int maxlevel;
    	public string formId;
    }
}
