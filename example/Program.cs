// The host's part, as the game and its loader would do it: loads the mod, then builds a small level
// that uses both of its components.
using System;
using System.Collections.Generic;
using System.Reflection;
using FloorOne_Telnerex_36;
using MelonLoader;
using ModThatIsNotMod.MonoBehaviours;
using PuppetMasta;
using StressLevelZero.Data;
using StressLevelZero.Pool;
using StressLevelZero.Props.Weapons;
using StressLevelZero.Rig;
using StressLevelZero.UI.Radial;
using StressLevelZero.Zones;
using UnityEngine;

MelonInfoAttribute info = Host.StartMod();
Console.WriteLine($"Loaded {info.Name} {info.Version} by {info.Author}");

GameObject target = new GameObject("Destination") { transform = { position = new Vector3(10f, 0f, 0f) } };
TriggerTeleportPlayerToTarget zone = Host.Zone("FeetOnly", new Dictionary<string, string> { ["triggerDelay"] = "1" }, target);
Console.WriteLine($"{nameof(TriggerTeleportPlayerToTarget)} created on {zone.name}");

SpawnableObject enemy = Host.Enemy<BehaviourPowerLegs>("Walker", "Physics/Root_M");
ZoneSpawner spawner = Host.Spawner(enemy, 2f);
Console.WriteLine($"{nameof(NPCScalingCMI)} created on {spawner.name}");

GameObject rig = Host.Rig(new Vector3(0f, 0f, -5f), enemy);
Engine.Frame(0.1f);
float Mass(GameObject spawned) => spawned.transform.Find("Physics/Root_M").GetComponent<Rigidbody>().mass;
GameObject pooled = PoolManager._pooledObjects[spawner.spawnObject._uuid][0];
Console.WriteLine($"{spawner.name} at scale 2 now spawns \"{spawner.spawnObject.title}\"");
Console.WriteLine($"A pooled enemy: scale {pooled.transform.localScale}, Root_M mass {Mass(pooled)}");
Console.WriteLine($"The master-list prefab: scale {enemy.prefab.transform.localScale}, Root_M mass {Mass(enemy.prefab)}");

rig.transform.position = new Vector3(0f, 0f, 0f);
Engine.Frame(0.1f);
Console.WriteLine($"The player's feet entered {zone.name}: rig at {rig.transform.position}");
Engine.Frame(0.5f);
Console.WriteLine($"0.5 s later: rig at {rig.transform.position}");
Engine.Frame(0.5f);
Console.WriteLine($"1 s later: rig at {rig.transform.position}");

public static class Host
{
    /// <summary>
    /// A fresh game: finds the mod in its assembly by the MelonInfo attribute, creates it and
    /// starts it, as the loader does.
    /// </summary>
    public static MelonInfoAttribute StartMod()
    {
        Engine.Reset();
        PoolManager._registeredSpawnableObjects.Clear();
        PoolManager._pooledObjects.Clear();
        MelonInfoAttribute info = Assembly.Load("FloorOne_Telnerex_36").GetCustomAttribute<MelonInfoAttribute>();
        ((MelonMod)Activator.CreateInstance(info.SystemType)).OnApplicationStart();
        return info;
    }

    /// <summary>
    /// The player rig: a RigManager with the colliders that the game knows the player by, and the
    /// radial menu whose utility gun holds the master list.
    /// </summary>
    public static GameObject Rig(Vector3 at, params SpawnableObject[] masterList)
    {
        GameObject rig = new GameObject("RigManager") { transform = { position = at } };
        rig.AddComponent<RigManager>();
        string[] parts = { "Feet", "Knee", "Inventory" };
        for (int i = 0; i < parts.Length; i++)
        {
            new GameObject(parts[i]) { transform = { parent = rig.transform, localPosition = new Vector3(0f, i * 0.5f, 0f) } }.AddComponent<CapsuleCollider>();
        }
        SpawnGun gun = new GameObject("SpawnGun").AddComponent<SpawnGun>();
        gun.masterList = ScriptableObject.CreateInstance<SpawnableMasterListData>();
        gun.masterList.objects = masterList;
        PopUpMenuView menu = new GameObject("PopUpMenu") { transform = { parent = rig.transform } }.AddComponent<PopUpMenuView>();
        menu.utilityGunSpawnable = ScriptableObject.CreateInstance<SpawnableObject>();
        menu.utilityGunSpawnable.prefab = gun.gameObject;
        return rig;
    }

    /// <summary>
    /// A master-list enemy of the kind that TKind marks, with a PuppetMaster, a rigidbody at the end
    /// of rootPath and one on its child Hips, which has a ConfigurableJoint.
    /// </summary>
    public static SpawnableObject Enemy<TKind>(string title, string rootPath) where TKind : MonoBehaviour
    {
        GameObject prefab = new GameObject(title);
        prefab.AddComponent<TKind>();
        PuppetMaster puppet = prefab.AddComponent<PuppetMaster>();
        puppet.muscleSpring = 100f;
        puppet.muscleWeight = 1f;
        puppet.muscleDamper = 10f;
        Transform node = prefab.transform;
        foreach (string part in (rootPath + "/Hips").Split('/'))
        {
            node = new GameObject(part) { transform = { parent = node } }.transform;
        }
        node.parent.gameObject.AddComponent<Rigidbody>().mass = 10f;
        node.gameObject.AddComponent<Rigidbody>().mass = 5f;
        node.gameObject.AddComponent<ConfigurableJoint>().slerpDrive = new JointDrive { positionDamper = 4f };
        SpawnableObject enemy = ScriptableObject.CreateInstance<SpawnableObject>();
        enemy.title = title;
        enemy.prefab = prefab;
        return enemy;
    }

    /// <summary>
    /// A teleport zone at the origin on the named layer, with the values the level saved for it, its
    /// target in slot 0 of its carrier and the activator in slot 1.
    /// </summary>
    public static TriggerTeleportPlayerToTarget Zone(string layer, Dictionary<string, string> values, GameObject target, GameObject activator = null)
    {
        GameObject zone = new GameObject("TeleportZone") { layer = LayerMask.NameToLayer(layer) };
        zone.AddComponent<BoxCollider>().isTrigger = true;
        zone.AddComponent<RFX4_TransformMotion>().EffectsOnCollision = new[] { target, activator };
        CustomMonoBehaviourHandler.SaveFieldValues<TriggerTeleportPlayerToTarget>(zone, values);
        return zone.AddComponent<TriggerTeleportPlayerToTarget>();
    }

    /// <summary>
    /// A zone spawner of that enemy, its object at the given scale and scaled by NPCScalingCMI.
    /// </summary>
    public static ZoneSpawner Spawner(SpawnableObject enemy, float scale)
    {
        GameObject spawnerObject = new GameObject("ZoneSpawner") { transform = { localScale = new Vector3(scale, scale, scale) } };
        ZoneSpawner spawner = spawnerObject.AddComponent<ZoneSpawner>();
        spawner.spawnObject = enemy;
        spawnerObject.AddComponent<NPCScalingCMI>();
        return spawner;
    }
}
