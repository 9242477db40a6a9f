using System;
using UnityEngine;

/// <summary>
/// The waves of a map (Resources/DataSpawnEnemy/DataSpawnEnemyMap{n}): each wave is groups of one
/// enemy kind (indexEnemy into ObjectManager.allEnemy), countEnemy of them, the group after
/// timeSpawnGroup seconds and each enemy timeSpawn after the one before.
/// </summary>
public class DataSpawnEnemy : ScriptableObject
{
    [Serializable]
    public class EnemySpawn
    {
        public int indexEnemy;
        public int countEnemy;
        public float timeSpawnGroup;
        public float timeSpawn;
    }

    [Serializable]
    public class Wave
    {
        public EnemySpawn[] enemySpawns;
    }

    public Wave[] waves;
}
