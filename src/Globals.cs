/*
 * Shared mod state: the bullet-icon materials set once in LoadAssets, and the orange and red
 * ammo-warning text colors.
 */
using UnityEngine;

namespace SmartPistol
{
    public static class Globals
    {
        public static Material spentMaterial; 
        public static Material unspentMaterial; 
        public static Color orange = new Color32(229, 134, 61, 255);
        public static Color red = new Color32(229, 62, 72, 255);
    }
}
