// Stand-in for the game's own assembly (the StressLevelZero namespaces): the player rig and its death
// event, the spawn gun's master list, zone spawners, and the pool manager, which warms a registered
// pool up with copies of its prefab.
using System;
using System.Collections.Generic;
using StressLevelZero.Data;
using StressLevelZero.Pool;
using StressLevelZero.UI;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StressLevelZero
{
    public static class Player_Health
    {
        public static PlayerDeath OnPlayerDeath;

        /// <summary>
        /// The game's death event, made from an Action. Removing one made from the same method of the
        /// same object takes that handler off.
        /// </summary>
        public class PlayerDeath
        {
            private readonly Action action;

            private PlayerDeath(Action action)
            {
                this.action = action;
            }

            public static implicit operator PlayerDeath(Action action) => new PlayerDeath(action);
            public static PlayerDeath operator +(PlayerDeath a, PlayerDeath b) => new PlayerDeath((Action)Delegate.Combine(a?.action, b?.action));
            public static PlayerDeath operator -(PlayerDeath a, PlayerDeath b) => new PlayerDeath((Action)Delegate.Remove(a?.action, b?.action));

            public void Invoke() => action?.Invoke();
        }
    }
}

namespace StressLevelZero.Rig
{
    public class RigManager : MonoBehaviour
    {
        public void Teleport(Vector3 position, bool zeroVelocity) => transform.position = position;
    }
}

namespace StressLevelZero.UI
{
    public enum CategoryFilters
    {
        Utility
    }
}

namespace StressLevelZero.UI.Radial
{
    public class PopUpMenuView : MonoBehaviour
    {
        public SpawnableObject utilityGunSpawnable;
    }
}

namespace StressLevelZero.Data
{
    public class SpawnableObject : ScriptableObject
    {
        public CategoryFilters category;
        public GameObject prefab;
        public string title;
        public PoolMode mode;
        public float spawnDistance;
        public float spawnStackDistance;
        public float spawnFrequency;
        public int spawnStackCount;
        public int pooledAmount;
        public int warmupAmount;
        public bool isHidden;
        public string _uuid;
    }

    public class SpawnableMasterListData : ScriptableObject
    {
        public SpawnableObject[] objects;
    }
}

namespace StressLevelZero.Props.Weapons
{
    public class SpawnGun : MonoBehaviour
    {
        public SpawnableMasterListData masterList;
    }
}

namespace StressLevelZero.Zones
{
    public class ZoneSpawner : MonoBehaviour
    {
        public SpawnableObject spawnObject;
    }
}

namespace StressLevelZero.Pool
{
    public enum PoolMode
    {
        Stable
    }

    public static class PoolManager
    {
        public static readonly Dictionary<string, SpawnableObject> _registeredSpawnableObjects = new Dictionary<string, SpawnableObject>();
        public static readonly Dictionary<string, List<GameObject>> _pooledObjects = new Dictionary<string, List<GameObject>>();

        /// <summary>
        /// Registers the spawnable under its id and warms its pool up with copies of the prefab as it
        /// stands now.
        /// </summary>
        public static void RegisterPool(SpawnableObject spawnable)
        {
            _registeredSpawnableObjects.Add(spawnable._uuid, spawnable);
            List<GameObject> pool = new List<GameObject>();
            for (int i = 0; i < spawnable.warmupAmount; i++)
            {
                pool.Add(Object.Instantiate(spawnable.prefab));
            }
            _pooledObjects[spawnable._uuid] = pool;
        }
    }
}
