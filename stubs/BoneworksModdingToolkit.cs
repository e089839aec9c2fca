// Stand-in for the game's modding toolkit: the host raises the grab hook and sets the player it spawned.
using System;
using UnityEngine;

namespace BoneworksModdingToolkit
{
    public static class BoneHook
    {
        public static class PlayerHooks
        {
            public static Action<GameObject> OnPlayerGrabObject;
        }
    }

    public static class Player
    {
        public static GameObject rigManager;
        public static GameObject player;

        public static GameObject FindRigManager() => rigManager;

        public static GameObject FindPlayer() => player;
    }
}
