/*
 * Drives the mod end to end through Host, with one load of the mod shared by every test. The tests
 * check its start, its level setup, the trigger that tracks enemy brains, the grab that adds the
 * controller, the bullet counter and the aiming of Gun.Fire. EnemyTargeter.brains is static, so
 * each test that reads it clears it first. The counter and fire tests go through PickUp, which
 * grabs the pistol and calls the controller's Start before any Update or Fire.
 */
using System;
using System.IO;
using System.Linq;
using MelonLoader;
using SmartPistol.Example;
using StressLevelZero.AI;
using StressLevelZero.Props.Weapons;
using UnityEngine;
using Xunit;

// EnemyTargeter.brains, the patch and the grab hook are process-wide.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SmartPistol.Tests
{
    public class JobTests
    {
        /// <summary>
        /// The static initializer loads the mod when the class is first used, so every test works
        /// on the same mod instance.
        /// </summary>
        private static readonly MelonMod mod = Host.LoadMod();

        [Fact]
        public void StartLoadsMaterialsAndPatchesFire()
        {
            // LoadMod builds whatever type MelonInfo names, so this checks that the attribute
            // points at EnemyTargeter.
            Assert.IsType<EnemyTargeter>(mod);
            Assert.Equal("SpentBulletCounterIcon.mat", Globals.spentMaterial.name);
            Assert.Equal("BulletCounterIcon.mat", Globals.unspentMaterial.name);
            Assert.All(new[] { Globals.spentMaterial, Globals.unspentMaterial }, material =>
            {
                Assert.Equal(HideFlags.DontUnloadUnusedAsset, material.hideFlags);
                Assert.Equal("Standard", material.shader.name);
            });
            // The prefix can only be found here because the stub's Gun.Fire is kept from inlining.
            Assert.Contains(HarmonyLib.Harmony.GetPatchInfo(typeof(Gun).GetMethod("Fire")).Prefixes, patch => patch.PatchMethod == typeof(EnemyTargeter).GetMethod("FirePrefix"));
        }

        [Fact]
        public void LevelSetupAddsTriggerSphereToSkeletonRig()
        {
            // StartLevel raises OnLevelWasInitialized, and that is where the mod adds the sphere
            // and the controller.
            GameObject skeletonRig = Host.StartLevel(mod);
            SphereCollider sphere = skeletonRig.GetComponent<SphereCollider>();
            Assert.True(sphere.isTrigger);
            Assert.Equal(15, sphere.radius);
            Assert.NotNull(skeletonRig.GetComponent<PlayerTriggerController>());
        }

        [Fact]
        public void TriggerTracksBrainOncePerCollider()
        {
            EnemyTargeter.brains.Clear();
            PlayerTriggerController trigger = Host.StartLevel(mod).GetComponent<PlayerTriggerController>();
            AIBrain enemy = Host.SpawnEnemy("Enemy", new Vector3(0, 0, 5));
            Collider head = enemy.transform.Find("Head").GetComponent<Collider>();
            Collider wall = Host.Spawn("Wall").AddComponent<Collider>();
            // Body and Head belong to one enemy, so each adds that brain once, giving two entries.
            // The Wall has no brain and adds nothing.
            foreach (Collider collider in new[] { enemy.transform.Find("Body").GetComponent<Collider>(), head, wall })
                trigger.OnTriggerEnter(collider);
            Assert.Equal(new[] { enemy, enemy }, EnemyTargeter.brains);
            // Leaving with the head removes a single entry, and leaving with the wall changes
            // nothing and does not throw.
            trigger.OnTriggerExit(head);
            trigger.OnTriggerExit(wall);
            Assert.Equal(new[] { enemy }, EnemyTargeter.brains);
        }

        [Fact]
        public void GrabAddsOneControllerToThePistolOnly()
        {
            Gun gun = Host.SpawnPistol();
            GameObject magazine = Host.SpawnMagazine();
            // The grip point, a second grab of the pistol, the magazine and an object without a
            // Rigidbody together still leave exactly one controller, all on the pistol.
            Host.Grab(gun.transform.Find("Eder22_gripPoint").gameObject);
            Host.Grab(gun.gameObject);
            Host.Grab(magazine);
            Host.Grab(Host.Spawn("No Rigidbody"));
            Assert.Single(gun.gameObject.GetComponents<SmartPistolController>());
            Assert.Empty(magazine.GetComponents<SmartPistolController>());
        }

        [Fact]
        public void CounterShowsRoundsInTheirColourWithIconsLitFromTheEnd()
        {
            Gun gun = Host.SpawnPistol();
            SmartPistolController controller = PickUp(gun);
            // The rows are rounds, chambered, the number shown and its colour. 10 plus a chambered
            // round shows 11 in white, 10 and 6 show orange, and 5 shows red.
            foreach ((int rounds, bool chambered, int shown, Color color) in new[] { (10, true, 11, Color.white), (10, false, 10, Globals.orange), (6, false, 6, Globals.orange), (5, false, 5, Globals.red) })
            {
                gun.magazineSocket.rounds = rounds;
                gun.cartridgeState = chambered ? Gun.CartridgeStates.UNSPENT : Gun.CartridgeStates.SPENT;
                controller.Update();
                Assert.Equal(shown.ToString(), controller.tmp.text);
                Assert.Equal(color, controller.tmp.color);
                // Icons light from the end: with 10 shown, indices 2 to 11 get the unspent
                // material and 0 and 1 the spent one.
                Assert.Equal(Enumerable.Range(0, 12).Select(i => i >= 12 - shown ? Globals.unspentMaterial : Globals.spentMaterial), controller.individualBullets.Select(icon => icon.material));
            }
            Assert.Equal(Enumerable.Range(1, 12).Select(i => "BULLET_" + i), controller.individualBullets.Select(icon => icon.name));
            // The state left by the loop is unchanged, so this Update must not rewrite the text,
            // which shows that Update writes only when the count changes.
            controller.tmp.text = "unchanged";
            controller.Update();
            Assert.Equal("unchanged", controller.tmp.text);
        }

        [Fact]
        public void CounterWithoutCountRowsShowsTheNumberAlone()
        {
            // The stub's MelonLogger writes to Console, so the output is captured to read the
            // controller's log and is restored right after PickUp.
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            Gun gun = Host.SpawnPistol(false);
            SmartPistolController controller = PickUp(gun);
            Console.SetOut(console);
            gun.magazineSocket.rounds = 3;
            controller.Update();
            // The missing rows are reported when the controller starts, and the number is still
            // shown without them.
            Assert.Contains("bulletcountrows is null", log.ToString());
            Assert.Equal("3", controller.tmp.text);
        }

        [Fact]
        public void FireTurnsToTheHeadOfTheNearestLiveEnemyElseKeepsTheOriginal()
        {
            EnemyTargeter.brains.Clear();
            Host.StartLevel(mod);
            Gun gun = Host.SpawnPistol();
            SmartPistolController controller = PickUp(gun);
            AIBrain near = Host.SpawnEnemy("Near", new Vector3(2, 0, 6));
            AIBrain far = Host.SpawnEnemy("Far", new Vector3(-3, 0, 10));
            AIBrain farther = Host.SpawnEnemy("Farther", new Vector3(0, 0, 14));
            // Nearer than the targets but outside the aiming cone: behind, and high above.
            AIBrain behind = Host.SpawnEnemy("Behind", new Vector3(1, 0, -3));
            AIBrain above = Host.SpawnEnemy("Above", new Vector3(0, 10, 3));
            // The brains are added out of distance order, so picking the nearest cannot rely on
            // list order.
            EnemyTargeter.brains.AddRange(new[] { far, behind, near, above, farther });
            // Each shot should pick the nearest live target, which is then killed, so the three
            // shots go to near, far and farther in turn.
            foreach (AIBrain target in new[] { near, far, farther })
            {
                gun.Fire();
                Assert.Same(controller.modifyFirePoint, gun.firePointTransform);
                Vector3 toHead = (target.transform.Find("Head").position - gun.firePointTransform.position).normalized;
                // The forward of the aimed point must match the unit vector to the head within
                // 1e-4.
                Assert.True(Vector3.Distance(toHead, gun.firePointTransform.forward) < 1e-4f);
                target.isDead = true;
            }
            // All three targets are dead, and behind and above lie outside the cone. The next line
            // shows that those two stay in the list and are only passed over.
            Assert.Null(EnemyTargeter.GetClosestAIBrain(controller.originalFirePoint, 15, 45, 45));
            Assert.Contains(behind, EnemyTargeter.brains);
            gun.Fire();
            Assert.Same(controller.originalFirePoint, gun.firePointTransform);

            EnemyTargeter.brains.Add(Host.SpawnEnemy("Headless", new Vector3(0, 0, 5), false));
            // The fire point is set to the aimed point first, so the assertion below proves that
            // Fire switched it back.
            gun.firePointTransform = controller.modifyFirePoint;
            gun.Fire();
            // The headless enemy sits in front within range, yet it is not chosen, since its top
            // muscle is named Neck rather than Head.
            Assert.Same(controller.originalFirePoint, gun.firePointTransform);
            // A gun without the controller is left alone, where reading the missing controller would throw.
            Host.SpawnPistol().Fire();
        }

        /// <summary>
        /// The grab adds the controller, and Start is called by hand because nothing here runs the
        /// engine's lifecycle.
        /// </summary>
        private static SmartPistolController PickUp(Gun gun)
        {
            Host.Grab(gun.gameObject);
            SmartPistolController controller = gun.GetComponent<SmartPistolController>();
            controller.Start();
            return controller;
        }
    }
}
