// Stand-in for the game's ragdoll muscles: each muscle has a name and a target transform.
using UnityEngine;

namespace PuppetMasta
{
    public class PuppetMaster : MonoBehaviour
    {
        public Muscle[] muscles;
    }

    public class Muscle
    {
        public string name;
        public Transform target;
    }
}
