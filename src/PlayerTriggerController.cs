/*
 * Tracks enemies near the player. A trigger collider on the player's rig adds the AIBrain above
 * any entering collider to EnemyTargeter.brains and removes it on exit.
 */
using MelonLoader;
using System;
using System.Collections.Generic;
using UnhollowerRuntimeLib;
using UnityEngine;
using BoneworksModdingToolkit;
using Harmony;
using StressLevelZero.Props.Weapons;
using StressLevelZero.AI;
using TMPro;

namespace SmartPistol
{
    public class PlayerTriggerController : MonoBehaviour
    {
        /// <summary>
        /// Il2Cpp-injected components need this pointer constructor so the runtime can wrap native
        /// instances.
        /// </summary>
        public PlayerTriggerController(IntPtr intPtr) : base(intPtr)
        {

        }

        public void OnTriggerEnter(Collider col)
        {
            AIBrain enemyBrain = col.GetComponentInParent<AIBrain>();
            if (enemyBrain)
                EnemyTargeter.brains.Add(enemyBrain);
        }

        public void OnTriggerExit(Collider col)
        {
            AIBrain enemyBrain = col.GetComponentInParent<AIBrain>();
            if (enemyBrain && EnemyTargeter.brains.Contains(enemyBrain))
                EnemyTargeter.brains.Remove(enemyBrain);
        }
    }
}
