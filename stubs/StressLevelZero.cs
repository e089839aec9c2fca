// Stand-ins for the game's gun, magazine socket and enemy brain: plain holders the host fills.
using System.Runtime.CompilerServices;
using PuppetMasta;
using UnityEngine;

namespace StressLevelZero.Props.Weapons
{
    public class Gun : MonoBehaviour
    {
        public enum CartridgeStates
        {
            SPENT,
            UNSPENT
        }

        public Transform firePointTransform;
        public Interaction.MagazineSocket magazineSocket;
        public CartridgeStates cartridgeState;

        // Not inlined, so that a Harmony patch on it runs.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Fire()
        {
        }
    }
}

namespace StressLevelZero.Interaction
{
    public class MagazineSocket : MonoBehaviour
    {
        public int rounds;

        public int GetAmmoCount() => rounds;
    }
}

namespace StressLevelZero.AI
{
    public class AIBrain : MonoBehaviour
    {
        public Component behaviour;
        public bool isDead;
        public PuppetMaster puppetMaster;
    }
}
