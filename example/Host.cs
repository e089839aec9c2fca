// Plays the host's part: loads the mod as the loader would, and spawns in code what the game's scenes and prefabs
// hold. The tests build their scenes with it too.
using System;
using System.Reflection;
using BoneworksModdingToolkit;
using MelonLoader;
using PuppetMasta;
using StressLevelZero.AI;
using StressLevelZero.Interaction;
using StressLevelZero.Props.Weapons;
using UnityEngine;

namespace SmartPistol.Example
{
    public static class Host
    {
        // As the loader does: reads MelonInfo, creates the type it names and starts it.
        public static MelonMod LoadMod()
        {
            MelonInfoAttribute info = Assembly.Load("SmartPistol").GetCustomAttribute<MelonInfoAttribute>();
            Console.WriteLine($"Loading {info.Name} {info.Version} by {info.Author}");
            MelonMod mod = (MelonMod)Activator.CreateInstance(info.Type);
            mod.OnApplicationStart();
            return mod;
        }

        public static GameObject Spawn(string name, GameObject parent = null, Vector3 position = default)
        {
            GameObject obj = new GameObject(name);
            obj.transform.parent = parent?.transform;
            obj.transform.position = position;
            return obj;
        }

        // The player at the origin: rig manager, skeleton rig and body; then the level starts.
        public static GameObject StartLevel(MelonMod mod)
        {
            Player.rigManager = Spawn("RigManager");
            GameObject skeletonRig = Spawn("[SkeletonRig (GameWorld Brett)]", Player.rigManager);
            Player.player = Spawn("Body", skeletonRig);
            mod.OnLevelWasInitialized(1);
            return skeletonRig;
        }

        // Brain, behaviour and muscles on the root; the colliders Body and Head below it. Without a head, the
        // top muscle is named Neck.
        public static AIBrain SpawnEnemy(string name, Vector3 position, bool withHead = true)
        {
            GameObject root = Spawn(name, null, position);
            AIBrain brain = root.AddComponent<AIBrain>();
            brain.behaviour = root.transform;
            Transform body = Spawn("Body", root, position).AddComponent<Collider>().transform;
            Transform head = Spawn("Head", root, new Vector3(position.x, position.y + 1.7f, position.z)).AddComponent<Collider>().transform;
            brain.puppetMaster = root.AddComponent<PuppetMaster>();
            brain.puppetMaster.muscles = new[] { new Muscle { name = "Pelvis", target = body }, new Muscle { name = withHead ? "Head" : "Neck", target = head } };
            return brain;
        }

        // As the prefab holds it, with two rows of six bullet icons when asked.
        public static Gun SpawnPistol(bool withCountRows = true)
        {
            GameObject body = Spawn("Smart Pistol Mk6", null, new Vector3(0, 1.2f, 0.3f));
            body.AddComponent<Rigidbody>();
            Gun gun = body.AddComponent<Gun>();
            gun.magazineSocket = body.AddComponent<MagazineSocket>();
            GameObject grip = Spawn("Eder22_gripPoint", body);
            gun.firePointTransform = Spawn("OriginalFirePoint", grip, new Vector3(0, 1.25f, 0.45f)).transform;
            Spawn("ModifyFirePoint", grip, gun.firePointTransform.position);
            Spawn("Text (TMP)", Spawn("Canvas", body).AddComponent<Canvas>().gameObject);
            if (withCountRows)
            {
                GameObject rows = Spawn("BulletCountRows", body);
                for (int i = 0; i < 2; i++)
                {
                    GameObject row = Spawn("Row", rows);
                    for (int j = 0; j < 6; j++)
                        Spawn("Icon", row).AddComponent<MeshRenderer>();
                }
            }
            return gun;
        }

        public static GameObject SpawnMagazine()
        {
            GameObject magazine = Spawn("Smart Pistol Mk6 Mag");
            magazine.AddComponent<Rigidbody>();
            return magazine;
        }

        public static void Grab(GameObject obj)
        {
            BoneHook.PlayerHooks.OnPlayerGrabObject(obj);
        }
    }
}
