/*
 * Checks through the Host level builder what NPCScalingCMI does to its ZoneSpawner in the first
 * frame, when Start runs. Each test starts the mod afresh, which empties the scene and both
 * PoolManager tables, then builds a "Walker" enemy from Host.Enemy. That prefab's root-path body
 * has mass 10, its Hips body has mass 5, its muscles are 100, 1 and 10, and its hips damper is 4.
 * The tests then compare these values on the pooled copies and on the prefab.
 */
using FloorOne_Telnerex_36;
using PuppetMasta;
using StressLevelZero.Data;
using StressLevelZero.Pool;
using StressLevelZero.UI;
using StressLevelZero.Zones;
using UnityEngine;
using Xunit;

public class NPCScalingTests
{
    private static readonly Vector3 Unscaled = Vector3.one;

    /// <summary>
    /// A started game whose player rig holds one master-list enemy, "Walker", of the kind TKind marks.
    /// </summary>
    private static SpawnableObject Level<TKind>(string rootPath) where TKind : MonoBehaviour
    {
        Host.StartMod();
        SpawnableObject enemy = Host.Enemy<TKind>("Walker", rootPath);
        Host.Rig(new Vector3(0f, 0f, 0f), enemy);
        return enemy;
    }

    /// <summary>
    /// Scale, the two masses, the muscle spring, weight and damper, and the hips damper.
    /// </summary>
    private static (Vector3, float, float, float, float, float, float) State(GameObject enemy)
    {
        // GetComponentsInChildren lists a parent's components before its children's, so bodies[0]
        // is the body at the end of rootPath and bodies[1] is the one on Hips.
        Rigidbody[] bodies = enemy.GetComponentsInChildren<Rigidbody>();
        PuppetMaster puppet = enemy.GetComponent<PuppetMaster>();
        return (enemy.transform.localScale, bodies[0].mass, bodies[1].mass, puppet.muscleSpring, puppet.muscleWeight, puppet.muscleDamper, enemy.GetComponentInChildren<ConfigurableJoint>().slerpDrive.positionDamper);
    }

    [Fact]
    public void APowerLegsSpawnerAtScaleTwoSpawnsARegisteredScaledCopyAndThePrefabIsLeftAsItWas()
    {
        SpawnableObject enemy = Level<BehaviourPowerLegs>("Physics/Root_M");
        ZoneSpawner spawner = Host.Spawner(enemy, 2f);
        Engine.Frame(0.1f);

        SpawnableObject scaled = Assert.Single(PoolManager._registeredSpawnableObjects.Values);
        // The title is the enemy's title, then " Scaled ", then the spawner's scale as Vector3
        // prints it, with one decimal.
        Assert.Equal(("Walker Scaled (2.0, 2.0, 2.0)", CategoryFilters.Utility), (scaled.title, scaled.category));
        Assert.Same(scaled, spawner.spawnObject);
        // RegisterPool makes warmupAmount copies, so the registered spawnable must carry a
        // warmupAmount of 10.
        Assert.Equal(10, PoolManager._pooledObjects[scaled._uuid].Count);
        // At scale 2 a PowerLegs copy doubles both masses and all three muscle values (10 to 20, 5
        // to 10, 100 to 200, 1 to 2, 10 to 20), while the hips damper stays at 4.
        Assert.All(PoolManager._pooledObjects[scaled._uuid], e => Assert.Equal((new Vector3(2f, 2f, 2f), 20f, 10f, 200f, 2f, 20f, 4f), State(e)));
        // The pool holds the scaled copies, while the master-list prefab keeps its unscaled
        // values.
        Assert.Equal((Unscaled, 10f, 5f, 100f, 1f, 10f, 4f), State(enemy.prefab));
    }

    [Fact]
    public void AnOmniwheelAtHalfScaleHasItsMusclesAndHipsDamperScaledInThePoolAndRestoredOnThePrefab()
    {
        SpawnableObject enemy = Level<BehaviourOmniwheel>("Physics/Root");
        ZoneSpawner spawner = Host.Spawner(enemy, 0.5f);
        Engine.Frame(0.1f);

        // At 0.5 an Omniwheel copy keeps its masses and muscle weight, and its spring halves to
        // 50. Its hips damper halves to 2, while its muscle damper doubles to 20.
        Assert.Equal((new Vector3(0.5f, 0.5f, 0.5f), 10f, 5f, 50f, 1f, 20f, 2f), State(PoolManager._pooledObjects[spawner.spawnObject._uuid][0]));
        Assert.Equal((Unscaled, 10f, 5f, 100f, 1f, 10f, 4f), State(enemy.prefab));
    }

    /// <summary>
    /// A kind marker that is none of the PuppetMasta behaviour classes, so only the transform scale
    /// changes.
    /// </summary>
    private class Turret : MonoBehaviour { }

    [Fact]
    public void AnEnemyOfAnotherKindIsScaledInThePoolWithItsMassesAndMusclesAsTheyWere()
    {
        SpawnableObject enemy = Level<Turret>("Physics/Root_M");
        ZoneSpawner spawner = Host.Spawner(enemy, 2f);
        Engine.Frame(0.1f);

        Assert.Equal((new Vector3(2f, 2f, 2f), 10f, 5f, 100f, 1f, 10f, 4f), State(PoolManager._pooledObjects[spawner.spawnObject._uuid][0]));
        Assert.Equal((Unscaled, 10f, 5f, 100f, 1f, 10f, 4f), State(enemy.prefab));
    }

    [Fact]
    public void ASecondSpawnerOfTheSameEnemyAndScaleReusesTheRegisteredSpawnable()
    {
        SpawnableObject enemy = Level<BehaviourPowerLegs>("Physics/Root_M");
        ZoneSpawner first = Host.Spawner(enemy, 2f);
        ZoneSpawner second = Host.Spawner(enemy, 2f);
        Engine.Frame(0.1f);

        Assert.Same(Assert.Single(PoolManager._registeredSpawnableObjects.Values), first.spawnObject);
        Assert.Same(first.spawnObject, second.spawnObject);
    }

    [Fact]
    public void AtScaleOneOrWithNoPlayerRigNothingIsRegistered()
    {
        SpawnableObject enemy = Level<BehaviourPowerLegs>("Physics/Root_M");
        ZoneSpawner spawner = Host.Spawner(enemy, 1f);
        Engine.Frame(0.1f);
        Assert.Empty(PoolManager._registeredSpawnableObjects);
        Assert.Same(enemy, spawner.spawnObject);

        // Starting again empties the scene, and Host.Rig is not called, so this second half runs
        // with no RigManager.
        Host.StartMod();
        enemy = Host.Enemy<BehaviourPowerLegs>("Walker", "Physics/Root_M");
        spawner = Host.Spawner(enemy, 2f);
        Engine.Frame(0.1f);
        Assert.Empty(PoolManager._registeredSpawnableObjects);
        Assert.Same(enemy, spawner.spawnObject);
    }

    [Fact]
    public void TheMasterListIsSearchedWhateverTheCaseAndGivesNullForABlacklistedOrUnknownName()
    {
        Host.StartMod();
        SpawnableObject walker = Host.Enemy<BehaviourPowerLegs>("Walker", "Physics/Root_M");
        SpawnableObject blacklisted = Host.Enemy<BehaviourPowerLegs>(NPCScalingCMI.Lists.blacklistedItems[0], "Physics/Root_M");
        Host.Rig(new Vector3(0f, 0f, 0f), walker, blacklisted);

        // The lookup ignores case, and the blacklisted name gives null even when written in upper
        // case.
        Assert.Same(walker.prefab, NPCScalingCMI.GetObjectFromMasterList("wALKER"));
        Assert.Null(NPCScalingCMI.GetObjectFromMasterList(blacklisted.title.ToUpper()));
        Assert.Null(NPCScalingCMI.GetObjectFromMasterList("Nobody"));
    }
}
