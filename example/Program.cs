// The start: loads the mod, starts a level, picks up the pistol, runs frames of its counter and fires at enemies.
using System;
using System.Linq;
using SmartPistol;
using SmartPistol.Example;
using StressLevelZero.AI;
using StressLevelZero.Props.Weapons;
using UnityEngine;

// LoadMod runs the mod's OnApplicationStart, and that start is what sets the two Globals materials
// printed next.
MelonLoader.MelonMod mod = Host.LoadMod();
Console.WriteLine($"Globals: {Globals.spentMaterial.name}, {Globals.unspentMaterial.name} on {Globals.unspentMaterial.shader.name}");

GameObject skeletonRig = Host.StartLevel(mod);
// The SphereCollider and the trigger controller are looked up on the skeleton rig that StartLevel
// returns, because the mod's level setup adds them there.
PlayerTriggerController trigger = skeletonRig.GetComponent<PlayerTriggerController>();
Console.WriteLine($"{skeletonRig.name}: trigger radius {skeletonRig.GetComponent<SphereCollider>().radius}, {trigger.GetType().Name}");

Gun gun = Host.SpawnPistol();
GameObject magazine = Host.SpawnMagazine();
// The grip point is grabbed before the pistol body, yet only one controller should end up on the
// pistol and none on the magazine, as the next line prints.
foreach (GameObject grabbed in new[] { gun.transform.Find("Eder22_gripPoint").gameObject, gun.gameObject, magazine })
    Host.Grab(grabbed);
Console.WriteLine($"Grabbed twice: {gun.gameObject.GetComponents<SmartPistolController>().Length} controller; magazine: {magazine.GetComponents<SmartPistolController>().Length}");

SmartPistolController controller = gun.GetComponent<SmartPistolController>();
// Nothing here runs an engine frame loop, so Start and then each Update are called by hand, with
// Start first.
controller.Start();
// Each pair is the magazine rounds and whether a round is chambered, and a chambered round counts
// as one more: 9 with one chambered shows 10 and lights BULLET_3 to BULLET_12.
foreach ((int rounds, bool chambered) in new[] { (11, true), (9, true), (5, false), (0, false) })
{
    gun.magazineSocket.rounds = rounds;
    gun.cartridgeState = chambered ? Gun.CartridgeStates.UNSPENT : Gun.CartridgeStates.SPENT;
    controller.Update();
    string lit = string.Join(",", controller.individualBullets.Where(icon => icon.material == Globals.unspentMaterial).Select(icon => icon.name));
    Console.WriteLine($"{rounds} + chambered {chambered}: {controller.tmp.text} in {controller.tmp.color}, lit [{lit}]");
}

AIBrain near = Host.SpawnEnemy("Near enemy", new Vector3(2, 0, 6));
AIBrain far = Host.SpawnEnemy("Far enemy", new Vector3(-3, 0, 10));
foreach (AIBrain enemy in new[] { near, far })
{
    trigger.OnTriggerEnter(enemy.transform.Find("Body").GetComponent<Collider>());
    Console.WriteLine($"{enemy.name} tracked, head toward {(enemy.transform.Find("Head").position - controller.modifyFirePoint.position).normalized}");
}
Fire();
// With the near enemy dead, the next Fire should turn to the far enemy's head.
near.isDead = true;
Console.WriteLine("Near enemy dies.");
Fire();
// Leaving removes the far brain's entry, so the last Fire finds no live target and keeps the
// original fire point.
trigger.OnTriggerExit(far.transform.Find("Body").GetComponent<Collider>());
Console.WriteLine($"Far enemy leaves; tracked: {EnemyTargeter.brains.Count}");
Fire();

void Fire()
{
    // The mod's Harmony prefix runs before Fire and sets firePointTransform either to the aimed
    // point or back to the original.
    gun.Fire();
    Console.WriteLine($"Fired from {gun.firePointTransform.name} toward {gun.firePointTransform.forward}");
}
