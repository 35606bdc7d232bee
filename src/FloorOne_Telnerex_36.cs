/*
 * Registers two custom behaviours at startup so level objects can use them.
 * TriggerTeleportPlayerToTarget reads a destination and an optional activator from an
 * RFX4_TransformMotion component in Start. On each trigger entry it filters the collider by name,
 * layer and activator, rolls a percent chance, and teleports the player rig either at once or
 * after a delay; repeat handling then decides when it re-arms. NPCScalingCMI, placed on a scaled
 * ZoneSpawner, temporarily scales the enemy's master-list prefab and its physics tuning. It
 * registers a spawnable under a title containing the scale, restores the prefab, and points the
 * spawner at that spawnable.
 */
using MelonLoader;
using ModThatIsNotMod;
using ModThatIsNotMod.MonoBehaviours;
using StressLevelZero;
using StressLevelZero.Data;
using StressLevelZero.Rig;
using StressLevelZero.UI.Radial;
using StressLevelZero.Zones;
using System;
using UnhollowerRuntimeLib;
using UnityEngine;
using Object = UnityEngine.Object;
using System.Collections.Generic;
using StressLevelZero.Pool;
using PuppetMasta;
using System.Linq;
using StressLevelZero.UI;

namespace FloorOne_Telnerex_36
{
    /// <summary>
    /// MelonLoader entry point whose only work is registering both custom behaviours with the
    /// handler when the application starts.
    /// </summary>
    public class FloorOne_Telnerex_36 : MelonMod
    {
        public override void OnApplicationStart()
        {
            CustomMonoBehaviourHandler.RegisterMonoBehaviourInIl2Cpp<TriggerTeleportPlayerToTarget>();
            CustomMonoBehaviourHandler.RegisterMonoBehaviourInIl2Cpp<NPCScalingCMI>();
        }
    }

    /// <summary>
    /// Teleport trigger built from the trigger colliders on its own object; isTriggered gates
    /// entries, and the fields below decide when that gate opens again.
    /// </summary>
    public class TriggerTeleportPlayerToTarget : MonoBehaviour
    {
        public TriggerTeleportPlayerToTarget(IntPtr intPtr) : base(intPtr) { }

        /// <summary>
        /// A player death only clears isTriggered; any pending HandleTrigger or TriggerReset Invoke
        /// still runs.
        /// </summary>
        public bool resetOnPlayerDeath = false;
        /// <summary>
        /// Seconds before TriggerReset under TriggerRepeat.Always. At 0 the trigger re-arms without
        /// TriggerReset, so colliders are not cycled and playerIsCollider keeps its value.
        /// </summary>
        public float triggerRepeatDelay = 1f;
        /// <summary>
        /// Makes TriggerReset disable and re-enable each stored trigger collider, so an object
        /// already inside can raise a new enter.
        /// </summary>
        public bool cycleCollidersOnRepeat = false;
        public float triggerDelay = 0f;
        public bool cancelTriggerDelayedActionOnExit = false;

        /// <summary>
        /// Compared with UnityEngine.Random.value * 100, a roll from 0 to 100. With 25, a roll of
        /// 12.3 passes and 61.0 fails; at 0 nothing passes.
        /// </summary>
        public int percentChanceToTrigger = 100;

        //just used for the UI

        public int triggerPermsGridInt = 0;

        //just used for the UI

        public int triggerCategoryGridInt = 0;

        private Transform teleportTarget;
        /// <summary>
        /// Applies only when a second EffectsOnCollision entry exists; then only colliders with
        /// that entry's name get past IsAllowedByUniqueActivator.
        /// </summary>
        public bool uniqueActivatorOnly = false;

        /// <summary>
        /// Set by enter or exit for colliders named Inventory, Feet or Knee, and cleared only in
        /// TriggerReset, so it can stay true for later colliders.
        /// </summary>
        private bool playerIsCollider = false;
        /// <summary>
        /// Both flags come from this object's own layer and are never cleared: FeetOnly or HandOnly
        /// admits only player colliders, EnemyColliders refuses them.
        /// </summary>
        private bool playerOnlyAllowed = false;
        private bool enemyOnlyAllowed = false;

        private GameObject uniqueActivatorObj;

        private List<BoxCollider> triggerBoxes = new List<BoxCollider>();
        private List<SphereCollider> triggerSpheres = new List<SphereCollider>();
        private List<CapsuleCollider> triggerCapsules = new List<CapsuleCollider>();

        /// <summary>
        /// While true, OnTriggerEnter ignores new entries. TriggerReset, an immediate re-arm, an
        /// exit cancel or a player death reset clears it.
        /// </summary>
        private bool isTriggered = false;
        /// <summary>
        /// Distinguishes an entry that has already teleported from one still waiting on
        /// triggerDelay. OnTriggerExit uses it to decide whether to cancel and re-arm.
        /// </summary>
        private bool triggerHasBeenHandled = false;
        /// <summary>
        /// Assigned only in Start, and only when Player.handsExist is true at that moment.
        /// </summary>
        private RigManager rigManager;
        /// <summary>
        /// Collider from the latest enter or exit; IsAllowedByUniqueActivator reads it instead of
        /// taking a parameter.
        /// </summary>
        private Collider collidedWithTriggerObj;
        public TriggerRepeat triggerRepeat;

        public enum TriggerRepeat
        {
            Always,
            Never
        }

        private void OnEnable()
        {
            //Listeners - Delegates
            Player_Health.OnPlayerDeath += (Player_Health.PlayerDeath)new Action(CMIHookOnPlayerDeath);
        }

        private void OnDisable()
        {
            //Remove Listeners - Delegates
            Player_Health.OnPlayerDeath -= (Player_Health.PlayerDeath)new Action(CMIHookOnPlayerDeath);
        }

        /// <summary>
        /// Runs before Start, so the values it fills are in place when Start reads
        /// uniqueActivatorOnly.
        /// </summary>
        private void Awake() => CustomMonoBehaviourHandler.SetFieldValues(this);

        private void Start()
        {
            // We use Ticks, since melon isn't initialized, and thus can't access it's Randsomizer function.
            UnityEngine.Random.InitState((int)DateTime.Now.Ticks);
            
            // The RFX4_TransformMotion component only carries references: entry 0 is the
            // destination, entry 1 the optional activator. It is destroyed once they are read.
            RFX4_TransformMotion rfx4Trans = GetComponent<RFX4_TransformMotion>();
            teleportTarget = rfx4Trans.EffectsOnCollision[0].transform;

            // Entry 1 is read only when uniqueActivatorOnly is true, so only then must the list
            // hold two entries.
            if (uniqueActivatorOnly && rfx4Trans.EffectsOnCollision[1] != null)
            {
                uniqueActivatorObj = rfx4Trans.EffectsOnCollision[1];
            }
            else
            {
                uniqueActivatorObj = null;
            }

            Object.Destroy(rfx4Trans);
            

            // Only trigger colliders on this object itself are gathered, not those on children;
            // Contains keeps each one listed once.
            foreach (BoxCollider bc in transform.GetComponents<BoxCollider>())
            {
                if (bc && bc.isTrigger)
                {
                    if (!triggerBoxes.Contains(bc))
                    {
                        triggerBoxes.Add(bc);                        
                    }
                }
            }
            
            foreach (SphereCollider sc in transform.GetComponents<SphereCollider>())
            {
                if (sc && sc.isTrigger)
                {
                    if (!triggerSpheres.Contains(sc))
                    {
                        triggerSpheres.Add(sc);                        
                    }
                }
            }

            foreach (CapsuleCollider cc in transform.GetComponents<CapsuleCollider>())
            {
                if (cc && cc.isTrigger)
                {
                    if (!triggerCapsules.Contains(cc))
                    {
                        triggerCapsules.Add(cc);                        
                    }
                }
            }
                        
            if (Player.handsExist)
            {
                rigManager = Player.GetRigManager().GetComponent<RigManager>();
            }
        }

        /// <summary>
        /// The collider is recorded and filtered first. If the trigger is not locked, it locks and
        /// rolls the chance: a pass teleports now or after triggerDelay, and a fail goes straight
        /// to repeat handling.
        /// </summary>
        public void OnTriggerEnter(Collider other)
        {
            var layer = LayerMask.LayerToName(gameObject.layer);

            collidedWithTriggerObj = other;
            if (collidedWithTriggerObj.name == "Inventory" || collidedWithTriggerObj.name == "Feet" || collidedWithTriggerObj.name == "Knee") playerIsCollider = true;

            if (layer == "FeetOnly" || layer == "HandOnly") playerOnlyAllowed = true;

            if (layer == "EnemyColliders") enemyOnlyAllowed = true;

            // For example, on a FeetOnly trigger a collider named Hand returns here, unless
            // playerIsCollider is still true from an earlier event.
            if (playerOnlyAllowed && !playerIsCollider) return;
            else if (enemyOnlyAllowed && playerIsCollider) return;

            if (!IsAllowedByUniqueActivator()) return;

            if (!isTriggered)
            {
                // Locking before the roll means a second collider entering during the delay is
                // ignored.
                isTriggered = true;
                triggerHasBeenHandled = false;

                if ((UnityEngine.Random.value * 100f) < percentChanceToTrigger)
                {
                    if (triggerDelay > 0f)
                    {
                        // Invoke finds the method by its name string, so renaming HandleTrigger or
                        // TriggerReset breaks these calls without a compile error.
                        Invoke("HandleTrigger", triggerDelay);
                    }
                    else
                    {
                        HandleTrigger();
                    }
                }
                else
                {
                    // A failed roll still runs repeat handling: under Never the trigger stays
                    // locked, and under Always it re-arms as if it had fired.
                    HandleTriggerRepeat();
                }
            }
        }

        /// <summary>
        /// Marks the entry handled before teleporting, so a later exit cancels nothing, then
        /// applies the repeat rule.
        /// </summary>
        void HandleTrigger()
        {
            triggerHasBeenHandled = true;
            TeleportPlayerToTarget();

            HandleTriggerRepeat();

        }

        void TeleportPlayerToTarget()
        {            
            if (teleportTarget)
            {
                MapLogger.Log("TELEPORT: Player to Destination: " + teleportTarget.name);
                rigManager.Teleport(teleportTarget.position, true);
            }
            else
            {
                MapLogger.Log("Couldn't find teleportTarget for " + gameObject.name);
            }
        }

        /// <summary>
        /// Under Never the lock stays, and only a player death reset or an exit cancel can open it.
        /// Under Always, delay 0 re-arms in place; delay 1.5 keeps the trigger locked for 1.5
        /// seconds until TriggerReset.
        /// </summary>
        void HandleTriggerRepeat()
        {
            if (triggerRepeat == TriggerRepeat.Never)
            {
                isTriggered = true;
            }
            else if (triggerRepeat == TriggerRepeat.Always)
            {
                if(triggerRepeatDelay == 0f) {
                    isTriggered = false;
                } else {
                    Invoke("TriggerReset", triggerRepeatDelay);
                }                 
            }
        }

        /// <summary>
        /// Cycles the stored colliders if asked, then clears the player flag, the handled flag and
        /// the lock so a new entry is accepted.
        /// </summary>
        void TriggerReset()
        {
            if (cycleCollidersOnRepeat)
            {
                foreach (BoxCollider bc in triggerBoxes)
                {
                    if (bc.isTrigger)
                    {
                        // Turning the collider off and on can make physics report anything still
                        // inside as a fresh entry.
                        bc.enabled = false;
                        bc.enabled = true;
                    }
                }

                foreach (SphereCollider sc in triggerSpheres)
                {
                    if (sc.isTrigger)
                    {
                        sc.enabled = false;
                        sc.enabled = true;
                    }
                }

                foreach (CapsuleCollider cc in triggerCapsules)
                {
                    if (cc.isTrigger)
                    {
                        cc.enabled = false;
                        cc.enabled = true;
                    }
                }
            }

            playerIsCollider = false;
            triggerHasBeenHandled = false;
            isTriggered = false;
        }

        /// <summary>
        /// Exit applies the same filters as enter, so an exit by a refused collider changes only
        /// collidedWithTriggerObj and possibly the player flag.
        /// </summary>
        public void OnTriggerExit(Collider other)
        {
            var layer = LayerMask.LayerToName(gameObject.layer);

            collidedWithTriggerObj = other;
            if (collidedWithTriggerObj.name == "Inventory" || collidedWithTriggerObj.name == "Feet" || collidedWithTriggerObj.name == "Knee") playerIsCollider = true;

            if (layer == "FeetOnly" || layer == "HandOnly") playerOnlyAllowed = true;

            if (layer == "EnemyColliders") enemyOnlyAllowed = true;

            if (playerOnlyAllowed && !playerIsCollider) return;
            else if (enemyOnlyAllowed && playerIsCollider) return;

            if (!IsAllowedByUniqueActivator()) return;

            // Cancelling and re-arming happen only if the teleport has not run yet, so a
            // TriggerReset scheduled after it still re-arms the trigger.
            if (cancelTriggerDelayedActionOnExit)
            {
                if (!triggerHasBeenHandled)
                {
                    // CancelInvoke with no arguments drops every pending Invoke on this component,
                    // whether a delayed HandleTrigger or a TriggerReset after a failed roll. The
                    // lock is then cleared directly.
                    CancelInvoke();
                    isTriggered = false;
                }
            }
        }        

        /// <summary>
        /// Matching is by object name only, so any object with the same name as the activator
        /// passes. Any other object is logged and refused.
        /// </summary>
        bool IsAllowedByUniqueActivator()
        {
            // Without an activator reference every collider passes, even when uniqueActivatorOnly
            // is true.
            if (uniqueActivatorOnly && uniqueActivatorObj != null)
            {
                if (uniqueActivatorObj.name != collidedWithTriggerObj.name)
                {
                    MapLogger.Log("An object: " + collidedWithTriggerObj.name + " attempted to activate a unique-activator-only trigger: " + gameObject.name);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Only clears the lock; pending Invokes and the player flag are left as they are.
        /// </summary>
        void CMIHookOnPlayerDeath()
        {
            if (resetOnPlayerDeath == true)
            {
                isTriggered = false;
            }
        }

        public static class MapLogger
        {
            public static void Log(string message)
            {
                MelonLogger.Msg(message);
            }
        }
    }

    /// <summary>
    /// Makes a ZoneSpawner on a scaled object spawn a scaled copy of its enemy by registering a
    /// scaled spawnable once and retargeting the spawner to it.
    /// </summary>
    public class NPCScalingCMI : MonoBehaviour
    {
        public static class Lists
        {
            /// <summary>
            /// Titles that GetObjectFromMasterList refuses, compared without regard to case.
            /// </summary>
            public static string[] blacklistedItems = { "Constrainer", "Prop_MonogonHat" };
        }
        public NPCScalingCMI(IntPtr intPtr) : base(intPtr) { }
        private void Awake() => CustomMonoBehaviourHandler.SetFieldValues(this);

        /// <summary>
        /// Creation must come before replacement, because the replacement step only finds a scaled
        /// title that is already registered.
        /// </summary>
        private void Start()
        {
            if (Player.handsExist)
            {
                if (gameObject.transform.GetComponent<ZoneSpawner>() && gameObject.transform.localScale != Vector3.one)
                {
                    CreateScaledNPCScriptableObjects();
                    ReplaceZoneSpawnersWithScaledScriptableObjects();
                }
            }
        }

        /// <summary>
        /// Changes the shared master-list prefab in place: it sets scale, PuppetMaster muscle
        /// values, the hips damper and masses per enemy type, registers a spawnable if the title is
        /// new, then puts the saved values back.
        /// </summary>
        public void CreateScaledNPCScriptableObjects()
        {
            if (gameObject.transform.localScale != Vector3.one)
            {
                bool _spawnableExists = false;
                // The title joins the original title with the scale's string form, so spawners for
                // the same enemy at the same scale share one spawnable.
                string _scaledSpawnableName = gameObject.transform.GetComponent<ZoneSpawner>().spawnObject.title + " Scaled " + gameObject.transform.localScale.ToString();            
                GameObject _scaledObject = GetObjectFromMasterList(gameObject.transform.GetComponent<ZoneSpawner>().spawnObject.title);
                // Unlisted or blacklisted enemies stop here, and the spawner keeps its original
                // spawnable.
                if (_scaledObject == null) return;
                _scaledObject.transform.localScale = gameObject.transform.localScale;            

                Transform physRootMain = _scaledObject.transform.Find("Physics/Root_M");
                Rigidbody[] replacementPhysRootMainChildRBArray = new Rigidbody[0];
                // Each enemy type keeps its rigidbodies under a different path. If none of the
                // three types matches, the array stays empty and no mass is changed.
                if (_scaledObject.GetComponentInChildren<BehaviourOmniwheel>())
                {
                    physRootMain = _scaledObject.transform.Find("Physics/Root");
                    replacementPhysRootMainChildRBArray = physRootMain.GetComponentsInChildren<Rigidbody>();
                }
                if (_scaledObject.GetComponentInChildren<BehaviourPowerLegs>())
                {
                    physRootMain = _scaledObject.transform.Find("Physics/Root_M");
                    replacementPhysRootMainChildRBArray = physRootMain.GetComponentsInChildren<Rigidbody>();
                }
                if (_scaledObject.GetComponentInChildren<BehaviourCrablet>())
                {
                    physRootMain = _scaledObject.transform.Find("PhysicsRig/Head");
                    replacementPhysRootMainChildRBArray = physRootMain.GetComponentsInChildren<Rigidbody>();
                }

                float[] originalMassOfEachRB = new float[replacementPhysRootMainChildRBArray.Length];
                for (int x = 0; x < replacementPhysRootMainChildRBArray.Length; x++)
                {
                    originalMassOfEachRB[x] = replacementPhysRootMainChildRBArray[x].mass;
                }

                // Zero marks a value that was not captured: the muscle values are restored only
                // when origMuscleDamper is not zero.
                float origMuscleSpring = 0f;
                float origMuscleWeight = 0f;
                float origMuscleDamper = 0f;
                float origHipsPosDamper = 0f;
                ConfigurableJoint physHipsMainCJ = null;
                PuppetMaster replacementPM = _scaledObject.GetComponentInChildren<PuppetMaster>();
                // At scale 2 an omniwheel's spring 100 becomes 200, weight 1 becomes 4, damper 10
                // becomes 5, and the hips position damper doubles; masses are untouched.
                if (_scaledObject.GetComponentInChildren<BehaviourOmniwheel>())
                {
                    origMuscleSpring = replacementPM.muscleSpring;
                    origMuscleWeight = replacementPM.muscleWeight;
                    origMuscleDamper = replacementPM.muscleDamper;

                    replacementPM.muscleSpring = replacementPM.muscleSpring * gameObject.transform.localScale.x;
                    replacementPM.muscleWeight = replacementPM.muscleWeight * gameObject.transform.localScale.x * 2f;
                    replacementPM.muscleDamper = replacementPM.muscleDamper / gameObject.transform.localScale.x;

                    Transform physHipsMain = _scaledObject.transform.Find("Physics/Root/Hips");
                    if (physHipsMain)
                    {
                        physHipsMainCJ = physHipsMain.GetComponent<ConfigurableJoint>();
                        if (physHipsMainCJ)
                        {
                            origHipsPosDamper = physHipsMainCJ.slerpDrive.positionDamper;
                            // JointDrive is a struct, so the drive is copied, changed and assigned
                            // back to slerpDrive.
                            JointDrive physHipsMainCJSlerpDrive = physHipsMainCJ.slerpDrive;
                            physHipsMainCJSlerpDrive.positionDamper *= gameObject.transform.localScale.x;
                            physHipsMainCJ.slerpDrive = physHipsMainCJSlerpDrive;

                        }
                        else
                        {
                            MapLogger.Log("Couldn't find npcHipsObj Config Joint in NPC");
                        }

                    }
                }

                // Power-legs scaling is linear: at scale 0.5 spring, weight and damper halve, and
                // a rigidbody mass of 10 becomes 5.
                if (_scaledObject.GetComponentInChildren<BehaviourPowerLegs>())
                {
                    origMuscleSpring = replacementPM.muscleSpring;
                    origMuscleWeight = replacementPM.muscleWeight;
                    origMuscleDamper = replacementPM.muscleDamper;

                    replacementPM.muscleSpring = replacementPM.muscleSpring * gameObject.transform.localScale.x;
                    replacementPM.muscleWeight = replacementPM.muscleWeight * gameObject.transform.localScale.x;
                    replacementPM.muscleDamper = replacementPM.muscleDamper * gameObject.transform.localScale.x;

                    for (int x = 0; x < replacementPhysRootMainChildRBArray.Length; x++)
                    {
                        replacementPhysRootMainChildRBArray[x].mass = originalMassOfEachRB[x] * gameObject.transform.localScale.x;
                    }
                }

                // Crablets scale like the omniwheel, without the hips joint; their masses are
                // saved and restored but never changed.
                if (_scaledObject.GetComponentInChildren<BehaviourCrablet>())
                {
                    origMuscleSpring = replacementPM.muscleSpring;
                    origMuscleWeight = replacementPM.muscleWeight;
                    origMuscleDamper = replacementPM.muscleDamper;

                    replacementPM.muscleSpring = replacementPM.muscleSpring * gameObject.transform.localScale.x;
                    replacementPM.muscleWeight = replacementPM.muscleWeight * gameObject.transform.localScale.x * 2f;
                    replacementPM.muscleDamper = replacementPM.muscleDamper / gameObject.transform.localScale.x;
                }

                // Scans every registered spawnable by title; a match means a spawner with the same
                // enemy and scale has already registered it.
                foreach (string n in PoolManager._registeredSpawnableObjects.Keys)
                {
                    if (PoolManager._registeredSpawnableObjects[n].title == _scaledSpawnableName)
                    {
                        _spawnableExists = true;
                    }
                }

                if (!_spawnableExists)
                {
                    CreateSpawnable(_scaledObject, _scaledSpawnableName);
                }
                

                // Restoring scale and values returns the master-list prefab to its original state
                // for other users.
                _scaledObject.transform.localScale = Vector3.one;

                if (origMuscleDamper != 0f)
                {
                    replacementPM.muscleSpring = origMuscleSpring;
                    replacementPM.muscleWeight = origMuscleWeight;
                    replacementPM.muscleDamper = origMuscleDamper;                
                }

                for (int x = 0; x < replacementPhysRootMainChildRBArray.Length; x++)
                {
                    replacementPhysRootMainChildRBArray[x].mass = originalMassOfEachRB[x];
                }

                if (physHipsMainCJ)
                {
                    JointDrive origHipsDrive = physHipsMainCJ.slerpDrive;
                    origHipsDrive.positionDamper = origHipsPosDamper;
                    physHipsMainCJ.slerpDrive = origHipsDrive;
                }
            }        
        }

        /// <summary>
        /// Swaps in the scaled spawnable only while the spawner still points at the original title;
        /// without a registered match the spawner is left unchanged.
        /// </summary>
        private void ReplaceZoneSpawnersWithScaledScriptableObjects()
        {
            if (gameObject.transform.localScale != Vector3.one)
            {
                string _originalObject = gameObject.transform.GetComponent<ZoneSpawner>().spawnObject.title;
                string _scaledSpawnableName = gameObject.transform.GetComponent<ZoneSpawner>().spawnObject.title + " Scaled " + gameObject.transform.localScale.ToString();

                foreach (string n in PoolManager._registeredSpawnableObjects.Keys)
                {
                    if (PoolManager._registeredSpawnableObjects[n].title == _scaledSpawnableName)
                    {
                        SpawnableObject _spawnable = PoolManager._registeredSpawnableObjects[n];

                        ZoneSpawner _linkedSpawner = gameObject.transform.GetComponent<ZoneSpawner>();
                        if (_spawnable != null && _linkedSpawner.spawnObject.title == _originalObject && gameObject.transform.localScale != Vector3.one)
                        {
                            _linkedSpawner.spawnObject = _spawnable;
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Builds a Utility-category spawnable for the prefab with pools of 10 and a new GUID each
        /// call, then registers it with PoolManager.
        /// </summary>
        internal static SpawnableObject CreateSpawnable(GameObject prefab, string title)
        {
            SpawnableObject spawnable = ScriptableObject.CreateInstance<SpawnableObject>();
            spawnable.category = CategoryFilters.Utility; //allows you to open masterlist in vanilla and also hides it from "Spawn Objects" in radial
            spawnable.prefab = prefab;
            spawnable.title = title;
            spawnable.mode = PoolMode.Stable;
            spawnable.spawnDistance = 0f;
            spawnable.spawnStackDistance = 0f;
            spawnable.spawnFrequency = 0f;
            spawnable.spawnStackCount = 0;
            spawnable.pooledAmount = 10;
            spawnable.warmupAmount = 10;
            spawnable.isHidden = false;
            spawnable._uuid = Guid.NewGuid().ToString();
            spawnable.name = spawnable.title + " Spawnable Object";

            PoolManager.RegisterPool(spawnable);

            return spawnable;
        }

        /// <summary>
        /// Reaches the master list through the radial menu's utility gun prefab and returns the
        /// first prefab whose title matches case-insensitively. A blacklisted name, a missing rig
        /// or menu, or no match gives null.
        /// </summary>
        public static GameObject GetObjectFromMasterList(string name)
        {
            // Search Masterlist       
            var rigManager = Player.GetRigManager();
            if (rigManager != null)
            {
                var radialPopup = rigManager.GetComponentInChildren<PopUpMenuView>();
                if (radialPopup != null)
                {
                    GameObject spawner = radialPopup.utilityGunSpawnable.prefab;
                    SpawnableMasterListData list = spawner.GetComponent<StressLevelZero.Props.Weapons.SpawnGun>().masterList;
                    for (int i = 0; i < list.objects.Length; i++)
                    {                    
                        foreach (string blacklistedItem in Lists.blacklistedItems)
                            if (name.ToLower() == blacklistedItem.ToLower()) return null;
                        if (list.objects[i].title.ToLower() == name.ToLower())
                            return list.objects[i].prefab;
                    }
                }
            }
            
            return null;
        }

        public static class MapLogger
        {
            public static void Log(string message)
            {
                MelonLogger.Msg(message);
            }
        }
    }
}
