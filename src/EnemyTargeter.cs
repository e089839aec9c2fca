/*
 * Makes a specific pistol aim itself at enemy heads. Startup registers the injected components,
 * loads the counter materials, and hooks gun firing and player grabs. Grabbing the pistol attaches
 * a SmartPistolController, and each level gives the player rig a trigger sphere that fills the
 * shared brains list. On each shot from a gun carrying that controller, FirePrefix swaps in a fire
 * point turned toward the nearest enemy's head inside a cone ahead, or restores the original fire
 * point.
 */
using MelonLoader;
using System;
using System.Collections.Generic;
using UnhollowerRuntimeLib;
using UnityEngine;
using BoneworksModdingToolkit;
using Harmony;
using System.Reflection;
using StressLevelZero.Props.Weapons;
using StressLevelZero.AI;
using TMPro;
using System.IO;
using PuppetMasta;

namespace SmartPistol
{ 
    public class EnemyTargeter : MelonMod
    {

        /// <summary>
        /// Degrees per radian (180/π), used to turn Math.Acos results into degrees for the cone
        /// test.
        /// </summary>
        public static float Rad2Deg = 57.29578f;

        /// <summary>
        /// Enemies currently inside the player's trigger sphere, added and removed by
        /// PlayerTriggerController and read on every shot.
        /// </summary>
        public static List<AIBrain> brains = new List<AIBrain>();

        public override void OnApplicationStart()
        {
            // Injected MonoBehaviours must be registered with the Il2Cpp runtime before
            // AddComponent can create them in OnGrab and OnLevelWasInitialized.
            ClassInjector.RegisterTypeInIl2Cpp<SmartPistolController>();
            ClassInjector.RegisterTypeInIl2Cpp<PlayerTriggerController>();

            LoadAssets();

            // FirePrefix returns void, so it runs before every Gun.Fire and never stops the
            // original from firing.
            harmonyInstance.Patch(typeof(Gun).GetMethod("Fire"), new HarmonyMethod(typeof(EnemyTargeter).GetMethod("FirePrefix")));

            BoneworksModdingToolkit.BoneHook.PlayerHooks.OnPlayerGrabObject += OnGrab;
        }

        public void LoadAssets()
        {
            Stream manifestResourceStream = Assembly.GetManifestResourceStream("SmartPistol.bulletmats");
            byte[] serialized;
            using (var ms = new MemoryStream())
            {
                manifestResourceStream.CopyTo(ms);
                serialized = ms.ToArray();
            }

            UnityEngine.Il2CppAssetBundle assetBundle = UnityEngine.Il2CppAssetBundleManager.LoadFromMemory(serialized);

            Globals.spentMaterial = assetBundle.LoadAsset("SpentBulletCounterIcon.mat").Cast<Material>();
            Globals.unspentMaterial = assetBundle.LoadAsset("BulletCounterIcon.mat").Cast<Material>();

            // Keeps the materials loaded when Unity unloads unused assets, since only static
            // fields refer to them.
            Globals.spentMaterial.hideFlags = HideFlags.DontUnloadUnusedAsset;
            Globals.unspentMaterial.hideFlags = HideFlags.DontUnloadUnusedAsset;

            Shader standard = Shader.Find("Standard");
            Globals.spentMaterial.shader = standard;
            Globals.unspentMaterial.shader = standard;
        }

        private void OnGrab(GameObject obj)
        {
            Rigidbody body = obj.GetComponentInParent<Rigidbody>();
            if (!body)
                return;
            // The magazine shares the pistol's name stem and is excluded, and the controller is
            // added only once per pistol.
            if (body.name.Contains("Smart Pistol Mk6") && !body.name.Contains("Mag"))
            {
                GameObject pistol = body.gameObject;
                if (!pistol.GetComponent<SmartPistolController>())
                    pistol.AddComponent<SmartPistolController>();
            }
        }

        public override void OnLevelWasInitialized(int level)
        {
            GameObject triggerObj = BoneworksModdingToolkit.Player.FindRigManager().transform.Find("[SkeletonRig (GameWorld Brett)]").gameObject;

            var sphere = triggerObj.AddComponent<SphereCollider>();
            sphere.isTrigger = true;
            sphere.radius = 15;

            triggerObj.AddComponent<PlayerTriggerController>();
     
        }

        public static void FirePrefix(Gun __instance)
        {
            SmartPistolController controller = __instance.GetComponent<SmartPistolController>();
            if (!controller)
                return;
            AIBrain brain = GetClosestAIBrain(controller.originalFirePoint, 15f, 45f, 45f);
            if (brain)
            {
                Muscle targetMuscle = null;
                // If several muscles contain "Head", the last one in the list wins; an enemy with
                // none leaves the shot unaimed.
                foreach (var item in brain.puppetMaster.muscles)
                    if (item.name.Contains("Head")) targetMuscle = item;
                if (targetMuscle == null)
                {
                    __instance.firePointTransform = controller.originalFirePoint;
                    return;
                }
                __instance.firePointTransform = controller.modifyFirePoint;
                __instance.firePointTransform.LookAt(targetMuscle.target.transform);
            }
            else
                __instance.firePointTransform = controller.originalFirePoint;
        }
        public static AIBrain GetClosestAIBrain(Transform firePoint, float viewRange, float horHalfFov, float verHalfFov)
        {
            // Enemies outside the aiming cone are left out of this shot but stay tracked.
            List<AIBrain> inView = new List<AIBrain>(brains);
            foreach (var item in brains)
            {
                Vector3 to = item.transform.position - firePoint.position;
                // Projecting out the up axis keeps only the sideways offset, and projecting out
                // the right axis keeps only the vertical offset, so each angle is judged alone.
                // For example, a target 10 ahead and 5 above gives horAngle 0 and verAngle
                // acos(0.894), about 26.6, so it is kept.
                Vector3 horDir = Vector3.ProjectOnPlane(to, firePoint.up).normalized;
                Vector3 verDir = Vector3.ProjectOnPlane(to, firePoint.right).normalized;
                // Clamping stops Acos from returning NaN when rounding pushes a dot product just
                // past ±1.
                float horAngle = (float)Math.Acos(Math.Clamp(Vector3.Dot(horDir, firePoint.forward), -1f, 1f)) * Rad2Deg;
                float verAngle = (float)Math.Acos(Math.Clamp(Vector3.Dot(verDir, firePoint.forward), -1f, 1f)) * Rad2Deg;
                if (horAngle > horHalfFov || verAngle > verHalfFov)
                    inView.Remove(item);
            }


            AIBrain result = null;
            float minDistance = float.PositiveInfinity;
            foreach (var item in inView)
            {
                if (!item || !item.behaviour || item.isDead) // if ai is dead or null, skip!
                    continue;
                // Distance is measured from the player rather than the fire point, and a tie keeps
                // the earlier brain because the test is strict.
                float distance = Vector3.Distance(item.behaviour.transform.position, BoneworksModdingToolkit.Player.FindPlayer().transform.position);
                if (distance < minDistance)
                {
                    result = item;
                    minDistance = distance;
                }
            }
            return result;
        }
    }
}
